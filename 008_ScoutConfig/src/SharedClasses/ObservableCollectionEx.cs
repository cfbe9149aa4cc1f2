/*
 * Observable collection that raises CollectionChanged for each subscriber separately. When a
 * subscriber is a UI object owned by another thread, the call is moved onto that object's
 * dispatcher thread, so changes made on a background thread reach UI subscribers on their own
 * thread.
 */
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System;

namespace ScoutConfig.SharedClasses
{
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        /// <summary>
        /// The event is redeclared so OnCollectionChanged can read its invocation list.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;
        protected override void  OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
 	        using(BlockReentrancy())
            {
                NotifyCollectionChangedEventHandler eventHanler = CollectionChanged;
                if(eventHanler == null)
                {
                    return;
                }

                Delegate[] delegates = eventHanler.GetInvocationList();
                // Walk thru invocation list
                foreach (NotifyCollectionChangedEventHandler handler in delegates)
                {
                    // Static handlers and targets that are not dispatcher objects run on the
                    // calling thread. Dispatcher.Invoke blocks the caller until the handler on the
                    // UI thread returns.
                    var dispatcherObject = handler.Target as DispatcherObject;
                    // If the subscriber is a DispatcherObject and different thread
                    if (dispatcherObject != null && dispatcherObject.CheckAccess() == false)
                    {
                        // Invoke handler in the target dispatcher's thread
                        dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, e);
                    }
                    else // Execute handler as is
                    {
                        handler(this, e);
                    }
                }
            }
        }
    }    
}
