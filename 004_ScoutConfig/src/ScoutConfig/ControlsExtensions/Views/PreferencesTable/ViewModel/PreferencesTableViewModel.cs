/*
 * Builds an editable table model from a preference type. Assigning MainPreferenceType raises its
 * change notification and then rebuilds Table from scratch. The new Table has one typed column per
 * column parameter and MaxValue rows. Because Table is replaced rather than cleared, bound views
 * get a fresh instance through the "Table" notification. Value holds a byte array and raises its
 * own notification.
 */
using System.Data;
using Scout.MT600.Configuration;
using ScoutConfig.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.PreferencesTable.ViewModel
{
    public class PreferencesTableViewModel : ViewModelBase
    {
        private DataTable table;

        public DataTable Table
        {
            get { return table; }
            set
            {
                table = value;
                OnPropertyChanged("Table");
            }
        }

        /// <summary>
        /// Assigns the new empty table first, so the Table notification fires before any columns or
        /// rows exist. If MainPreferenceType or its ColumnParameters is null, the table stays empty
        /// with no columns and no rows.
        /// </summary>
        private void PreferencesTableViewModel_OnPropertyChanged(string propertyName)
        {
            Table = new DataTable();
            if (MainPreferenceType != null && MainPreferenceType.ColumnParameters != null)
            {
                foreach (var columnParameter in MainPreferenceType.ColumnParameters)
                {
                    Table.Columns.Add(new DataColumn(columnParameter.Name, columnParameter.Type)
                    {
                        DefaultValue = columnParameter.DefaultValue
                    });
                    // The column just added is the last one in the collection, so its caption gets
                    // this parameter's tip.
                    Table.Columns[Table.Columns.Count - 1].Caption = columnParameter.Tip;
                }
                // NewRow fills each cell with its column's DefaultValue, so a MaxValue of 4 gives
                // four rows of defaults. Zero or a negative MaxValue gives a table with columns
                // but no rows.
                for (int i = 0; i < MainPreferenceType.MaxValue; i++)
                {
                    DataRow dataRow = Table.NewRow();
                    Table.Rows.Add(dataRow);
                }
            }
        }

        private byte[] value;

        public byte[] Value
        {
            get { return value; }
            set
            {
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        private MainPreferenceType mainPreferenceType;

        public MainPreferenceType MainPreferenceType
        {
            get { return mainPreferenceType; }
            set
            {
                mainPreferenceType = value;
                OnPropertyChanged("MainPreferenceType");
                // Runs after the notification, so listeners of "MainPreferenceType" see the new
                // type while Table still holds the old grid.
                PreferencesTableViewModel_OnPropertyChanged("MainPreferenceType");
            }
        }

        public PreferencesTableViewModel()
        {
            
        }
    }
}
