using System.Collections.Generic;
using System.ServiceModel;
using Scout.Common.Libraries.Data;
using Scout.MT600.Packs;

namespace ScoutConfig.ConnectClasses {
    /// <summary>
    /// Interface that represents services that will be available for connected clients.
    /// </summary>
    [ServiceContract]
    public interface IConfigurationClientService {
        /// <summary>
        /// Notifies client that status of configuration task is changed.
        /// </summary>
        /// <param name="state">New configuration task state</param>
        /// <param name="configurationTaskSignature">Configuration task signature</param>
        [OperationContract]
        void TaskStateChanged
                (ScoutConfig.Transport.ConfigurationService.ConfigurationTaskState state,
                ScoutConfig.Transport.ConfigurationService.ConfigurationTasksSignature configurationTaskSignature);
        /// <summary>
        /// Notifies client that configuration task was created.
        /// </summary>
        /// <param name="configurationTaskSignature">Configuration task signature</param>
        [OperationContract]
        void ConfigurationTaskCreated
                (ScoutConfig.Transport.ConfigurationService.ConfigurationTasksSignature configurationTaskSignature);
        /// <summary>
        /// Notifies client that configuration task was removed.
        /// </summary>
        /// <param name="configurationTaskSignature">Configuration task signature</param>
        [OperationContract]
        void ConfigurationTaskRemoved
            (ScoutConfig.Transport.ConfigurationService.ConfigurationTasksSignature configurationTaskSignature);
        /// <summary>
        /// Notifies the client that the terminal with this id has connected. Other notifications
        /// for the same id can follow, so the client tracks the terminal by this value.
        /// </summary>
        [OperationContract]
        void DeviceConnected(UniqueTerminalId terminalId);
        /// <summary>
        /// Notifies the client that the terminal with this id has disconnected.
        /// </summary>
        [OperationContract]
        void DeviceDisconnected(UniqueTerminalId terminalId);
        /// <summary>
        /// Passes the client a node configuration for the given terminal.
        /// </summary>
        [OperationContract]
        void GetNodeConfig(UniqueTerminalId terminalId, Scout.MT600.ServerAdditionals.Node node);
        /// <summary>
        /// Passes the client the data packs that were added for the given terminal, as a list.
        /// </summary>
        [OperationContract]
        void AddedDataPacks(UniqueTerminalId terminalId, List<BasePack> dataPacks);
        /// <summary>
        /// Notifies the client that the terminal's work mode changed; the mode travels as a single
        /// raw byte.
        /// </summary>
        [OperationContract]
        void WorkModeChanged(UniqueTerminalId terminalId, byte workMode);
    }
}
