// Stand-in for Telerik UI for WPF: the data grid, its columns and the arguments of its events.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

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
        public GridViewLength Width { get; set; }
        public int DisplayIndex { get; set; }
        public DataTemplateSelector CellTemplateSelector { get; set; }
        public DataTemplateSelector CellEditTemplateSelector { get; set; }

        public virtual FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            return null;
        }

        public virtual FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            return null;
        }

        /// <summary>
        /// Copies only Header and UniqueName in this stub, whereas Telerik's column copies its
        /// other settings as well.
        /// </summary>
        public virtual void CopyPropertiesFrom(GridViewColumn source)
        {
            Header = source.Header;
            UniqueName = source.UniqueName;
        }
    }

    public partial class GridViewBoundColumnBase : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }
        public DependencyProperty BindingTarget { get; set; }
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
        public GridViewColumn this[string uniqueName]
        {
            get { return this.FirstOrDefault(column => column.UniqueName == uniqueName); }
        }

        public void RemoveItems(IEnumerable columns)
        {
            foreach (var column in columns.Cast<GridViewColumn>().ToList())
            {
                Remove(column);
            }
        }
    }

    public enum GridViewLengthUnitType
    {
        Auto,
        Pixel,
        SizeToCells,
        SizeToHeader,
        Star
    }

    [TypeConverter(typeof(GridViewLengthConverter))]
    public partial struct GridViewLength
    {
        public GridViewLength(double value)
            : this(value, GridViewLengthUnitType.Pixel)
        {
        }

        public GridViewLength(double value, GridViewLengthUnitType unitType)
            : this()
        {
            Value = value;
            UnitType = unitType;
        }

        public double Value { get; private set; }
        public GridViewLengthUnitType UnitType { get; private set; }
    }

    /// <summary>
    /// Reads a width as XAML writes it: a number of pixels, "Auto" or "*".
    /// </summary>
    public partial class GridViewLengthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Reads "Auto", a plain pixel number or a star value: "*" gives 1 star and "2*" gives 2
        /// stars. "SizeToCells" and "SizeToHeader" fall through to double.Parse and throw
        /// FormatException, whereas Telerik's converter reads them as those unit types.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = ((string)value).Trim();
            if (text == "Auto")
            {
                return new GridViewLength(1, GridViewLengthUnitType.Auto);
            }
            if (text.EndsWith("*"))
            {
                var star = text.TrimEnd('*');
                return new GridViewLength(star.Length == 0 ? 1 : double.Parse(star, CultureInfo.InvariantCulture), GridViewLengthUnitType.Star);
            }
            return new GridViewLength(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    public enum GridViewEditAction
    {
        Commit,
        Cancel
    }

    public partial class SelectionChangeEventArgs : RoutedEventArgs
    {
        public IList AddedItems { get; set; }
    }

    public partial class GridViewBeginningEditRoutedEventArgs : RoutedEventArgs
    {
        public bool? Cancel { get; set; }
    }

    public partial class GridViewCellEditEndedEventArgs : RoutedEventArgs
    {
        public GridViewEditAction EditAction { get; set; }
        public object OldData { get; set; }
        public object NewData { get; set; }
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
        public GroupingEventAction Action { get; set; }
        public IGroupDescriptor GroupDescriptor { get; set; }
    }

    public partial class GridViewPreparingCellForEditEventArgs : RoutedEventArgs
    {
    }

    public partial class GridViewCellValidatedEventArgs : RoutedEventArgs
    {
    }

    public partial class GridViewAutoGeneratingColumnEventArgs : EventArgs
    {
        public GridViewColumn Column { get; set; }
        public bool Cancel { get; set; }
    }

    public enum GroupingEventAction
    {
        Place,
        Move,
        Remove,
        Sort,
        Adding
    }

    public partial class ColumnGroupDescriptor : GroupDescriptorBase
    {
        public GridViewColumn Column { get; set; }
    }

    public partial class ColumnFilterDescriptor : IFilterDescriptor
    {
        public ColumnFilterDescriptor(GridViewColumn column)
        {
            Column = column;
            FieldFilter = new FieldFilterDescriptor();
            DistinctFilter = new DistinctValuesFilterDescriptor();
        }

        public GridViewColumn Column { get; private set; }
        public FieldFilterDescriptor FieldFilter { get; private set; }
        public DistinctValuesFilterDescriptor DistinctFilter { get; private set; }
    }

    public static partial class RadGridViewCommands
    {
        public static readonly ICommand SelectCurrentItem = new RoutedCommand("SelectCurrentItem", typeof(RadGridView));
    }

    /// <summary>
    /// The grid keeps its items, columns and selection; it lays out and edits nothing.
    /// </summary>
    public partial class RadGridView : GridViewDataControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(RadGridView));

        /// <summary>
        /// Nothing in this stub raises the events below, keeps SelectedItem in step with
        /// SelectedItems, or applies GroupDescriptors and FilterDescriptors, all of which Telerik's
        /// grid does.
        /// </summary>
        public RadGridView()
        {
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

        public ObservableCollection<object> SelectedItems { get; private set; }
        public ObservableCollection<object> SelectedCells { get; } = new ObservableCollection<object>();
        public GroupDescriptorCollection GroupDescriptors { get; } = new GroupDescriptorCollection();
        public FilterDescriptorCollection FilterDescriptors { get; } = new FilterDescriptorCollection();
        public new DataItemCollection Items { get; } = new DataItemCollection();
        public DataTemplate HierarchyChildTemplate { get; set; }
        public GridViewCellBase CurrentCell { get; set; }
        public bool CanUserSelect { get; set; } = true;
        public bool IsFilteringAllowed { get; set; } = true;
        public bool AutoExpandGroups { get; set; }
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

        /// <summary>
        /// Empty in this stub, whereas Telerik's Rebind refreshes the grid from its source.
        /// </summary>
        public void Rebind()
        {
        }

        /// <summary>
        /// Empty in this stub, whereas Telerik scrolls the grid until the item's row is shown.
        /// </summary>
        public void ScrollIntoView(object dataItem)
        {
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public partial class GridViewDataControl : ItemsControl
    {
        public GridViewRow ParentRow { get; set; }
        public GridViewColumnCollection Columns { get; set; } = new GridViewColumnCollection();
    }

    public partial class RadRowItem : Control
    {
        public object Item { get; set; }
        public bool IsCurrent { get; set; }
    }

    public partial class GridViewRowItem : RadRowItem
    {
        public GridViewDataControl GridViewDataControl { get; set; }
    }

    public partial class GridViewCellBase : ContentControl
    {
    }

    public partial class GridViewCell : GridViewCellBase
    {
        public GridViewRow ParentRow { get; set; }
        public GridViewColumn Column { get; set; }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(GridViewCell));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    public partial class GridViewRow : GridViewRowItem
    {
        public bool IsExpanded { get; set; }
        public bool IsExpandable { get; set; }
    }

    public partial class GridViewNewRow : GridViewRowItem
    {
    }

    public partial class GridViewHeaderRow : GridViewRowItem
    {
    }

    public partial class RowEventArgs : RoutedEventArgs
    {
        public RowEventArgs(RoutedEvent routedEvent, object source, GridViewRowItem row)
            : base(routedEvent, source)
        {
            Row = row;
        }

        public GridViewRowItem Row { get; set; }
    }

    public partial class RowLoadedEventArgs : EventArgs
    {
        public GridViewRowItem Row { get; set; }
    }
}
