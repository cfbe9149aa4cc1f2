// Stand-in for DynamicDataDisplay: the point sources of the charts.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    public interface IPointDataSource
    {
    }

    /// <summary>
    /// Points kept in an observable collection; its items become chart points through a mapping.
    /// </summary>
    public class ObservableDataSource<T>
    {
        public ObservableDataSource()
        {
            Collection = new ObservableCollection<T>();
            Collection.CollectionChanged += (sender, e) => DataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised when the collection changes.
        /// </summary>
        public event EventHandler DataChanged;

        public ObservableCollection<T> Collection { get; private set; }
    }

    /// <summary>
    /// Chart points made from a sequence of items by the mapping given; the charts draw nothing,
    /// so nothing reads them.
    /// </summary>
    public class EnumerableDataSource<T> : IPointDataSource
    {
        public EnumerableDataSource(IEnumerable<T> data)
        {
        }

        public void SetXYMapping(Func<T, Point> mapping)
        {
        }

        public void AddMapping(DependencyProperty property, Func<T, object> mapping)
        {
        }

        public void RaiseDataChanged()
        {
        }
    }
}
