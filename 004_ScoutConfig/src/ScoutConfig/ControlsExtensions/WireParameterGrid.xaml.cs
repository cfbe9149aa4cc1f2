/*
 * A Telerik grid that shows a bound list of parameters and gives each data row a tooltip with its
 * parameter type's tip text. The list arrives through the Parameters dependency property. The
 * row-loaded handler runs for each row as the grid loads it, and any exception there is logged
 * rather than thrown.
 */
using System;
using System.Windows.Controls;
using Scout.MT600.Configuration;
using System.Collections.Generic;
using System.Windows;
using ScoutConfig.SharedClasses;
using Telerik.Windows.Controls.GridView;

namespace ScoutConfig.ControlsExtensions
{
    /// <summary>
    /// Логика взаимодействия для WireParameterGrid.xaml
    /// </summary>
    public partial class WireParameterGrid
    {
        #region Перменные

        public static DependencyProperty ParametersProperty = DependencyProperty.Register("Parameters", typeof(IList<Parameter>), typeof(WireParameterGrid));

        public IList<Parameter> Parameters
        {
            get { return (IList<Parameter>)GetValue(ParametersProperty); }
            set { SetValue(ParametersProperty, value); }
        }
        #endregion
        #region Constructors
        public WireParameterGrid()
        {
            InitializeComponent();
        }
        #endregion

        private void rgvParameters_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            try
            {
                var row = e.Row as GridViewRow;
                // Rows that are not a GridViewRow, such as header or footer rows, fail this cast
                // and get no tooltip.
                if (row != null)
                {
                    var tooltip = new ToolTip();
                    var parameter = row.Item as Parameter;
                    if (parameter != null)
                        tooltip.Content = parameter.Type.Tip;
                    // A row whose item is not a Parameter still gets a tooltip, with empty
                    // content. A new tooltip is set on every load and replaces the one the row
                    // had.
                    ToolTipService.SetToolTip(row, tooltip);
                }
            }
            catch (Exception exp)
            {
                ErrorLogClass.OnGetError(exp);
            }
        }
    }
}
