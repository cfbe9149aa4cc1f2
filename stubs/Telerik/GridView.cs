// Stand-in for Telerik UI for WPF: the data grid, its columns and the arguments of its events.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    public partial class GridViewColumn : FrameworkContentElement
    {
        public object Header { get; set; }
        public string UniqueName { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public DataTemplate CellEditTemplate { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsReadOnly { get; set; }
        public bool IsFilterable { get; set; } = true;
        public double Width { get; set; }
    }

    public partial class GridViewBoundColumnBase : GridViewColumn
    {
        public BindingBase DataMemberBinding { get; set; }
    }

    public partial class GridViewDataColumn : GridViewBoundColumnBase
    {
    }

    public partial class GridViewCheckBoxColumn : GridViewBoundColumnBase
    {
    }

    public partial class GridViewImageColumn : GridViewBoundColumnBase
    {
    }

    public partial class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
    }

    public partial class SelectionChangeEventArgs : RoutedEventArgs
    {
        public IList AddedItems { get; set; }
        public IList RemovedItems { get; set; }
    }

    public partial class GridViewBeginningEditRoutedEventArgs : RoutedEventArgs
    {
        public bool? Cancel { get; set; }
    }

    public partial class GridViewCellEditEndedEventArgs : RoutedEventArgs
    {
    }

    public partial class GridViewCellValidatingEventArgs : RoutedEventArgs
    {
        public object NewValue { get; set; }
        public object OldValue { get; set; }
        public bool IsValid { get; set; } = true;
        public string ErrorMessage { get; set; }
    }

    public partial class GridViewGroupingEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public partial class GridViewPreparingCellForEditEventArgs : RoutedEventArgs
    {
        public FrameworkElement EditingElement { get; set; }
    }

    /// <summary>
    /// The grid keeps its items, columns and selection; it lays out and edits nothing.
    /// </summary>
    public partial class RadGridView : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(RadGridView));

        public RadGridView()
        {
            Columns = new GridViewColumnCollection();
            SelectedItems = new ObservableCollection<object>();
        }

        public event EventHandler<GridViewAutoGeneratingColumnEventArgs> AutoGeneratingColumn;
        public event EventHandler<GridViewBeginningEditRoutedEventArgs> BeginningEdit;
        public event EventHandler<GridViewCellEditEndedEventArgs> CellEditEnded;
        public event EventHandler<GridViewCellValidatingEventArgs> CellValidating;
        public event EventHandler<GridViewGroupingEventArgs> Grouping;
        public event EventHandler<GridViewPreparingCellForEditEventArgs> PreparingCellForEdit;
        public event EventHandler<RowEventArgs> RowActivated;
        public event EventHandler<RowLoadedEventArgs> RowLoaded;
        public event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public GridViewColumnCollection Columns { get; set; }
        public ObservableCollection<object> SelectedItems { get; private set; }
        public bool AutoGenerateColumns { get; set; } = true;
        public bool IsReadOnly { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
        public bool CanUserDeleteRows { get; set; } = true;
        public bool CanUserInsertRows { get; set; } = true;
        public Visibility RowIndicatorVisibility { get; set; }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public partial class GridViewAutoGeneratingColumnEventArgs : EventArgs
    {
        public GridViewColumn Column { get; set; }
        public bool Cancel { get; set; }
    }

    public partial class GridViewRowItem : Control
    {
        public object Item { get; set; }
    }

    public partial class GridViewRow : GridViewRowItem
    {
    }

    public partial class GridViewHeaderRow : GridViewRowItem
    {
    }

    public partial class RowEventArgs : RoutedEventArgs
    {
        public GridViewRowItem Row { get; set; }
    }

    public partial class RowLoadedEventArgs : EventArgs
    {
        public GridViewRowItem Row { get; set; }
        public object DataElement { get; set; }
    }
}
