/*
 * Binding converter that maps ContentState one-to-one onto tile view item states, in both
 * directions: small to minimized, normal to restored, large to maximized. Any other value falls
 * back to the restored or normal state.
 */
using System;
using Telerik.Windows.Controls;
using System.Windows.Data;
using System.Runtime.CompilerServices;
using ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel;

namespace ScoutConfig.ControlsExtensions.Views.PortsView
{
    public class TileStateConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast requires a non-null ContentState; any other bound value makes it throw.
            ContentState contentState = (ContentState)value;

            switch (contentState)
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Round trips keep the three named states, for example Maximized becomes LargeContent,
            // which converts to Maximized again.
            TileViewItemState tileViewItemState = (TileViewItemState)value;

            switch (tileViewItemState)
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
