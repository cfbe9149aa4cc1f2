/*
 * Gives a ListBox two bindable dependency properties, Wires and DataTypeFilter, which hold a list
 * of wires and a data type. The code-behind only loads the markup and stores and reads those
 * values through the dependency property system; nothing in it reacts when either value changes.
 */
using System.Collections.Generic;
using Scout.Common.Enums;
using Scout.MT600.Packs;
using ScoutConfig.Common.Windows;
using ScoutConfig.Main.Properties;
using ScoutConfig.StandManagerPanel;
using ScoutConfig.Terminal;
using ScoutConfig.Windows;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Interaction logic for WiresSensorListView.xaml
    /// </summary>
    public partial class WiresSensorListView : ListBox
    {
        /// <summary>
        /// Registered without metadata, so each property starts at its type's default value and has
        /// no change callback.
        /// </summary>
        public static DependencyProperty WiresProperty = DependencyProperty.Register("Wires",
                                                                                      typeof(List<WireValues>),
                                                                                      typeof(WiresSensorListView));
        public static DependencyProperty DataTypeFilterProperty = DependencyProperty.Register("DataTypeFilter",
                                                                                             typeof(DataType),
                                                                                             typeof(WiresSensorListView));

        public WiresSensorListView()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// WPF bindings and styles call SetValue directly and skip this wrapper, so logic added to
        /// the setter would not run for them.
        /// </summary>
        public List<WireValues> Wires
        {
            get
            {
                return (List<WireValues>)GetValue(WiresProperty);
            }
            set
            {
                SetValue(WiresProperty, value);
            }
        }

        public DataType DataTypeFilter
        {
            get
            {
                return (DataType) GetValue(DataTypeFilterProperty);
            }
            set
            {
                SetValue(DataTypeFilterProperty, value);
            }
        }
    }
}
