/*
 * A Telerik RadGridView that exposes a wire's Parameter list as the Parameters dependency
 * property. As each row loads, the grid attaches a tooltip holding that parameter type's Tip.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Scout.MT600.Configuration;
using Scout.MT600.Common.ErrorLog;
using Telerik.Windows.Controls.GridView;

namespace ScoutConfig.ControlsExtensions
{
    /// <summary>
    /// Аттрибуты (параметры) провода
    /// </summary>
    public partial class WireParameterGrid : Telerik.Windows.Controls.RadGridView
    {
        public static DependencyProperty ParametersProperty =
            DependencyProperty.Register("Parameters", typeof(System.Collections.Generic.IList<Parameter>), typeof(WireParameterGrid));

        public WireParameterGrid()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Параметры
        /// </summary>
        public IList<Parameter> Parameters
        {
            get
            {
                return (IList<Parameter>)GetValue(ParametersProperty);
            }
            set
            {
                SetValue(ParametersProperty, value);
            }
        }

        void RgvParametersRowLoaded(object sender, RowLoadedEventArgs e)
        {
            try
            {
                var row = e.Row as GridViewRow;
                if (row != null)
                {
                    var tooltip = new ToolTip();
                    var param = row.Item as Parameter;
                    if (param != null)
                    {
                        // A row whose item is not a Parameter still gets a tooltip, but it is
                        // empty.
                        tooltip.Content = param.Type.Tip;
                    }
                    ToolTipService.SetToolTip(row, tooltip);
                }
            }
            catch (Exception exc)
            {
                // Any exception while building the tooltip, such as one from a null Type, goes to
                // ErrorLogClass.OnGetError and does not leave the row-loading handler.
                ErrorLogClass.OnGetError(exc);
            }
        }
    }
}
