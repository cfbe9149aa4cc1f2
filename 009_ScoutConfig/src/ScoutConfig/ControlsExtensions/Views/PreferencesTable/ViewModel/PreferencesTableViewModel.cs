/*
 * View model that turns a MainPreferenceType description into a DataTable for editing. Each column
 * parameter becomes one typed column, with its default value and its tip as the caption. MaxValue
 * sets the number of empty rows. Each assignment to MainPreferenceType rebuilds Table from
 * scratch, and the Table setter raises change notification so bound grids pick up the new table.
 */
using System.Data;
using Scout.MT600.Configuration;
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.PreferencesTable.ViewModel
{
    public class PreferencesTableViewModel : ViewModelBase
    {
        #region private fields

        private byte[] _value;
        private DataTable _table;
        private MainPreferenceType _mainPreferenceType;

        #endregion

        #region public fields

        public DataTable Table
        {
            get { return _table;}
            set
            {
                _table = value;
                OnPropertyChanged("Table");
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Always replaces Table first, so a null type or a null column list leaves an empty table
        /// rather than the previous one.
        /// </summary>
        private void CreatePreferenceTable()
        {
            Table = new DataTable();
            if(MainPreferenceType == null || MainPreferenceType.ColumnParameters == null)
                return;

            foreach(var mainPref in MainPreferenceType.ColumnParameters)
            {
                Table.Columns.Add(new DataColumn(mainPref.Name, mainPref.Type)
                {
                    DefaultValue = mainPref.DefaultValue
                });
                // The caption goes on the column just added, which is the last one in the
                // collection.
                Table.Columns[Table.Columns.Count - 1].Caption = mainPref.Tip;
            }

            // With MaxValue 3 the table gets 3 rows; NewRow fills each cell from its column's
            // DefaultValue. A MaxValue of zero or less adds no rows.
            for(var i = 0; i < MainPreferenceType.MaxValue; i++)
            {
                var row = Table.NewRow();
                Table.Rows.Add(row);
            }
        }

        #endregion
        #region public properties

        public byte[] Value
        {
            get { return _value; }
            set 
            { 
                _value = value;
                OnPropertyChanged("Value");
            }
        }
        public MainPreferenceType MainPreferenceType
        {
            get { return _mainPreferenceType; }
            set
            {
                _mainPreferenceType = value;
                OnPropertyChanged("MainPreference");

                // The table is rebuilt even when the same instance is assigned again, which
                // discards any edits made to the old rows.
                CreatePreferenceTable();
            }
        }

        #endregion

    }
}
