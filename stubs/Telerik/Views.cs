// Stand-in for Telerik UI for WPF: further members the program's views name (the filter of a
// data control's items).
using System;

namespace Telerik.Windows.Data
{
    public partial class DataItemCollection
    {
        /// <summary>
        /// The items' filter: an item is shown when this is null or gives true for it.
        /// </summary>
        public Predicate<object> Filter { get; set; }
    }
}
