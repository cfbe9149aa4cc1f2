/*
 * Two-way WPF value converter between the view model's ContentState and the
 * FluidContentControlState of a Telerik fluid content control. The mapping is lossy in both
 * directions. Only LargeContent becomes Large, and only Large comes back as LargeContent.
 * Everything else collapses to Normal on the way out and to SmallContent on the way back, so
 * NormalContent turns into SmallContent after a round trip.
 */
using System;
using System.Windows.Data;
using ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel;
using Telerik.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.PortsView
{
    public class FluidContentStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast fails on null or on a value of another type, so the binding source
            // must be a ContentState.
            switch((ContentState)value)
            {
                case ContentState.SmallContent:
                    return FluidContentControlState.Normal;
                case ContentState.NormalContent:
                    return FluidContentControlState.Normal;
                case ContentState.LargeContent:
                    return FluidContentControlState.Large;
                default:
                    return FluidContentControlState.Normal;

            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Normal maps back to SmallContent, not NormalContent, because Convert also sends
            // SmallContent to Normal.
            switch((FluidContentControlState)value)
            {
                case FluidContentControlState.Normal:
                    return ContentState.SmallContent;
                case FluidContentControlState.Small:
                    return ContentState.SmallContent;
                case FluidContentControlState.Large:
                    return ContentState.LargeContent;
                default:
                    return ContentState.SmallContent;
            }
        }
    }
}
