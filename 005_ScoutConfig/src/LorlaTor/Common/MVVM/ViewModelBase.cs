namespace ScoutConfig.Common.MVVM
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Base for view models: change notification and an empty, overridable Dispose.
    /// </summary>
    public abstract class ViewModelBase : IViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Null or empty names are dropped, so no "all properties changed" notification is ever
        /// raised through this method.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                return;
            }
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
