/*
 * Binding converter between a port item's ContentState and the size state of a fluid content
 * control. Only two target states come out: LargeContent maps to Large, and every other state,
 * NormalContent included, maps to Small.
 */
using System;
using Telerik.Windows.Controls;
using System.Windows.Data;
using System.Runtime.CompilerServices;
using ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel;

namespace ScoutConfig.ControlsExtensions.Views.PortsView
{
    public class FluidContentStateConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not a ContentState.
            ContentState contentState = (ContentState)value;

            switch (contentState)
            {
                case ContentState.SmallContent:
                    return FluidContentControlState.Small;
                case ContentState.NormalContent:
                    return FluidContentControlState.Small;
                case ContentState.LargeContent:
                    return FluidContentControlState.Large;

                default:
                    return FluidContentControlState.Small;
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back, Small and Normal both give SmallContent, so a round trip through
            // this converter never yields NormalContent; Large gives LargeContent and anything
            // else falls back to SmallContent.
            FluidContentControlState fluidContentControlState = (FluidContentControlState)value;

            switch (fluidContentControlState)
            {
                case FluidContentControlState.Small:
                    return ContentState.SmallContent;
                case FluidContentControlState.Normal:
                    return ContentState.SmallContent;
                case FluidContentControlState.Large:
                    return ContentState.LargeContent;

                default:
                    return ContentState.SmallContent;
            }
        }

    }
}
