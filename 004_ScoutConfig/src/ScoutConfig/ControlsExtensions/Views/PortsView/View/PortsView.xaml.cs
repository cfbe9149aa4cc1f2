/*
 * Code-behind for a control that shows a collection of items in its rtv element; assigning Items
 * pushes the new collection into that element at once.
 */
using ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.PortsView.View
{
    /// <summary>
    /// Interaction logic for PortsView.xaml
    /// </summary>
    public partial class PortsView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PortsView()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Refresh()
        {
            // Clearing ItemsSource first makes the element rebind even when the same collection
            // instance is set again, so it picks up changes in a collection that sends no change
            // notifications.
            rtv.ItemsSource = null;
            rtv.ItemsSource = Items;
        }

        private IEnumerable<object> items;
        public IEnumerable<object> Items
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return items; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                items = value;
                Refresh();
            }
        }
    }
}
