namespace ScoutConfig.Common.MVVM
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Base for view models: change notification, an empty, overridable Dispose, and property
    /// validation that finds no error unless a view model overrides it.
    /// </summary>
    public abstract class ViewModelBase : IViewModel, IDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Dispose()
        {
        }

        public virtual string this[string columnName]
        {
            get { return null; }
        }

        public virtual string Error
        {
            get { return null; }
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
