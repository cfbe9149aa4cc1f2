/*
 * A ListBox that gives its markup two bindable inputs: the list of wire values to show and a
 * data-type value to filter by. Both are registered as dependency properties with no metadata, so
 * Wires starts as null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.Terminal;
using Scout.Common.Enums;

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Логика взаимодействия для WiresSensorListView.xaml
    /// </summary>
    public partial class WiresSensorListView : ListBox
    {
        #region Properties

        public static DependencyProperty WiresProperty = DependencyProperty.Register("Wires", typeof(List<WireValues>), typeof(WiresSensorListView));

        /// <summary>
        /// Bindings and styles set the value through WiresProperty directly and skip this wrapper,
        /// so logic added to the getter or setter would not always run.
        /// </summary>
        public List<WireValues> Wires
        {
            get { return (List<WireValues>)GetValue(WiresProperty); }
            set { SetValue(WiresProperty, value); }
        }

        public static DependencyProperty DataTypeFilterProperty = DependencyProperty.Register("DataTypeFilter", typeof(DataType), typeof(WiresSensorListView));

        public DataType DataTypeFilter
        {
            get { return (DataType)GetValue(DataTypeFilterProperty); }
            set { SetValue(DataTypeFilterProperty, value); }
        }

        #endregion

        public WiresSensorListView()
        {
            InitializeComponent();            
        }
    }
}
