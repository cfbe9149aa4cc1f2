// Stand-in for Telerik UI for WPF: further types the program names (routed event arguments,
// fluid content, date pickers, localization, paging, map location).
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows
{
    public partial class RadRoutedEventArgs : RoutedEventArgs
    {
    }
}

namespace Telerik.Windows.Controls
{
    public enum FluidContentControlState
    {
        Small,
        Normal,
        Large
    }

    public partial class FluidContentControlStateChangedEventArgs : RoutedEventArgs
    {
        public FluidContentControlState NewState { get; set; }
    }

    public partial class RadFluidContentControl : ContentControl
    {
        /// <summary>
        /// Here State is a plain property that only stores the value; in Telerik, changing it
        /// switches which content is shown.
        /// </summary>
        public FluidContentControlState State { get; set; }
        public object SmallContent { get; set; }
        public object LargeContent { get; set; }
    }

    public partial class RadDatePicker : RadDateTimePicker
    {
    }

    public partial class RadTimePicker : RadDateTimePicker
    {
    }

    /// <summary>
    /// The texts of the controls by key; a derived manager may override some.
    /// </summary>
    public partial class LocalizationManager
    {
        public static LocalizationManager Manager { get; set; }

        public virtual string GetStringOverride(string key)
        {
            return null;
        }
    }
}

namespace Telerik.Windows.Controls.Map
{
    public partial struct Location
    {
    }
}

namespace Telerik.Windows.Data
{
    public partial class PageChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The page index passed in is dropped in this stub, whereas Telerik's class keeps it as
        /// NewPageIndex.
        /// </summary>
        public PageChangingEventArgs(int newPageIndex)
        {
        }
    }

    public interface IPagedCollectionView
    {
        event EventHandler<EventArgs> PageChanged;
        event EventHandler<PageChangingEventArgs> PageChanging;
        bool CanChangePage { get; }
        bool IsPageChanging { get; }
        int ItemCount { get; }
        int PageIndex { get; }
        int PageSize { get; set; }
        int TotalItemCount { get; }
        bool MoveToFirstPage();
        bool MoveToLastPage();
        bool MoveToNextPage();
        bool MoveToPage(int pageIndex);
        bool MoveToPreviousPage();
    }
}
