/*
 * Keeps a bounded, first-in first-out history of data packs and, as each single pack is added,
 * turns it into chart points for two point sources: one for raw ("source") data and one for
 * filtered data. When the queue is full, the oldest pack is removed first and a Remove
 * notification is raised before the Add notification. Enqueueing a list only fills the queue; it
 * adds no chart points. Clear empties only the pack queue, so both point sources keep their
 * points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Scout.Common.Data;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Transport.Helpers;

namespace ScoutConfig.Terminal
{
    /// <summary>
    /// Очередь пакетов с данными.
    /// </summary>
    public class DataPackExtensionQueue : IEnumerable<DataPackExtension>, INotifyCollectionChanged
    {
        /// <summary>
        /// Хранилище последних пакетов
        /// </summary>
        private readonly Queue<DataPackExtension> _lastDataPacks;

        /// <summary>
        /// Максимальное количество элементов в очереди.
        /// </summary>
        private readonly int _queueCapacity;

        /// <summary>
        /// The capacity is used both as the queue's initial size and as the eviction limit. A
        /// negative value makes the Queue constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public DataPackExtensionQueue(int queueCapacity)
        {
            _lastDataPacks = new Queue<DataPackExtension>(queueCapacity);
            _queueCapacity = queueCapacity;

            FilterPoints = new ObservableDataSource<DateTimePoint>();
            SourcePoints = new ObservableDataSource<DateTimePoint>();
        }

        /// <summary>
        /// Points are only appended here; nothing in this class removes them, so they do not follow
        /// the queue's eviction.
        /// </summary>
        public ObservableDataSource<DateTimePoint> FilterPoints { get; set; }

        public ObservableDataSource<DateTimePoint> SourcePoints { get; set; }


        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Количество элементов в очереди.
        /// </summary>
        public int Count
        {
            get { return _lastDataPacks.Count; }
        }

        /// <summary>
        /// Извлекает устаревый элемент из очереди.
        /// </summary>
        public DataPackExtension Dequeue()
        {
            DataPackExtension dataPackExtension = _lastDataPacks.Dequeue();

            // The oldest pack is always at the head, so the Remove notification reports index 0.
            // An empty queue throws InvalidOperationException before any notification.
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, dataPackExtension);

            return dataPackExtension;
        }

        /// <summary>
        /// Очищает очередь.
        /// </summary>
        public void Clear()
        {
            DataPackExtension dataPackExtension = null;

            _lastDataPacks.Clear();
            // The null item is ignored, because the Reset arm builds its arguments without an
            // item.
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, dataPackExtension);
        }

        /// <summary>
        /// Добавить элемент.
        /// </summary>
        public void Enqueue(DataPackExtension item)
        {
            // With capacity 3 and three packs queued, 3 <= 3 evicts the oldest, so the count stays
            // 3. A capacity of zero or less makes this Dequeue run on an empty queue, which
            // throws.
            if (_queueCapacity <= Count)
            {
                Dequeue();
            }

            _lastDataPacks.Enqueue(item);

            // A null item is still queued and still reported as added, but it adds no chart
            // points.
            if (item != null && item.Pack != null)
            {
                if (item.Pack is AccelPack)
                {
                    var accelPack = item.Pack as AccelPack;
                    if (item.Pack.IsSourceData)
                    {
                        #region SourcePoints

                        // Each axis is its own series, keyed by Id 0, 1 or 2. A raw point is added
                        // only when that axis changed. For example, X values 5, 5, 7 add points
                        // for the first 5 and for 7 only.
                        DateTimePoint point = SourcePoints.Collection.LastOrDefault(x => x.Id == 0);
                        if (point == null || point.Value != accelPack.StateX)
                        {
                            SourcePoints.Collection.Add(new DateTimePoint(item.Time, accelPack.StateX, 0));
                        }

                        point = SourcePoints.Collection.LastOrDefault(x => x.Id == 1);
                        if (point == null || point.Value != accelPack.StateY)
                        {
                            SourcePoints.Collection.Add(new DateTimePoint(item.Time, accelPack.StateY, 1));
                        }

                        point = SourcePoints.Collection.LastOrDefault(x => x.Id == 2);
                        if (point == null || point.Value != accelPack.StateZ)
                        {
                            SourcePoints.Collection.Add(new DateTimePoint(item.Time, accelPack.StateZ, 2));
                        }

                        #endregion SourcePoints
                    }
                    else
                    {
                        #region FilterPoints

                        // Filtered accelerometer data adds all three axes on every pack, with no
                        // check for change.
                        FilterPoints.Collection.Add(new DateTimePoint(item.Time, accelPack.StateX, 0));
                        FilterPoints.Collection.Add(new DateTimePoint(item.Time, accelPack.StateY, 1));
                        FilterPoints.Collection.Add(new DateTimePoint(item.Time, accelPack.StateZ, 2));

                        #endregion FilterPoints
                    }
                }
                else
                {
                    if (item.Pack.IsSourceData)
                    {
                        #region SourcePoints

                        if (item.Pack is StateBytePack)
                        {
                            // The newest point of any series is repeated at the new time, keeping
                            // its Id. With last point (10:00, 4) and a new pack at 10:05 with
                            // value 9, the series gets (10:05, 4) and then (10:05, 9), which draws
                            // a vertical step.
                            DateTimePoint point = SourcePoints.Collection.LastOrDefault();
                            if (point != null)
                                SourcePoints.Collection.Add(new DateTimePoint(item.Time, point.Value, point.Id));
                        }

                        // A missing value is plotted as 0, always in series 0.
                        SourcePoints.Collection.Add(new DateTimePoint(item.Time, item.SourceValue ?? 0, 0));

                        #endregion SourcePoints
                    }
                    else
                    {
                        #region FilterPoints

                        if (item.Pack is StateBytePack)
                        {
                            DateTimePoint point = FilterPoints.Collection.LastOrDefault();
                            if (point != null)
                                FilterPoints.Collection.Add(new DateTimePoint(item.Time, point.Value, point.Id));
                        }

                        FilterPoints.Collection.Add(new DateTimePoint(item.Time, item.Value ?? 0, 0));

                        #endregion FilterPoints
                    }
                }
            }

            OnCollectionChanged(NotifyCollectionChangedAction.Add, item);
        }

        /// <summary>
        /// Добавить элемент.
        /// </summary>
        public void Enqueue(List<DataPackExtension> items)
        {
            // Each eviction here raises its own Remove notification before the single Add at the
            // end. A null list throws NullReferenceException in foreach.
            foreach (DataPackExtension item in items)
            {
                if (_queueCapacity <= Count)
                {
                    Dequeue();
                }

                _lastDataPacks.Enqueue(item);
            }

            OnCollectionChanged(NotifyCollectionChangedAction.Add, items);
        }


        /// <summary>
        /// Возвращает последние пакеты
        /// </summary>
        public Queue<DataPackExtension> Packs
        {
            // This returns the live queue, so enqueueing or dequeueing through it bypasses
            // eviction and raises no notifications.
            get { return _lastDataPacks; }
        }

        protected void OnCollectionChanged(NotifyCollectionChangedAction action, DataPackExtension item)
        {
            if (CollectionChanged != null)
            {
                if (action == NotifyCollectionChangedAction.Remove)
                {
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, item, 0));
                }
                else if (action == NotifyCollectionChangedAction.Reset)
                {
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(action));
                }
                else
                {
                    // Add is reported without an index, because the item always goes to the tail.
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, item));
                }
            }
        }

        protected void OnCollectionChanged(NotifyCollectionChangedAction action, IList<DataPackExtension> items)
        {
            if (CollectionChanged != null)
            {
                if (action == NotifyCollectionChangedAction.Reset)
                {
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(action));
                }
                else
                {
                    // The start index is where the batch begins in the queue. With capacity 5 and
                    // 5 items after adding 3, the index is 5 - 3 = 2. If the batch is larger than
                    // the capacity, e.g. 2 - 3, the result is clamped to -1.
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, (IList)items, Math.Max(-1, Count - items.Count)));
                }
            }
        }

        #region Implementation of IEnumerable

        public IEnumerator<DataPackExtension> GetEnumerator()
        {
            return _lastDataPacks.GetEnumerator();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return _lastDataPacks.GetEnumerator();
        }

        #endregion Implementation of IEnumerable
    }

    public class DateTimePoint
    {
        public DateTime Date { get; set; }

        public double Value { get; set; }
        
        /// <summary>
        /// The series number of the point: 0, 1 and 2 are the X, Y and Z axes of accelerometer
        /// packs. Other packs use 0, or the Id copied from the repeated step point.
        /// </summary>
        public byte Id { get; set; }

        public DateTimePoint(DateTime date, double value, byte id)
        {
            Date = date;
            Value = value;
            Id = id;
        }
    }
}
