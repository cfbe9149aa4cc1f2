using System;
using System.Data;

namespace Scout.MT600.Configuration
{
    /// <summary>
    /// Класс, хранящий информацию для создания диалогового окошка для протокольного параметра.
    /// Аналогична ParameterTable, но хранит еще 2-ю таблицу.
    /// </summary>
    public class ProtocolParameterButton
    {
        #region Свойства

        public String ButtonTittle { get; set; }
        public String TableTittle { get; set; }
        public DataTable DataTable { get; set; }
        public DataTable DataTable2 { get; set; }

        #endregion

        #region Общедоступные методы

        /// <summary>
        /// Both tables are deep-copied so edits to the clone do not affect the original; a null
        /// DataTable or DataTable2 throws here.
        /// </summary>
        public ProtocolParameterButton Clone()
        {
            return new ProtocolParameterButton()
            {
                ButtonTittle = ButtonTittle,
                TableTittle = TableTittle,
                DataTable = DataTable.Copy(),
                DataTable2 = DataTable2.Copy()
            };
        }

        #endregion
    }
}
