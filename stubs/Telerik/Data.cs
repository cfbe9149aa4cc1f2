// Stand-in for Telerik UI for WPF: grouping and filtering descriptors of the data controls.
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Telerik.Windows.Data
{
    public interface IGroupDescriptor
    {
    }

    public interface IFilterDescriptor
    {
    }

    public abstract partial class GroupDescriptorBase : IGroupDescriptor
    {
        public ListSortDirection? SortDirection { get; set; }
        public object DisplayContent { get; set; }
    }

    public partial class GroupDescriptor : GroupDescriptorBase
    {
        public string Member { get; set; }
    }

    public partial class GroupDescriptorCollection : ObservableCollection<IGroupDescriptor>
    {
    }

    public enum FilterOperator
    {
        IsEqualTo,
        IsNotEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain
    }

    public partial class FilterDescriptor : IFilterDescriptor
    {
        public string Member { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
    }

    public partial class FilterDescriptorCollection : ObservableCollection<IFilterDescriptor>
    {
    }

    public partial class FieldFilterDescriptor
    {
        public FilterDescriptor Filter1 { get; } = new FilterDescriptor();
        public FilterDescriptor Filter2 { get; } = new FilterDescriptor();
    }

    public partial class DistinctValuesFilterDescriptor
    {
        public FilterDescriptorCollection FilterDescriptors { get; } = new FilterDescriptorCollection();
    }

    /// <summary>
    /// The items of a data control with their filters.
    /// </summary>
    public partial class DataItemCollection : ObservableCollection<object>
    {
        /// <summary>
        /// These filters are only stored. This stub never applies them to the items, unlike
        /// Telerik's DataItemCollection.
        /// </summary>
        public FilterDescriptorCollection FilterDescriptors { get; } = new FilterDescriptorCollection();
        public System.Predicate<object> Filter { get; set; }
    }
}
