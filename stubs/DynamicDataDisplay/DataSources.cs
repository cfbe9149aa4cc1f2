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
        }

        public ObservableCollection<T> Collection { get; private set; }
    }

    /// <summary>
    /// Chart points made from a sequence of items by the mapping given.
    /// </summary>
    public class EnumerableDataSource<T> : IPointDataSource
    {
        private readonly IEnumerable<T> _data;
        private Func<T, Point> _mapping;

        public EnumerableDataSource(IEnumerable<T> data)
        {
            _data = data;
        }

        public void SetXYMapping(Func<T, Point> mapping)
        {
            _mapping = mapping;
        }

        public IEnumerable<Point> GetPoints()
        {
            return _data.Select(_mapping).ToList();
        }
    }
}
