/*
 * Displays whatever sequence is assigned to Items in the control named rtv. Every assignment,
 * including null or the same object again, rebuilds the display through Refresh.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.PortsView.View
{
    /// <summary>
    /// Interaction logic for PortsView.xaml
    /// </summary>
    public partial class PortsView : UserControl
    {
        private IEnumerable<object> _items;

        public PortsView()
        {
            InitializeComponent();
        }

        public void Refresh()
        {
            // Clearing ItemsSource first makes the control drop its current items, so reassigning
            // the same sequence object still rebuilds the display.
            rtv.ItemsSource = null;
            rtv.ItemsSource = Items;
        }

        public IEnumerable<object> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                Refresh();
            }
        }
    }
}
