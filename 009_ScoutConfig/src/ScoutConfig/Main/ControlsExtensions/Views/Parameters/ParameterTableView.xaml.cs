/*
 * Code-behind for a grid that edits a table of Parameter cells. Setting ViewModel also makes it
 * the DataContext, and the load and cell handlers cast that DataContext to
 * ParameterTableViewModel, so it must be that type before loading. On load, the first row
 * determines the columns: a check box column for bool parameters and a text column otherwise. Each
 * column is headed by the parameter name and bound two-way to the cell's Value. Validation errors
 * under the grid are counted, and cell edit events toggle the view model's IsOkEnabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Telerik.Windows.Controls;
using System.Data;
using Telerik.Windows.Data;
using Scout.MT600.Configuration;

namespace ScoutConfig.Main.ControlsExtensions.Views.Parameters
{
    /// <summary>
    /// Логика взаимодействия для ParameterTableView.xaml
    /// </summary>
    public partial class ParameterTableView : UserControl

    {
        private ParameterTableViewModel _viewModel;
        private int _validationErrorCount = 0;

        public ParameterTableViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                this.DataContext = _viewModel;
            }
        }

        public ParameterTableView()
        {
            InitializeComponent();
            this.Loaded += ParameterTableView_Loaded;

            // Validation errors raised by cells bubble up to the grid and reach this handler.
            Validation.AddErrorHandler(radGridView, MyValidationErrorHandler);
        }
       
        #region Handling validation errors
        private void MyValidationErrorHandler(object sender, ValidationErrorEventArgs e)
        {

            // The count rises on Added and falls on Removed, so it tracks the errors currently
            // reported under the grid.
            if (e.Action == ValidationErrorEventAction.Added)
                ++_validationErrorCount;
            else if (e.Action == ValidationErrorEventAction.Removed)
                --_validationErrorCount;
        }
        #endregion

        private void ParameterTableView_Loaded(object sender, RoutedEventArgs e)
        {

            // The table must have at least one row, because Rows[0] below throws on an empty
            // table.
            DataTable productsTable = ((ParameterTableViewModel)this.DataContext).DataView.Table;
            int i = 0;

            foreach (DataColumn column in productsTable.Columns)
            {
                
                // i is the column index read from row 0. It advances only when a Parameter is
                // found, so it matches the loop's column only while every first-row cell is a
                // Parameter.
                Parameter parameterValue = productsTable.Rows[0][i] as Parameter;
                if (parameterValue != null)
                {
                    if (parameterValue.Type.Type == typeof(bool))
                    {
                        

                        DataGridCheckBoxColumn checkBoxColumn = new DataGridCheckBoxColumn
                        {
                            Binding = new System.Windows.Data.Binding($"{column.ColumnName}.Value") { Mode = BindingMode.TwoWay },
                            Header = parameterValue.ParameterName,
                            IsReadOnly = parameterValue.Type.ReadOnly,
                        };
                        radGridView.Columns.Add(checkBoxColumn);
                    }
                    else
                    {
                        DataGridTextColumn textColumn = new DataGridTextColumn
                        {
                            Binding = new System.Windows.Data.Binding($"{column.ColumnName}.Value") { Mode = BindingMode.TwoWay },
                            Header = parameterValue.ParameterName,
                            IsReadOnly = parameterValue.Type.ReadOnly,
                        };
                        radGridView.Columns.Add(textColumn);
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// A validated cell turns OK off, and the edit-ended and edit-ending handlers below turn it
        /// back on.
        /// </summary>
        private void radGridView_CellValidated(object sender, GridViewCellValidatedEventArgs e)
        {
             ((ParameterTableViewModel)this.DataContext).IsOkEnabled = false;
        }

        private void radGridView_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            ((ParameterTableViewModel)this.DataContext).IsOkEnabled = true;
        }

        private void radGridView_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            ((ParameterTableViewModel)this.DataContext).IsOkEnabled = true;
        }
    }
}
