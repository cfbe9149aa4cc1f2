// A stand-in for the configuration server: the application server's IDeviceConfiguratorService,
// answered from the stand-in's memory.
using System;
using System.Collections.Generic;
using System.Linq;
using ScoutConfig.Transport.AppServer;
using ScoutConfig.Transport.ConfigurationService;

namespace ScoutConfig.AppServerStandIn
{
    /// <summary>
    /// Every "changed after" query returns what changed strictly after the date given; a null id
    /// list means all of the user's terminals (or tasks). A wrong password gives an empty token.
    /// </summary>
    public sealed class DeviceConfiguratorStandIn : IDeviceConfiguratorService
    {
        private readonly AppServerStandIn server;
        private readonly Dictionary<string, List<DeviceDataNotifikation>> notifications = new Dictionary<string, List<DeviceDataNotifikation>>();
        private readonly Dictionary<string, string> subscriptions = new Dictionary<string, string>();

        internal DeviceConfiguratorStandIn(AppServerStandIn server)
        {
            this.server = server;
        }

        /// <summary>Queues a data pack of a terminal for every session subscribed to it.</summary>
        public void AddNotification(string serialId, byte[] data)
        {
            lock (notifications)
                foreach (var subscription in subscriptions.Where(s => s.Value == serialId))
                    notifications[subscription.Key].Add(new DeviceDataNotifikation { DeviceId = new DeviceId { SerialId = serialId, Protocol = ObsoleteDeviceProtocolCode.ScoutMT600 }, Notifikation = data });
        }

        public string Login(string login1, string password) => server.Login(login1, password);

        public void Logout(string sessionId)
        {
            RemoveDeviceDataNotifikation(sessionId);
            server.Logout(sessionId);
        }

        public DeviceInfo[] GetUserDevices(string sessionId) =>
            Terminals(null, sessionId).Select(t => new DeviceInfo
            {
                SerialId = t.SerialId, ProtocolCode = (int)t.Protocol, GosNumber = t.GosNumber, SimNumber = t.SimNumber,
                Firm = t.Firm, LastConnectDateTime = t.LastConnectDateTime,
            }).ToArray();

        public DeviceInfoV2[] GetUserDevicesV2(string sessionId) =>
            Terminals(null, sessionId).Select(t => new DeviceInfoV2
            {
                SerialId = t.SerialId, ProtocolCode = (int)t.Protocol, GosNumber = t.GosNumber, SimNumber = t.SimNumber,
                Firm = t.Firm, LastConnectDateTime = t.LastConnectDateTime, IsConfigurable = true,
            }).ToArray();

        public DeviceConfiguration[] GetDevicesConfigurations(DeviceId[] deviceIds, DateTime changeDate, string sessionId) =>
            Terminals(deviceIds, sessionId).Where(t => t.ConfigurationChangeDate > changeDate).Select(t => new DeviceConfiguration
            {
                DeviceId = t.Id, Configuration = t.Configuration.ToByteArray(), ChangeDate = t.ConfigurationChangeDate,
            }).ToArray();

        public DeviceState[] GetDevicesStates(DeviceId[] deviceIds, DateTime changeDate, string sessionId) =>
            Terminals(deviceIds, sessionId).Where(t => t.StateChangeDate > changeDate).Select(t => new DeviceState
            {
                DeviceId = t.Id, IsConnected = t.IsConnected, WorkMode = t.WorkMode, ChangeDate = t.StateChangeDate,
            }).ToArray();

        public bool CreateDeviceDataNotifikation(DeviceId deviceIds, string sessionId)
        {
            if (!Terminals(new[] { deviceIds }, sessionId).Any())
                return false;
            lock (notifications)
            {
                subscriptions[sessionId] = deviceIds.SerialId;
                if (!notifications.ContainsKey(sessionId))
                    notifications[sessionId] = new List<DeviceDataNotifikation>();
            }
            return true;
        }

