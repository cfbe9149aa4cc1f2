using System.ComponentModel;

namespace ScoutConfig.Menu
{
    /// <summary>
    /// Класс описывает элемент для управления элементами меню
    /// </summary>
    class WindowMenuItem : INotifyPropertyChanged
    {
        private string name;
        private string header;
        private bool isVisible;

        /// <param name="name">имя связанного с этим элементом окна</param>
        /// <param name="header">заголовок этого яелемента</param>
        /// <param name="isVisible">видимое\невидимое связанное с этим элементом окно</param>
        public WindowMenuItem(string name, string header, bool isVisible)
        {
            // Assigning through the properties raises PropertyChanged during construction, but no
            // handler can be attached yet, so only the fields are filled.
            Name = name;
            Header = header;
            IsVisible = isVisible;
        }

        /// <summary>
        /// имя связанного с этим элементом окна
        /// </summary>
        public string Name
        {
            get { return name; }
            // The event fires on every assignment, even when the new value equals the old one, so
            // bound views refresh each time.
            set { name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// заголовок этого яелемента
        /// </summary>
        public string Header
        {
            get { return header; }
            set { header = value; OnPropertyChanged("Header"); }
        }

        /// <summary>
        /// видимое\невидимое связанное с этим элементом окно
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            // Bindings that show or hide the linked window depend on this notification; setting
            // the field directly would leave them stale.
            set { isVisible = value; OnPropertyChanged("IsVisible"); }
        }
        #region NotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <param name="property">Имя свойства, которое было изменено</param>
        protected void OnPropertyChanged(string property)
        {
            // With no subscribers the event is null, and invoking it would throw
            // NullReferenceException.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
