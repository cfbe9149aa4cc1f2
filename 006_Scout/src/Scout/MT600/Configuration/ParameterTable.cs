using System;
using System.Data;

namespace Scout.MT600.Configuration
{
    /// <summary>
    /// Класс, хранящий информацию для создания диалогового окошка для параметра устройства,
    /// основанного на таблице.
    /// </summary>
    public class ParameterTable
    {
        #region Свойства

        /// <summary>
        /// Title of the button that opens the table dialog.
        /// </summary>
        public String ButtonTittle { get; set; }
        public String TableTittle { get; set; }
        /// <summary>
        /// Rows shown and edited in the parameter dialog.
        /// </summary>
        public DataTable DataTable { get; set; }

        #endregion
    }
}
