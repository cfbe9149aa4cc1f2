/*
 * Picks the data-pack list template for a MainWindowFormType item by looking up a resource key
 * from the container. Server gets the server template; Emulator and every other value get the
 * emulator one.
 */
namespace ScoutConfig.ControlsExtensions.Converters {
	using ScoutConfig.SharedClasses;
	using System.Windows;
	using System.Windows.Controls;

	internal class ChildTerminalTableTemplateSelector : DataTemplateSelector {
		public override DataTemplate SelectTemplate(object item, DependencyObject container) {
			var element = container as FrameworkElement;
			if (element != null && item != null && item is MainWindowFormType) {
				switch ((MainWindowFormType)item) {
					case MainWindowFormType.Server:
						return element.FindResource("DataPacksListServerTemplate") as DataTemplate;
					case MainWindowFormType.Emulator:
					default:
						return element.FindResource("DataPacksListEmulatorTemplate") as DataTemplate;
				}
			}
			return null;
		}
	}
}