        public DeviceDataNotifikation[] GetDeviceNotifikations(DeviceId deviceIds, string sessionId)
        {
            server.UserOf(sessionId);
            lock (notifications)
            {
                if (!notifications.TryGetValue(sessionId, out var list))
                    return new DeviceDataNotifikation[0];
                var found = list.Where(n => n.DeviceId.SerialId == deviceIds.SerialId).ToArray();
                list.RemoveAll(found.Contains);
                return found;
            }
        }

        public bool RemoveDeviceDataNotifikation(string sessionId)
        {
            lock (notifications)
                return subscriptions.Remove(sessionId ?? "") | notifications.Remove(sessionId ?? "");
        }

        public Guid CreateDeviceConfigurationTask(DeviceId deviceId, byte[] signatureData, byte[] taskData, string sessionId) =>
            CreateDeviceConfigurationTaskV2(deviceId, signatureData, taskData, (Mt600ConfigurationTasksType)signatureData[0], sessionId);

        public Guid CreateDeviceConfigurationTaskV2(DeviceId deviceId, byte[] signatureData, byte[] taskData, Mt600ConfigurationTasksType taskType, string sessionId)
        {
            var terminal = Terminals(new[] { deviceId }, sessionId).FirstOrDefault() ?? throw new ArgumentException("Unknown terminal " + deviceId.SerialId);
            return server.CreateTask(server.UserOf(sessionId), terminal, signatureData, taskData, (ConfigurationTasksType)taskType).Id;
        }

        public DeviceConfigurationTask[] GetDeviceConfigurationTasks(DeviceId[] deviceIds, DateTime changeDate, string sessionId)
        {
            var terminals = Terminals(deviceIds, sessionId).ToList();
            return server.TasksOf(server.UserOf(sessionId)).Where(t => terminals.Contains(t.Terminal) && t.ChangeDate > changeDate).Select(t => new DeviceConfigurationTask
            {
                TaskId = t.Id, DeviceId = t.Terminal.Id, TaskSignature = t.Signature, TaskData = t.Data, ChangeDate = t.ChangeDate,
            }).ToArray();
        }

        public DeviceConfigurationTaskState[] GetConfigurationTaskStates(Guid[] taskIds, DateTime changeDate, string sessionId) =>
            GetConfigurationTaskStatesV2(taskIds, changeDate, sessionId).Select(s => new DeviceConfigurationTaskState
            {
                TaskId = s.TaskId, State = s.State, Comment = s.Comment, ChangeDate = s.ChangeDate,
            }).ToArray();

        public DeviceConfigurationTaskStateV2[] GetConfigurationTaskStatesV2(Guid[] taskIds, DateTime changeDate, string sessionId) =>
            server.TasksOf(server.UserOf(sessionId)).Where(t => (taskIds == null || taskIds.Contains(t.Id)) && t.StateChangeDate > changeDate)
                .Select(t => new DeviceConfigurationTaskStateV2
                {
                    TaskId = t.Id, State = t.StateBytes, Comment = t.Comment, CreatorLogin = t.CreatorLogin, ChangeDate = t.StateChangeDate,
                }).ToArray();

        public bool AbortDeviceConfigurationTask(Guid taskId, string sessionId) =>
            server.Abort(server.TasksOf(server.UserOf(sessionId)).FirstOrDefault(t => t.Id == taskId));

        public GetTerminalMilageResponse GetTerminalMilage(DeviceId deviceId, DateTime startTime, DateTime endTime, string sessionId)
        {
            var terminal = Terminals(new[] { deviceId }, sessionId).FirstOrDefault() ?? throw new ArgumentException("Unknown terminal " + deviceId.SerialId);
            return new GetTerminalMilageResponse { OlapMilage = terminal.Milage, SensorMilage = terminal.Milage };
        }

        private IEnumerable<StandInTerminal> Terminals(DeviceId[] deviceIds, string sessionId) =>
            server.TerminalsOf(server.UserOf(sessionId), deviceIds?.Select(d => d.SerialId));
    }
}
