/*
 * Gives terminal list items one of two styles depending on whether the bound DeviceInformation is
 * selected; both styles are supplied through the SelectedStyle and NotSelectedStyle properties.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.Terminal;
namespace ScoutConfig.ControlsExtensions.Converters
{
    public class SelectedTerminalStyleSelector : StyleSelector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectedTerminalStyleSelector()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Items of any other type get null, so no style is chosen for them.
            if (item is DeviceInformation)
            {
                if (!((DeviceInformation)item).IsSelected)
                {
                    return NotSelectedStyle;
                }
                return SelectedStyle;
            }
            return null;
        }

        /// <summary>
        /// If either property is left unset, the items that would use it also get null.
        /// </summary>
        public Style SelectedStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public Style NotSelectedStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
