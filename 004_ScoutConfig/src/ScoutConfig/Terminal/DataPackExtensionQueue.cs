/*
 * Keeps a fixed-size queue of decoded data packs and, as each pack is queued, feeds chart point
 * series for plotting. DataPackExtension wraps one DataPack, pulls a single numeric state out of
 * it and stamps it with a local time. DataPackExtensionQueue evicts the oldest wrapper when full
 * and raises collection events so bound views stay in step. The single-item Enqueue also writes
 * into FilterPoints or SourcePoints, depending on whether the pack is source or filtered data.
 */
using Scout.MT600.Packs.DataPacks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace ScoutConfig.Terminal
{
    using System.ComponentModel;
    using System.Collections.Specialized;
    using System.Linq;
    using Microsoft.Research.DynamicDataDisplay.DataSources;

    public class DataPackExtension: INotifyPropertyChanged
    {
        public DateTime Time
        {
            get { return _time; }
            set
            {
                _time = value;
                OnPropertyChanged("Time");
            }
        }

        public double? SourceValue
        {
            get { return _sourceValue; }
            set {
                _sourceValue = value;
                OnPropertyChanged("SourceValue");
            }
        }
        public double? Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }
        public DataPack Pack
        {
            get { return _pack; }
            set
            {
                _pack = value;
                OnPropertyChanged("Pack");
            }
        }
        /// <summary>
        /// Tries each known state-pack type in turn. The first match supplies v, and any other pack
        /// type leaves both SourceValue and Value null. The pack's IsSourceData flag decides which
        /// one of the two properties gets the value, so the other always stays null.
        /// </summary>
        public DataPackExtension(DataPack pack)
        {
            Pack = pack;

            double? v = null;
            if (pack is StateBytePack) v = (pack as StateBytePack).State;
            else if (pack is StateSBytePack) v = (pack as StateSBytePack).State;
            else if (pack is StateUShortPack) v = (pack as StateUShortPack).State;
            else if (pack is StateUIntPack) v = (pack as StateUIntPack).State;
            else if (pack is StateShortPack) v = (pack as StateShortPack).State;
            else if (pack is StateIntPack) v = (pack as StateIntPack).State;
            else if (pack is StateFloatPack) v = (pack as StateFloatPack).State;

            if (v.HasValue)
            {
                if (pack.IsSourceData) SourceValue = v;
                else Value = v;
            }

            // A pack time equal to the Unix epoch is treated as "no timestamp", so the wrapper
            // uses the current time instead.
            Time = pack.DateTime == new DateTime(1970, 1, 1, 0, 0, 0) ? DateTime.Now.ToLocalTime() : pack.DateTime.ToLocalTime();
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate before the null check stops a handler that unsubscribes in
            // between from causing a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        public override string ToString()
        {
            return _pack.ToString();
        }

        DateTime _time;
        double? _value;
        double? _sourceValue;
        DataPack _pack;
    }

    /// <summary>
    /// Holds DataPackExtension items in arrival order, oldest first, and notifies listeners of
    /// adds, removals and resets. It also owns the two point series that a chart can bind to.
    /// </summary>
    public class DataPackExtensionQueue : IEnumerable<DataPackExtension>, INotifyCollectionChanged
    {
        Queue<DataPackExtension> _queue;
        int _capacity;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Filtered (non-source) points. Id tells the series apart: 0, 1 and 2 for the
        /// accelerometer axes, and 0 for every other pack type.
        /// </summary>
        public ObservableDataSource<DateTimePoint> FilterPoints { get; set; }
        public ObservableDataSource<DateTimePoint> SourcePoints { get; set; }

        public int Count
        {
            get { return _queue.Count; }
        }

        public DataPackExtensionQueue(int queueCapacity)
        {
            _queue = new Queue<DataPackExtension>(queueCapacity);
            _capacity = queueCapacity;
            FilterPoints = new ObservableDataSource<DateTimePoint>();
            SourcePoints = new ObservableDataSource<DateTimePoint>();
        }

        public DataPackExtension Dequeue()
        {
            DataPackExtension item = _queue.Dequeue();
            // The removed item is always the front of the queue, so the Remove event reports index
            // 0.
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, item);
            return item;
        }
        public void Clear()
        {
            DataPackExtension item = null;
            _queue.Clear();
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, item);
        }
        public void Enqueue(DataPackExtension item)
        {
            // Drops one item once Count has reached capacity, so the queue holds at most capacity
            // items. For example, with capacity 3 and three queued items, the oldest is dequeued
            // (raising Remove) before the new one is added.
            if (!(_capacity > Count)) Dequeue();
            _queue.Enqueue(item);

            // A null item or pack is still queued and announced, but it adds no points.
            if (item != null && item.Pack != null)
            {
                if (item.Pack is AccelPack)
                {
                    AccelPack p = item.Pack as AccelPack;
                    if (item.Pack.IsSourceData)
                    {
                        // Source accelerometer points are added per axis only when the value
                        // differs from the last point with the same Id. A flat signal therefore
                        // adds no new points.
                        DateTimePoint l = SourcePoints.Collection.LastOrDefault((b) => b.Id == 0);
                        if (l == null || l.Value != p.StateX) SourcePoints.Collection.Add(new DateTimePoint(item.Time, p.StateX, 0));
                        l = SourcePoints.Collection.LastOrDefault((b) => b.Id == 1);
                        if (l == null || l.Value != p.StateY) SourcePoints.Collection.Add(new DateTimePoint(item.Time, p.StateY, 1));
                        l = SourcePoints.Collection.LastOrDefault((b) => b.Id == 2);
                        if (l == null || l.Value != p.StateZ) SourcePoints.Collection.Add(new DateTimePoint(item.Time, p.StateZ, 2));
                    }
                    else
                    {
                        // Filtered accelerometer samples always add all three axis points, even
                        // when the values repeat.
                        FilterPoints.Collection.Add(new DateTimePoint(item.Time, p.StateX, 0));
                        FilterPoints.Collection.Add(new DateTimePoint(item.Time, p.StateY, 1));
                        FilterPoints.Collection.Add(new DateTimePoint(item.Time, p.StateZ, 2));
                    }
                    
                }
                else
                {
                    DateTimePoint lastPoint;
                    if (item.Pack.IsSourceData)
                    {
                        // For byte-state packs, the last point of the whole series is first
                        // repeated at the new time, which draws a step. For example, a last point
                        // (t1, 5) followed by a new value 7 at t2 adds (t2, 5) and then (t2, 7).
                        if (item.Pack is StateBytePack)
                        {
                            lastPoint = SourcePoints.Collection.LastOrDefault();
                            if (lastPoint != null) SourcePoints.Collection.Add(new DateTimePoint(item.Time, lastPoint.Value, lastPoint.Id));
                        }

                        // A missing source value is plotted as 0 on series Id 0.
                        SourcePoints.Collection.Add(new DateTimePoint(item.Time, item.SourceValue.HasValue ? item.SourceValue.Value : 0, 0));
                    }
                    else
                    {
                        if (item.Pack is StateBytePack)
                        {
                            lastPoint = FilterPoints.Collection.LastOrDefault();
                            if (lastPoint != null) FilterPoints.Collection.Add(new DateTimePoint(item.Time, lastPoint.Value, lastPoint.Id));
                        }

                        // The same rule as the source branch applies here: a null Value is plotted
                        // as 0 with Id 0.
                        FilterPoints.Collection.Add(new DateTimePoint(item.Time, item.Value.HasValue ? item.Value.Value : 0, 0));

                    }
                }
            }
            OnCollectionChanged(NotifyCollectionChangedAction.Add, item);
        }

        /// <summary>
        /// The batch overload keeps the same capacity rule, but it updates neither point series and
        /// raises one Reset for the whole list rather than an Add for each item.
        /// </summary>
        public void Enqueue(List<DataPackExtension> items)
        {
            foreach (var item in items)
            {
                if (!(_capacity > Count)) Dequeue();
                _queue.Enqueue(item);
            }

            OnCollectionChanged(NotifyCollectionChangedAction.Add, items);
        }

        /// <summary>
        /// Exposes the live inner queue. Changes made through it bypass the capacity rule and raise
        /// no CollectionChanged events.
        /// </summary>
        public Queue<DataPackExtension> Packs { get { return _queue; } }

        protected void OnCollectionChanged(NotifyCollectionChangedAction action, DataPackExtension item)
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
            {
                // Remove carries the item and index 0, Reset carries nothing, and any other action
                // is sent with the item only.
                if(action == NotifyCollectionChangedAction.Remove)
                    handler(this, new NotifyCollectionChangedEventArgs(action, item, 0));
                else if(action == NotifyCollectionChangedAction.Reset)
                    handler(this, new NotifyCollectionChangedEventArgs(action));
                else
                    handler(this, new NotifyCollectionChangedEventArgs(action, item));
            }
        }
        /// <summary>
        /// Whatever the action and list, listeners get a bare Reset and must re-read the whole
        /// queue.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedAction action, IList<DataPackExtension> items)
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        /// <summary>
        /// Enumerates oldest to newest, following Queue order.
        /// </summary>
        public IEnumerator<DataPackExtension> GetEnumerator()
        {
            return _queue.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _queue.GetEnumerator();
        }
    }

    /// <summary>
    /// A chart sample: a time, a value and an Id byte that picks which line within a series the
    /// point belongs to.
    /// </summary>
    public class DateTimePoint
    {
        public DateTime Date { get; set; }
        public double Value { get; set; }
        public byte Id { get; set; }
        public DateTimePoint(DateTime date, double value, byte id)
        {
            Date = date;
            Value = value;
            Id = id;
        }
    }
}
