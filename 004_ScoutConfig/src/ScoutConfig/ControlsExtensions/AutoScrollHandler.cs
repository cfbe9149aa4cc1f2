/*
 * Keeps a list control scrolled to its newest item. The constructor binds the handler's own
 * ItemsSource property to the target's ItemsSource. Each time that binding brings a new
 * collection, the change callback moves the CollectionChanged subscription from the old collection
 * to the new one. After that, every Add notification scrolls a ListBox target to the last item
 * added. Call Dispose when the target goes away, so the handler stops listening to the collection.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Controls;
using ScoutConfig.SharedClasses;
using System.Collections.Generic;
using ErrorLogClass = Scout.MT600.Common.ErrorLog.ErrorLogClass;

namespace ScoutConfig.ControlsExtensions
{
    /// <summary>
    /// Класс, обработчик для автопрокрутки листбоксов
    /// </summary>
    public class AutoScrollHandler : DependencyObject, IDisposable
    {
        private readonly FrameworkElement _target;
        public static readonly DependencyProperty ItemsSourceProperty;
        public AutoScrollHandler(FrameworkElement target)
        {
            _target = target;
            // This binding works for any FrameworkElement that has an ItemsSource property. If the
            // target has none, the property stays null and nothing is subscribed.
            var binding = new Binding("ItemsSource") { Source = _target };
            BindingOperations.SetBinding(this, ItemsSourceProperty, binding);
        }

        public void Dispose()
        {
            // Clearing the binding returns the property to its null default. The change callback
            // then unsubscribes from the last collection.
            BindingOperations.ClearBinding(this, ItemsSourceProperty);
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        static AutoScrollHandler()
        {
            ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AutoScrollHandler), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnItemsSourceChanged)));
        }
        #region Private Events Method
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AutoScrollHandler)d).HandleCollectionChange((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
        }
        private void HandleCollectionChange(IEnumerable oldValue, IEnumerable newValue)
        {
            // Collections that do not raise change notifications are bound but never scrolled for.
            var coll = oldValue as INotifyCollectionChanged;
            if (coll != null)
                coll.CollectionChanged -= OnCollectionChanged;

            coll = newValue as INotifyCollectionChanged;
            if (coll != null)
                coll.CollectionChanged += OnCollectionChanged;
        }
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Moves, removals, resets and empty adds are ignored.
                if (e.Action != NotifyCollectionChangedAction.Add || e.NewItems == null || e.NewItems.Count < 1) return;
                if (_target is ListBox)
                {
                    ListBox lb = (ListBox)_target;
                    // Only ListBox targets scroll. With three items added at once, the third is
                    // brought into view.
                    lb.ScrollIntoView(e.NewItems[e.NewItems.Count - 1]);
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }
        #endregion
    }
}
