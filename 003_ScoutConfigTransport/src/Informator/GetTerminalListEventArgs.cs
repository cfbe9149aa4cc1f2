using System;
using System.Runtime.CompilerServices;
using ScoutConfig.Transport.ConfigurationService;

namespace ScoutConfig.Transport.Informator
{
    /// <summary>
    /// Класс предоставляет данные для события о приеме или об ошибке приема
    /// списка доступных оконечных устройств
    /// </summary>
    public class GetTerminalListEventArgs : EventArgs
    {
        /// <summary>
        /// массив с описанием(только на чтение) 
        /// обнаруженных оконечными устройствами устройств
        /// </summary>
        public ConfigurationTerminalInfo[] Terminals;

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public GetTerminalListEventArgs()
        {
        }
    }
}
