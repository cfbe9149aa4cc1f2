/*
 * Two-way WPF value converter between ContentState and the Telerik TileViewItemState, one to one:
 * SmallContent to Minimized, NormalContent to Restored, and LargeContent to Maximized. A round
 * trip therefore keeps the value. Values outside the three named cases fall back to Restored or
 * NormalContent.
 */
using System;
using System.Windows.Data;
using ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel;
using Telerik.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.PortsView
{
    public class TileStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast requires a ContentState and fails on null or another type.
            switch((ContentState)value)
            {
                case ContentState.SmallContent:
                    return TileViewItemState.Minimized;
                case ContentState.NormalContent:
                    return TileViewItemState.Restored;
                case ContentState.LargeContent:
                    return TileViewItemState.Maximized;
                default:
                    return TileViewItemState.Restored;

            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch((TileViewItemState)value)
            {
                case TileViewItemState.Minimized:
                    return ContentState.SmallContent;
                case TileViewItemState.Restored:
                    return ContentState.NormalContent;
                case TileViewItemState.Maximized:
                    return ContentState.LargeContent;
                default:
                    return ContentState.NormalContent;
            }
        }
    }
}
