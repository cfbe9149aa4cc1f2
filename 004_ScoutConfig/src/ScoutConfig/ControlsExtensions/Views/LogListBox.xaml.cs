using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ScoutConfig.Common;
using ScoutConfig.SharedClasses;

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Interaction logic for LogListBox.xaml
    /// </summary>
    public partial class LogListBox
    {
        /// <summary>
        /// The registered property is not the backing store of AutoScroll below, which is a plain
        /// field; LogView sets it directly, so bindings to the dependency property do not reach the
        /// scrolling logic.
        /// </summary>
        public static DependencyProperty AutoScrollProperty = DependencyProperty.Register("AutoScroll", typeof(bool), typeof(LogListBox));

        public bool AutoScroll { get; set; }

        public LogListBox()
        {
            InitializeComponent();

            //подписываемся на изменение свойств
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// DataContext is the log collection itself (LogView binds it to LogItems), so this moves
        /// the change subscription when the collection instance is replaced and unsubscribes the
        /// old one.
        /// </summary>
        private void OnDataContextChanged(object b, DependencyPropertyChangedEventArgs c)
        {
            if (c.OldValue is IEnumerable)
            {
                var oldLog = (IEnumerable)c.OldValue;
                if (oldLog is INotifyCollectionChanged)
                    (oldLog as INotifyCollectionChanged).CollectionChanged -= OnLogCollectionChanged;
            }
            if (c.NewValue is IEnumerable)
            {
                var newCol = (IEnumerable)c.NewValue;
                if (newCol is INotifyCollectionChanged)
                    (newCol as INotifyCollectionChanged).CollectionChanged += OnLogCollectionChanged;
            }
        }

        /// <summary>
        /// Runs on every add, remove or clear; exceptions are logged rather than thrown, so a
        /// scroll failure never breaks the code modifying the log.
        /// </summary>
        private void OnLogCollectionChanged(object b1, NotifyCollectionChangedEventArgs c1)
        {
            try
            {
                if (!AutoScroll)
                    return;

                if (Items == null || Items.Count == 0)
                    return;

                // First tries a template part named "ScrollViewer", then the one found in
                // PrepareContainerForItemOverride, and only then falls back to scrolling the last
                // item into view.
                var scrollViewer = GetTemplateChild("ScrollViewer") as ScrollViewer;

                if (scrollViewer != null)
                    scrollViewer.ScrollToBottom();
                else
                    if (_scrollViewer != null)
                        _scrollViewer.ScrollToBottom();
                    else
                        ScrollIntoView(Items[Items.Count - 1]);
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }


        //Пришлось "хакнуть" listbox пока не найдем как реализовать на основе itemspanel'а скроллвьюер.
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The ScrollViewer is looked up once, on the first container that has a visual parent,
            // and cached for later scrolling.
            if (_scrollViewer == null)
            {
                // This method gets called when each new item is created as a container.
                // Walk up the visual tree and locate the ScrollViewer, remember it as a member
                // variable. We will use it later to scroll to the last item.
                var panel = VisualTreeHelper.GetParent(element) as Panel;
                // Walks up from the item panel until a ScrollViewer or the visual root is reached.
                for (DependencyObject parent = panel; parent != item && parent != null; parent = VisualTreeHelper.GetParent(parent))
                {
                    if (parent is ScrollViewer)
                    {
                        _scrollViewer = (ScrollViewer)parent;
                        break;
                    }
                }
            }
            // The base call is still required so the container gets its content and style.
            base.PrepareContainerForItemOverride(element, item);
        }

        private ScrollViewer _scrollViewer;
    }
}
