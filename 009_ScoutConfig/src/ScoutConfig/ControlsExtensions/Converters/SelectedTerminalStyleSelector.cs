/*
 * Lets XAML pick the row style for DeviceInformation items: SelectedStyle when IsSelected is true,
 * NotSelectedStyle otherwise. Any other item returns null, which leaves the default style.
 */
using System.Windows.Controls;
using System.Windows;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Converters
{
    public class SelectedTerminalStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is DeviceInformation)
            {
                if (!((DeviceInformation)item).IsSelected) return this.NotSelectedStyle;
                else return this.SelectedStyle;
            }
            return null;
        }

        public Style SelectedStyle { get; set; }

        public Style NotSelectedStyle { get; set; }
    }
}
