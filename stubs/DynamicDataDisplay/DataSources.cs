// Stand-in for DynamicDataDisplay: the point sources of the charts.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    public interface IPointDataSource
    {
        IEnumerable<Point> GetPoints();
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
    /// Chart points made from a sequence of items by the mapping given.
    /// </summary>
    public class EnumerableDataSource<T> : IPointDataSource
    {
        private readonly IEnumerable<T> _data;
        private Func<T, Point> _mapping;
        private readonly Dictionary<DependencyProperty, Func<T, object>> _propertyMappings = new Dictionary<DependencyProperty, Func<T, object>>();

        public EnumerableDataSource(IEnumerable<T> data)
        {
            _data = data;
        }

        public void SetXYMapping(Func<T, Point> mapping)
        {
            _mapping = mapping;
        }

        /// <summary>
        /// A value that each item gives a property of its marker (a tooltip text, for example).
        /// </summary>
        public void AddMapping(DependencyProperty property, Func<T, object> mapping)
        {
            _propertyMappings[property] = mapping;
        }

        /// <summary>
        /// Raised by RaiseDataChanged when the items have changed.
        /// </summary>
        public event EventHandler DataChanged;

        public void RaiseDataChanged()
        {
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<Point> GetPoints()
        {
            return _data.Select(_mapping).ToList();
        }
    }
}
