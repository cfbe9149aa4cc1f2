/*
 * A base for view models that is a DependencyObject, so subclasses can register dependency
 * properties, and raises PropertyChanged by property name through OnPropertyChanged.
 */
using System.ComponentModel;
using System.Windows;


namespace ScoutConfig.MVVM
{
	public class ViewModelBase : DependencyObject, INotifyPropertyChanged
	{
		public virtual string DisplayName { get; protected set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
