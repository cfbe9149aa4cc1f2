namespace ScoutConfig.SharedClasses
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// A dictionary that raises change notifications when entries are added,
    /// replaced, removed or cleared.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys.</typeparam>
    /// <typeparam name="TValue">The type of the values.</typeparam>
    public class ObservableDictionary<TKey, TValue> 
        : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Backing store that every read and write goes through. AddRange can swap it for a new
        /// instance, so don't hold on to the reference.
        /// </summary>
        private IDictionary<TKey, TValue> _Dictionary;

        /// <summary>
        /// Backing delegates for the explicit add/remove accessors below. The event raisers read
        /// them directly.
        /// </summary>
        private NotifyCollectionChangedEventHandler _collectionChanged;

        private PropertyChangedEventHandler _propertyChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableDictionary{TKey,TValue}"/> class
        /// that is empty, has the default initial capacity, and uses the default equality
        /// comparer for the key type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableDictionary()
        {
            _Dictionary = (new Dictionary<TKey, TValue>());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableDictionary{TKey,TValue}"/> class
        /// that contains elements copied from the specified <see cref="IDictionary{TKey,TValue}"/>
        /// and uses the default equality comparer for the key type.
        /// </summary>
        /// <param name="dictionary">
        /// The <see cref="IDictionary{TKey,TValue}"/> whose elements are copied to the new <see cref="ObservableDictionary{TKey,TValue}"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="dictionary"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The <paramref name="dictionary"/> contains one or more duplicated keys.
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableDictionary(IDictionary<TKey, TValue> dictionary)
        {
            // The entries are copied, so later changes to the source dictionary are not seen here
            // and raise no events.
            _Dictionary = new Dictionary<TKey, TValue>(dictionary);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableDictionary{TKey,TValue}"/> class
        /// that is empty, has the default initial capacity, and uses the specified
        /// equality comparer.
        /// </summary>
        /// <param name="comparer">
        /// The <see cref="IEqualityComparer{T}"/> implementation to use when comparing keys.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableDictionary(IEqualityComparer<TKey> comparer)
        {
            _Dictionary = (new Dictionary<TKey, TValue>(comparer));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableDictionary{TKey,TValue}"/> class
        /// that is empty, has the specified initial capacity, and uses the default equality comparer for the key type.
        /// </summary>
        /// <param name="capacity">The initial number of elements that the <see cref="ObservableDictionary{TKey,TValue}"/> can contain.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableDictionary(int capacity)
        {
            _Dictionary = (new Dictionary<TKey, TValue>(capacity));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableDictionary{TKey,TValue}"/> class
        /// that contains elements copied from the specified <see cref="IDictionary{TKey,TValue}"/>
        /// and uses the specified <see cref="IEqualityComparer{TKey}"/>.
        /// </summary>
        /// <param name="dictionary">
        /// The <see cref="IDictionary{TKey,TValue}"/> whose elements are copied to the new <see cref="ObservableDictionary{TKey,TValue}"/>.
        /// </param>
        /// <param name="comparer">
        /// The <see cref="IEqualityComparer{T}"/> implementation to use when comparing keys.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="dictionary"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The <paramref name="dictionary"/> contains one or more duplicated keys.
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            _Dictionary = new Dictionary<TKey, TValue>(dictionary, comparer);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableDictionary{TKey,TValue}"/> class
        /// that is empty, has the specified initial capacity, and uses the specified <see cref="IEqualityComparer{T}"/>.
        /// </summary>
        /// <param name="capacity">The initial number of elements that the <see cref="ObservableDictionary{TKey,TValue}"/> can contain.</param>
        /// <param name="comparer">
        /// The <see cref="IEqualityComparer{T}"/> implementation to use when comparing keys.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            _Dictionary = (new Dictionary<TKey, TValue>(capacity, comparer));
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the dictionary.
        /// </summary>
        /// <value>The dictionary.</value>
        protected IDictionary<TKey, TValue> Dictionary
        {
            // A subclass that changes entries through this property bypasses every notification.
            // Use the public members to keep bound views in step.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Dictionary; }
        }

        #endregion

        #region Dictionary<TKey,TValue> Implementation

        /// <summary>
        /// Adds the specified key and value to the dictionary.
        /// </summary>
        /// <param name="key">The key of the element to add.</param>
        /// <param name="value">The value of the element to add.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="key"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An element with the specified key already exists in the
        /// <see cref="ObservableDictionary{TKey,TValue}"/>.
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(TKey key, TValue value)
        {
            // Goes through Insert so it shares the null check, the duplicate check and the Add
            // notification with the indexer setter.
            Insert(key, value, true);
        }

        /// <summary>
        /// Determines whether the dictionary contains the specified key.
        /// </summary>
        /// <param name="key">The key to locate in the dictionary.</param>
        /// <returns>
        /// <c>true</c> if the dictionary contains the specified key;
        /// otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsKey(TKey key)
        {
            return Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <value>The keys.</value>
        public ICollection<TKey> Keys
        {
            // Returned straight from the backing store. It raises no change events of its own.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Dictionary.Keys; }
        }

        /// <summary>
        /// Removes the element with the specified key from the dictionary.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <returns>
        /// <c>true</c> if the element is successfully found and removed;
        /// otherwise, <c>false</c>.
        /// This method returns <c>false</c> if key is not found in the dictionary.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="key"/> is <c>null</c>.
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Remove(TKey key)
        {
            // Null keys are rejected before any lookup.
            if (key == null)
                throw new ArgumentNullException("key");

            TValue value;
            // The value is read before removal so the Remove event can carry the full pair, which
            // handlers need to find the item. For an absent key the value stays default and no
            // event is raised.
            Dictionary.TryGetValue(key, out value);

            var removed = Dictionary.Remove(key);

            // Nothing is raised when the key was not present.
            if (removed)
                OnCollectionChanged(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value));

            return removed;
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to get.</param>
        /// <param name="value">
        /// When this method returns, contains the value associated with the specified key,
        /// if the key is found; otherwise, the default value for the type of the <paramref name="value"/> parameter.
        /// This parameter is passed uninitialized.
        /// </param>
        /// <returns>
        /// <c>true</c> if the dictionary contains an element with the specified key;
        /// otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryGetValue(TKey key, out TValue value)
        {
            return Dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>The values.</value>
        public ICollection<TValue> Values
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Dictionary.Values; }
        }

        /// <summary>
        /// Gets or sets the <typeparamref name="TValue"/> with the specified key.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// The property is set and the <paramref name="key"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="KeyNotFoundException">
        /// The property is retrieved and <paramref name="key"/> does not exist in the collection. 
        /// </exception>
        public TValue this[TKey key]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Dictionary[key]; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Insert(key, value, false); }
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Implementation

        /// <summary>
        /// Adds the specified item to the collection.
        /// </summary>
        /// <param name="item">The <see cref="KeyValuePair{TKey,TValue}"/> structure representing the key and value to add to the collection.</param>
        /// <exception cref="ArgumentNullException">
        /// The <see cref="KeyValuePair{TKey,TValue}.Key"/> of <paramref name="item"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An element with the same key already exists in the collection.
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Insert(item.Key, item.Value, true);
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            // Clearing an empty dictionary raises nothing. Otherwise one Reset is raised instead
            // of a Remove for each entry, so handlers get no list of the removed items.
            if (Dictionary.Count > 0)
            {
                Dictionary.Clear();
                OnCollectionChanged();
            }
        }

        /// <summary>
        /// Determines whether the collection contains an item with the specified key and value.
        /// </summary>
        /// <param name="item">The <see cref="KeyValuePair{TKey,TValue}"/> structure to locate in the collection.</param>
        /// <returns>
        /// <c>true</c> if <paramref name="item"/> is found in the collection;
        /// otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Both key and value must match. The value comparison is the one used by the store.
            return Dictionary.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the collection to an <see cref="Array"/>, starting at
        /// the specified <paramref name="arrayIndex"/> of the <paramref name="array"/>.
        /// </summary>
        /// <param name="array">
        /// Array to copy to.
        /// </param>
        /// <param name="arrayIndex">
        /// Index to start copying array from.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            Dictionary.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements in the collection.
        /// </summary>
        /// <value></value>
        /// <returns>Returns the number of elements in the collection.</returns>
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Dictionary.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        /// <value></value>
        /// <returns>Returns whether the underlying dictionary is read-only.</returns>
        public bool IsReadOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Dictionary.IsReadOnly; }
        }

        /// <summary>
        /// Removes the specified item from the collection.
        /// </summary>
        /// <param name="item">The <see cref="KeyValuePair{TKey,TValue}"/> structure to remove from the collection.</param>
        /// <returns>
        /// <c>true</c> if <paramref name="item"/> is successfully found and removed from the collection; 
        /// otherwise, <c>false</c>.
        /// This method will also return <c>false</c> if <paramref name="item"/> is not found in the collection.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// The <see cref="KeyValuePair{TKey,TValue}.Key"/> of <paramref name="item"/> is <c>null</c>.
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return Remove(item.Key);
        }

        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Implementation

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator{T}"/>
        /// that can be used to iterate through the collection.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Enumerates the store directly. Changing the dictionary during a foreach makes the
            // enumerator throw InvalidOperationException.
            return Dictionary.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable) Dictionary).GetEnumerator();
        }

        #endregion

        #region INotifyCollectionChanged Implementation

        /// <summary>
        /// Raised when the collection changes.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Lock-free subscribe: combine the new handler with the current list and swap it
                // in only if no other thread changed the field meanwhile. Otherwise retry with the
                // value that thread left.
                NotifyCollectionChangedEventHandler handler = _collectionChanged;
                NotifyCollectionChangedEventHandler assumed;

                do
                {
                    assumed = handler;
                    NotifyCollectionChangedEventHandler value2 = (NotifyCollectionChangedEventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref _collectionChanged, value2, assumed);
                }
                while (handler != assumed);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Same retry loop for unsubscribing. Removing a handler that was never added
                // leaves the list unchanged.
                NotifyCollectionChangedEventHandler handler = _collectionChanged;
                NotifyCollectionChangedEventHandler assumed;

                do
                {
                    assumed = handler;
                    NotifyCollectionChangedEventHandler value2 = (NotifyCollectionChangedEventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref _collectionChanged, value2, assumed);
                }
                while (handler != assumed);
            }
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Raised when a property on the collection changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Same compare-and-swap pattern as CollectionChanged, so concurrent subscribers
                // are never lost.
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler assumed;

                do
                {
                    assumed = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _propertyChanged, value2, assumed);
                }
                while (handler != assumed);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler assumed;

                do
                {
                    assumed = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _propertyChanged, value2, assumed);
                }
                while (handler != assumed);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the items.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="items"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An item with the same key has already been added.
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRange(IDictionary<TKey, TValue> items)
        {
            // A null argument throws. An empty dictionary is a no-op and raises no event.
            if (items == null)
                throw new ArgumentNullException("items");

            if (items.Count > 0)
            {
                if (Dictionary.Count > 0)
                {
                    // Every key is checked before any is added, so a clash throws while the
                    // dictionary is still unchanged.
                    if (items.Keys.Any(k/*Key*/=> Dictionary.ContainsKey(k/*Key*/)))
                        throw new ArgumentException("An item with the same key has already been added");
                    else
                        foreach (var item in items)
                            Dictionary.Add(item);
                }
                else
                    _Dictionary = new Dictionary<TKey, TValue>(items, ((Dictionary<TKey, TValue>)Dictionary).Comparer);

                // One Add event carries all the new pairs as a single list. For example, adding
                // two pairs raises one collection event with two items, plus one Count and one
                // Item[] notification.
                OnCollectionChanged(NotifyCollectionChangedAction.Add, items.ToArray());
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds or replaces the value for the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="add">if set to <c>true</c> [add].</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="key"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="add"/> is <c>true</c> and an element with the same key already exists in the collection.
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Insert(TKey key, TValue value, bool add)
        {
            // Shared by Add and the indexer. With add true an existing key throws; with add false
            // it is replaced.
            if (key == null)
                throw new ArgumentNullException("key");

            TValue oldValue;
            var replaced = Dictionary.TryGetValue(key, out oldValue);

            if (replaced)
            {
                if (add)
                    throw new ArgumentException("An item with the same key has already been added");
                else
                    if (Equals(oldValue, value))
                        return;
            }

            // Only reached for a new key or a changed value. A duplicate add has already thrown,
            // and an unchanged value has already returned. The value is stored before the event,
            // so handlers read the new Count and value.
            Dictionary[key] = value;

            if (replaced)
                OnCollectionChanged(NotifyCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, oldValue));
            else
                OnCollectionChanged(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value));
        }

        /// <summary>
        /// Notifies the property changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyPropertyChanged()
        {
            // Count and indexer notifications always go out together, even when Count stays the
            // same, as with Replace.
            OnPropertyChanged("Count");
            // "Item[]" is the property name WPF bindings listen on for indexer changes.
            OnPropertyChanged("Item[]"); /* Indexer Name */
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Virtual so subclasses can add to or suppress property notifications.
            if (_propertyChanged != null)
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the <see cref="CollectionChanged"/> event with the <see
        /// cref="NotifyCollectionChangedAction.Reset"/> action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCollectionChanged()
        {
            // In every overload the property notifications are raised before the collection
            // notification.
            NotifyPropertyChanged();

            if (_collectionChanged != null)
                _collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Raises the <see cref="CollectionChanged"/> event with the <see
        /// cref="NotifyCollectionChangedAction.Add"/> or <see cref="NotifyCollectionChangedAction.Remove"/> action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="item">The item.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> item)
        {
            NotifyPropertyChanged();

            if (_collectionChanged != null)
                _collectionChanged(this, new NotifyCollectionChangedEventArgs(action, item));
        }

        /// <summary>
        /// Raises the <see cref="CollectionChanged"/> event with the <see
        /// cref="NotifyCollectionChangedAction.Replace"/> action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="newItem">The new item.</param>
        /// <param name="oldItem">The old item.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> newItem, KeyValuePair<TKey, TValue> oldItem)
        {
            NotifyPropertyChanged();

            if (_collectionChanged != null)
                _collectionChanged(this, new NotifyCollectionChangedEventArgs(action, newItem, oldItem));
        }

        /// <summary>
        /// Raises the <see cref="CollectionChanged"/> event.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="items">The items.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCollectionChanged(NotifyCollectionChangedAction action, IList items)
        {
            NotifyPropertyChanged();

            if (_collectionChanged != null)
                _collectionChanged(this, new NotifyCollectionChangedEventArgs(action, items));
        }

        #endregion
    }
}
