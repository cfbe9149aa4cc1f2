/*
 * A capped first-in, first-out log queue that reports its changes through INotifyCollectionChanged
 * so that a bound view can follow it. Adding past the capacity first trims the oldest items from
 * the head. With no Dispatcher set, each change raises its event at once. Once a Dispatcher is
 * set, changes are recorded in two buffers and a flag, and a DispatcherTimer on that dispatcher's
 * thread sends them every 800 ms. One lock guards the queue, the buffers, the flag and the raising
 * of events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Threading;
using System.Threading;
using System.Runtime.CompilerServices;          // MethodImpl

namespace ScoutConfig.SharedClasses
{
    public class DataLogItemsOld: INotifyCollectionChanged, IEnumerable<DataLogItem>
    {
        /// <summary>
        /// Trim threshold used by both Enqueue overloads, and also the initial capacity passed to
        /// the Queue.
        /// </summary>
        readonly int intQueueCapacity;
        /// <summary>
        /// Holds the oldest item at the head; every Remove event reports index 0 for that reason.
        /// </summary>
        Queue<DataLogItem> logItemQueue;
        /// <summary>
        /// Guards the queue, both buffers, the cleared flag and event raising. Monitor locks are
        /// reentrant, so nested locking on the same thread, as in Clear and in the notification
        /// methods, does not block.
        /// </summary>
        readonly object _lock = new object();

        /// <summary>
        /// Holds items removed while a Dispatcher is set, until TimeHandler reports them as Removes
        /// and empties the list.
        /// </summary>
        readonly List<DataLogItem> lstBufferDequeuedItems;
        /// <summary>
        /// Holds items added while a Dispatcher is set, until TimeHandler reports them as Adds and
        /// empties the list.
        /// </summary>
        readonly List<DataLogItem> lstBufferEnqueuedItems;
        /// <summary>
        /// Set by Clear in batched mode and consumed by the next timer tick, which turns it into a
        /// single Reset event.
        /// </summary>
        bool boolQueueCleared;

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        DispatcherObject _dispatcher;
        DispatcherTimer timer;

        /// <summary>
        /// Setting this switches between immediate and batched notification. Any previous timer is
        /// stopped first, and null leaves no timer running. A non-null value starts an 800 ms timer
        /// at DataBind priority on that object's dispatcher.
        /// </summary>
        public DispatcherObject Dispatcher
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dispatcher; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _dispatcher = value;
                if (timer != null)
                    timer.Stop();
                if (_dispatcher == null)
                    return;
                timer = new DispatcherTimer(TimeSpan.FromMilliseconds(800), DispatcherPriority.DataBind, TimeHandler, Dispatcher.Dispatcher);
                timer.Start();
            }
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return logItemQueue.Count; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataLogItemsOld(int queueCapacity)
        {
            lstBufferDequeuedItems = new List<DataLogItem>();
            lstBufferEnqueuedItems = new List<DataLogItem>();
            intQueueCapacity = queueCapacity;
            logItemQueue = new Queue<DataLogItem>(queueCapacity);
        }

        // Dequeue - message at a time
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataLogItem Dequeue()
        {
            // In batched mode the removed item is only buffered, and the timer reports it later.
            // Queue.Dequeue throws InvalidOperationException on an empty queue.
            if (Dispatcher != null)
            {
                lock (_lock)
                {
                    var DataLogItem = logItemQueue.Dequeue();
                    lstBufferDequeuedItems.Add(DataLogItem);
                    return DataLogItem;
                }
            }
            // Without a dispatcher, a Remove event is raised at once. The [item, 0] pair carries
            // the item and its former index, which OnCollectionChanged unpacks.
            lock (_lock)
            {
                var DataLogItem = logItemQueue.Dequeue();
                OnCollectionChanged(NotifyCollectionChangedAction.Remove, new List<object> { DataLogItem, 0 });
                return DataLogItem;
            }
        }

        // Dequeue n items
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<DataLogItem> Dequeue(int count)
        {
            var DequeuedItems = new List<DataLogItem>();
            lock (_lock)
            {
                // A count of zero or less removes nothing and returns an empty list. Each
                // immediate Remove event is reported at index 0, the head of the queue.
                for (int index = 0; index < count; index++)
                {
                    DequeuedItems.Add(logItemQueue.Dequeue());
                    if (Dispatcher == null)
                        OnCollectionChanged(NotifyCollectionChangedAction.Remove, new List<object> {DequeuedItems[DequeuedItems.Count - 1], 0});
                }
                // The whole batch is buffered after the loop. If the queue runs out partway,
                // Queue.Dequeue throws first, and the items already removed are not buffered.
                if (Dispatcher != null)
                {
                    lstBufferDequeuedItems.AddRange(DequeuedItems);
                }
            }
            return DequeuedItems;
        }
       
        // Clear
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            lock (_lock)
            {
                logItemQueue.Clear();
                // In batched mode, pending Adds and Removes are discarded because they describe a
                // queue that no longer exists. The flag makes the next tick send one Reset
                // instead.
                if (Dispatcher != null)
                {
                    lock (_lock)
                    {
                        lstBufferEnqueuedItems.Clear();
                        lstBufferDequeuedItems.Clear();
                        boolQueueCleared = true;
                    }
                }
                else
                {
                    OnCollectionChanged(NotifyCollectionChangedAction.Reset, null);
                }
            }
        }

        // Add
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(DataLogItem logItem)
        {
            Enqueue(logItem);
        }

        // Enqueue 1 item
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Enqueue(DataLogItem logItem)
        {
            // Trims only when the count is already over capacity. With a capacity of 100, a queue
            // of 100 grows to 101. The next call removes one item first, leaving 100, and then
            // adds, giving 101 again.
            if (intQueueCapacity < logItemQueue.Count)
            {
                Dequeue(logItemQueue.Count - intQueueCapacity);
            }

            lock (_lock)
            {
                logItemQueue.Enqueue(logItem);
            }
            if (Dispatcher != null)
            {
                lock (_lock)
                {
                    lstBufferEnqueuedItems.Add(logItem);
                }

                return;
            }
            OnCollectionChanged(NotifyCollectionChangedAction.Add, logItem);
        }

        // Enqueue n items
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Enqueue(List<DataLogItem> logItems)
        {
            // Example: with a capacity of 100 and a count of 95, adding 10 removes min(95, 5) = 5,
            // giving 90 + 10 = 100. Adding 150 removes min(95, 145) = 95, which empties the queue
            // and leaves 150 items, so a batch is never cut.
            if (intQueueCapacity <= logItemQueue.Count + logItems.Count)
            {
                Dequeue(Math.Min(logItemQueue.Count, logItemQueue.Count + logItems.Count - intQueueCapacity));
            }

            lock (_lock)
            {
                foreach (var logItem in logItems)
                {
                    logItemQueue.Enqueue(logItem);
                }
            }

            if (Dispatcher != null)
            {
                lock (_lock)
                {
                    lstBufferEnqueuedItems.AddRange(logItems);
                }
                return;
            }
            // Each item is reported as its own Add event.
            foreach (var logItem in logItems)
                OnCollectionChanged(NotifyCollectionChangedAction.Add, logItem);
        }
        /// <summary>
        /// Returns the live queue, not a copy, so reading it does not take the lock.
        /// </summary>
        public Queue<DataLogItem> Items
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return logItemQueue; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnCollectionChanged(NotifyCollectionChangedAction action, object changedItem)
        {
            // Without a dispatcher, handlers run on the calling thread while the lock is held. A
            // Remove payload is an [item, index] list, and every other action passes changedItem
            // straight to the event arguments.
            if (Dispatcher == null)
            {
                NotifyCollectionChangedEventHandler collectionChanged = CollectionChanged;
                if (collectionChanged != null)
                {
                    lock (_lock)
                    {
                        if (action == NotifyCollectionChangedAction.Remove)
                        {
                            var argument = (IList)changedItem;
                            collectionChanged(this, new NotifyCollectionChangedEventArgs(action, argument[0], (int)argument[1]));
                        }
                        else
                            collectionChanged(this, new NotifyCollectionChangedEventArgs(action, changedItem));
                    }
                }
            }
            else
            {
                // Used by TimeHandler in batched mode, where Add payloads arrive as one-item
                // lists.
                ThreadOnCollectionChanged(action, changedItem);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ThreadOnCollectionChanged(NotifyCollectionChangedAction action, object changedItem)
        {
            try
            {
                // On the dispatcher thread the event is raised directly. Add payloads are cast to
                // IList here, so callers must pass a list.
                if (Dispatcher.Dispatcher.Thread == Thread.CurrentThread)
                {
                    NotifyCollectionChangedEventHandler collectionChanged = CollectionChanged;
                    if (collectionChanged != null)
                    {
                        lock (_lock)
                        {
                            if (action == NotifyCollectionChangedAction.Remove)
                            {
                                var argument = (IList) changedItem;
                                collectionChanged(this, new NotifyCollectionChangedEventArgs(action, argument[0], (int) argument[1]));
                            }
                            else
                                collectionChanged(this, new NotifyCollectionChangedEventArgs(action, (IList) changedItem));
                        }
                    }
                }
                else
                {
                    // From any other thread, this same method is queued asynchronously on the
                    // dispatcher at DataBind priority. On that thread it takes the direct branch.
                    Dispatcher.Dispatcher.BeginInvoke(new ThreadOnCollectionChangedDelegate(ThreadOnCollectionChanged),
                                                      DispatcherPriority.DataBind,
                                                      new object[] {action, changedItem});
                }
            }
            catch (Exception ex)
            {
                // Any exception from the handlers or from dispatching is passed to
                // ErrorLogClass.WriteErrorLog and not rethrown.
                ErrorLogClass.WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Runs on the dispatcher thread on every timer tick. It drains the buffers in order: first
        /// a pending Reset, then the Adds, then the Removes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TimeHandler(object sender, EventArgs e)
        {
            lock (_lock)
            {
                // A Reset makes views reread the live queue, so when one goes out the buffered
                // Adds and Removes are dropped; otherwise the Adds go out, then the Removes. Clear()
                // empties both buffers when it sets the flag, so the only buffered changes left are
                // ones made after the clear.
                if (boolQueueCleared)
                {
                    boolQueueCleared = false;
                    OnCollectionChanged(NotifyCollectionChangedAction.Reset, null);
                    lstBufferEnqueuedItems.Clear();
                    lstBufferDequeuedItems.Clear();
                }
                if (lstBufferEnqueuedItems.Count > 0)
                {
                    foreach (var logItem in lstBufferEnqueuedItems)
                        OnCollectionChanged(NotifyCollectionChangedAction.Add, new List<DataLogItem> { logItem });
                    // Each item is raised as its own Add event. Clearing the buffer afterwards is
                    // only valid because the timer runs on the dispatcher thread, so the handlers
                    // have already run synchronously by then.
                    lstBufferEnqueuedItems.Clear();
                }

                if (lstBufferDequeuedItems.Count > 0)
                {
                    foreach (var logItem in lstBufferDequeuedItems)
                    {
                        OnCollectionChanged(NotifyCollectionChangedAction.Remove, new List<object> { logItem, 0 });
                    }
                    // Each buffered Remove is reported at index 0, which matches the head of the
                    // queue where it was taken.
                    lstBufferDequeuedItems.Clear();
                }
            }
        }

        /// <summary>
        /// Enumerates a copy taken under the lock, so later changes to the queue do not affect an
        /// enumeration already in progress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<DataLogItem> GetEnumerator()
        {
            lock (_lock)
            {
                return new List<DataLogItem>(logItemQueue).GetEnumerator();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_lock)
            {
                return new List<DataLogItem>(logItemQueue).GetEnumerator();
            }
        }

        /// <summary>
        /// Builds one line per item from LogString, oldest first, under the lock.
        /// </summary>
        public string StringValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (_lock)
                {
                    var stringValue = new System.Text.StringBuilder();

                    foreach (var item in logItemQueue)
                    {
                        stringValue.AppendLine(item.LogString);
                    }

                    return stringValue.ToString();
                }
            }
        }
        /// <summary>
        /// Matches ThreadOnCollectionChanged's signature, so that method can be passed to
        /// Dispatcher.BeginInvoke along with its two arguments.
        /// </summary>
        delegate void ThreadOnCollectionChangedDelegate(NotifyCollectionChangedAction action, object changedItem);
    }
}
