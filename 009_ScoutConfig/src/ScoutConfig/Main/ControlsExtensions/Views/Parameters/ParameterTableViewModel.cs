/*
 * Backs a dialog that edits a ProtocolParameterButton's DataTable2 in place and can roll the edits
 * back. The constructor keeps a deep copy of the table, while DataView always reads the button's
 * current table, so edits go straight to it. OK only raises CloseView and keeps the edits. Cancel
 * puts the saved copy into DataTable2 and then raises CloseView. IsOkEnabled starts true, and the
 * view toggles it as cells are edited.
 */
using System;
using ScoutConfig.Common.MVVM;
using Scout.MT600.Configuration;
using System.Data;

namespace ScoutConfig.Main.ControlsExtensions.Views.Parameters
{
    public class ParameterTableViewModel:ViewModelBase
    {
        #region Private fields

        private string _title;
        private ProtocolParameterButton _protocolParameterButton;
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;

        private DataTable _clonedTable;

        #endregion

        private bool _isOkEnabled { get; set; }

        #region Public properties
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public DataView DataView
        {
            get
            {
                // This is read live each time, so after Cancel replaces DataTable2, a new read
                // returns the restored table's view.
                return _protocolParameterButton.DataTable2.DefaultView;
            } 
            
        }

        public bool IsOkEnabled
        {
            get { return _isOkEnabled; }
            set
            {
                _isOkEnabled = value;
                OnPropertyChanged("IsOkEnabled");
            }
        }

        public DelegateCommand OkCommand
        {
            get { return _okCommand; }
            set { _okCommand = value; }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
            set { _cancelCommand = value; }
        }

        #endregion

        #region Events

        public event Action CloseView;

        #endregion

        #region Constructors

        public ParameterTableViewModel(ProtocolParameterButton parameterTableType)
        {
            _protocolParameterButton = parameterTableType;
            Title = parameterTableType.TableTittle;
            // The copy is taken once, so Cancel restores the table as it was when this view model
            // was created.
            _clonedTable = DeepCopyDataTable(parameterTableType.DataTable2);
            OkCommand = new DelegateCommand(OkCommandButtonClick);
            CancelCommand = new DelegateCommand(CancelCommandButtonClick);
            IsOkEnabled = true;


        }

        #endregion
        #region Private methods

        private DataTable DeepCopyDataTable(DataTable originalTable)
        {
            // Clone copies the schema only, so the rows are rebuilt with each cell holding
            // Parameter.Clone()'s result instead of the original object.
            DataTable copiedTable = originalTable.Clone();

            foreach (DataRow row in originalTable.Rows)
            {
                DataRow newRow = copiedTable.NewRow();
                foreach (DataColumn column in originalTable.Columns)
                {
                    // Every cell must hold a Parameter, because a null or other value makes
                    // parameterValue null and the Clone call throws.
                    Parameter parameterValue = row[column] as Parameter;
                    newRow[column.ColumnName] = parameterValue.Clone();
                }
                copiedTable.Rows.Add(newRow);
            }

            return copiedTable;
        }

        private void OkCommandButtonClick()
        {
            InvokeCloseView();
        }

        private void CancelCommandButtonClick()
        {
            // Restores the table by handing the button the copy taken at construction.
            _protocolParameterButton.DataTable2 = _clonedTable;
            InvokeCloseView();
        }

        private void InvokeCloseView()
        {
            // Copying the delegate before the null check keeps an unsubscription between the check
            // and the call from causing a null invocation.
            Action eventHandler = CloseView;
            if (eventHandler != null)
                eventHandler();
        }
        #endregion


    }
}
