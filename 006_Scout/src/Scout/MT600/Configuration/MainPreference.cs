/*
 * Holds one configuration parameter described by a MainPreferenceType and, when the type has
 * column parameters, a DataTable of child parameters. Each table cell is a child MainPreference.
 * For byte[] types, the parent's value is all the children written row by row and column by
 * column. Setting the parent value reads those bytes back into the children, and a change in any
 * child rebuilds the parent value and raises its Value notification, so the two forms stay in
 * step. MainPreferenceGroup holds a name, tip and id for a group.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;

namespace Scout.MT600.Configuration
{
    public class MainPreference : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the value returned by ParameterType.CheckFormValue, or the bytes built by
        /// updateColumnValue.
        /// </summary>
        private object _val;
        private DataTable _table;
        private MainPreferenceType _type;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainPreference(MainPreferenceType type)
        {
            _table = new DataTable();
            Type = type;
            // Runs while the table has no rows, so no children are read yet.
            Value = type.DefaultValue;

            // Each column parameter becomes a column whose cells hold MainPreference objects.
            // MinValue rows are created at once, filled with new children at their defaults, and
            // each child is subscribed so its changes reach this parent.
            if (type.ColumnParameters != null && type.ColumnParameters.Count > 0)
            {
                foreach (MainPreferenceType columnType in type.ColumnParameters)
                {
                    PreferenceTable.Columns.Add(new DataColumn { Caption = columnType.Tip, ReadOnly = columnType.ReadOnly, ColumnName = columnType.Name, DataType = typeof(MainPreference) });
                }

                for (int i = 0; i < type.MinValue; i++)
                {
                    DataRow row = PreferenceTable.NewRow();
                    foreach (MainPreferenceType columnType in type.ColumnParameters)
                    {
                        MainPreference p = new MainPreference(columnType);
                        row[columnType.Name] = p;
                        p.PropertyChanged += ChildPreferencePropertyChanged;
                    }

                    PreferenceTable.Rows.Add(row);
                }

                // Builds the first byte value from the new children's defaults; for byte[] types
                // this replaces the DefaultValue set above.
                updateColumnValue();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void updateColumnValue()
        {
            // Only byte[] types are rebuilt from the table. Each child writes itself through its
            // own Write, and _val is set directly, so no check or notification happens here.
            if (PreferenceTable != null && Type.Type == typeof (byte[]))
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                        foreach (DataRow row in PreferenceTable.Rows)
                        {
                            foreach (object val in row.ItemArray)
                            {
                                MainPreference pref = (MainPreference) val;
                                try
                                {
                                    pref.Write(writer);
                                }
                                catch (Exception exception)
                                {
                                    // Adds the failing child's ToString to the message and keeps
                                    // the original exception as the inner exception.
                                    throw new Exception(string.Format("Ошибка при записи столбца в таблицу. Параметр {0}", pref), exception);
                                }
                            }
                        }
                    }

                    _val = stream.ToArray();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChildPreferencePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to a child's Value changes; other property names are ignored.
            switch (e.PropertyName)
            {
                    case "Value":
                    updateColumnValue();
                    OnPropertyChanged("Value");
                    break;

            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public MainPreferenceType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _type; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _type = value; }
        }

        public string Tip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Adds MeasuringEnds after a comma when it is not empty; for example, tip Speed
                // with "km/h" gives "Speed,km/h".
                return Type.Tip + (Type.MeasuringEnds.Length == 0 ? "" : "," + Type.MeasuringEnds + "");
            }
        }

        public byte Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Type.Id; }
        }

        public object Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _val; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Stores and announces the checked value before the children are updated.
                _val = ParameterType.CheckFormValue(Type, value, false);
                OnPropertyChanged("Value");

                // Tests the value as it was passed in. Children are read in the same row and
                // column order that updateColumnValue writes. Each child's Value setter notifies
                // this parent, which rebuilds _val from all children and raises Value again, so
                // after the loop _val matches the children.
                if (PreferenceTable != null && value is byte[])
                {
                    using (MemoryStream stream = new MemoryStream((byte[]) value))
                    {
                        using (BinaryReader reader = new BinaryReader(stream))
                        {
                            foreach (DataRow row in PreferenceTable.Rows)
                            {
                                foreach (object val in row.ItemArray)
                                {
                                    MainPreference pref = (MainPreference) val;
                                    pref.Read(reader);
                                }
                            }
                        }
                    }
                }
            }
        }

        public DataTable PreferenceTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _table; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _table = value;
                OnPropertyChanged("PreferenceTable");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged(string propertyName)
        {
            // Copies the delegate into a local first, so a handler removed between the null check
            // and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(BinaryWriter bw)
        {
            ParameterType.WriteValueToWriter(bw, Type, Value, null);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Read(BinaryReader br)
        {
            // Goes through the Value setter, so the value is checked, the notification is raised
            // and, for a table, the children are filled.
            Value = ParameterType.ReadValueFromReader(br, Type, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainPreference Clone()
        {
            // The new instance builds its own table with new children, and setting Value then
            // fills them from the copied bytes. Values that implement ICloneable, such as arrays,
            // are cloned, so the two instances share no buffer.
            MainPreference result = new MainPreference(Type);
            ICloneable cl = Value as ICloneable;
            result.Value = cl == null ? Value : cl.Clone();

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("Group={0}, Tip={1}, Id={2}", Type == null ? String.Empty : Type.Group.Tip, Tip, Id);
        }
    }

    /// <summary>
    /// Holds the name, tip and id of a parameter group; being a struct, it is copied on assignment.
    /// </summary>
    public struct MainPreferenceGroup
    {
        private string _name;
        private string _tip;
        private byte _id;

        public String Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _name = value; }
        }

        public string Tip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tip; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _tip = value; }
        }

        public Byte Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _id; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _id = value; }
        }
    }
}
