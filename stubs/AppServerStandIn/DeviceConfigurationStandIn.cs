// A stand-in for the configuration server: the terminal configuration service's
// IDeviceConfigurationService, answered from the stand-in's memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Common.Libraries.Data;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;

namespace ScoutConfig.AppServerStandIn
{
    /// <summary>
    /// A session that has called CreateServiceClientWorker gets its user's task events through
    /// GetDeviceEventInfoQueue (created: the signature; state changed: the state, then the
    /// signature); one that has not gets a lone NeedSubscribe event. A wrong password gives an
    /// empty key.
    /// </summary>
    public sealed class DeviceConfigurationStandIn : IDeviceConfigurationService
    {
        private readonly AppServerStandIn server;
        private readonly Dictionary<string, Queue<DeviceEventInfo>> workers = new Dictionary<string, Queue<DeviceEventInfo>>();

        /// <summary>Most terminals one GetTerminalList call returns.</summary>
        public int TerminalListPage { get; set; } = 100;

        internal DeviceConfigurationStandIn(AppServerStandIn server)
        {
            this.server = server;
            server.TaskChanged += OnTaskChanged;
        }

        public string Login(string userName, string password) => server.Login(userName, password);

        public bool Logout(string identity)
        {
            lock (workers)
                workers.Remove(identity ?? "");
            return server.Logout(identity);
        }

        public bool CheckUserIsValid(string identity) => server.FindSession(identity) != null;

        public bool CreateConfigurationTask(ConfigurationTasksSignature taskSignature, byte[] data, string identity)
        {
            var user = server.UserOf(identity);
            var terminal = server.TerminalsOf(user, new[] { taskSignature.UniqueID.SerialId }).FirstOrDefault();
            if (terminal == null)
                return false;
            server.CreateTask(user, terminal, taskSignature.ToByteArray(), data, taskSignature.ConfigurationTasksType);
            return true;
        }

        public bool AbortTask(ConfigurationTasksSignature configurationTask, string identity)
        {
            var signature = configurationTask.ToByteArray();
            return server.Abort(server.TasksOf(server.UserOf(identity)).FirstOrDefault(t => t.Signature.SequenceEqual(signature)));
        }

        public ConfigurationTerminalInfo[] GetValidTerminals(string identity) =>
            server.TerminalsOf(server.UserOf(identity), null).Select(ToInfo).ToArray();

        public bool CreateServiceClientWorker(string identity)
        {
            server.UserOf(identity);
            lock (workers)
                if (!workers.ContainsKey(identity))
                    workers[identity] = new Queue<DeviceEventInfo>();
            return true;
        }

        public void SubscribeToTerminalDataEvents(UniqueTerminalId terminalId, string identity) => server.UserOf(identity);

        public void UnsubscribeToTerminalDataEvents(UniqueTerminalId terminalId, string identity) => server.UserOf(identity);

        public Queue<DeviceEventInfo> GetDeviceEventInfoQueue(string identity)
        {
            server.UserOf(identity);
            lock (workers)
            {
                if (!workers.TryGetValue(identity, out var queue))
                    return new Queue<DeviceEventInfo>(new[] { new DeviceEventInfo { Type = DeviceEventInfoType.NeedSubscribe } });
                var events = new Queue<DeviceEventInfo>(queue);
                queue.Clear();
                return events;
            }
        }

        /// <summary>Terminals with a numeric serial id above lastSerialId, in order, one page at a time.</summary>
        public ConfigurationTerminalInfo[] GetTerminalList(string identity, int lastSerialId) =>
            server.TerminalsOf(server.UserOf(identity), null)
                .Where(t => int.TryParse(t.SerialId, out var id) && id > lastSerialId)
                .OrderBy(t => int.Parse(t.SerialId)).Take(TerminalListPage).Select(ToInfo).ToArray();

        private static ConfigurationTerminalInfo ToInfo(StandInTerminal t) => new ConfigurationTerminalInfo
        {
            SerialId = t.SerialId, ProtocolCode = (int)t.Protocol, ProtocolName = t.Protocol.ToString(), GosNumber = t.GosNumber,
            SimNumber = t.SimNumber, Firm = t.Firm, TerminalGroup = "", IsConnected = t.IsConnected, WorkMode = t.WorkMode,
            LastDateTime = t.LastConnectDateTime, Configuration = t.Configuration.ToByteArray(), CanChangeMainPreferences = true,
            TerminalConfigurationRequests = new Dictionary<ConfigurationTasksSignature, ConfigurationTask>(),
        };

        private void OnTaskChanged(StandInTask task, bool created)
        {
            var data = created ? task.Signature : task.StateBytes.Concat(task.Signature).ToArray();
            var type = created ? DeviceEventInfoType.ConfigurationTaskCreated : DeviceEventInfoType.ConfigurationTaskStateChanged;
            lock (workers)
                foreach (var worker in workers)
                    if (server.FindSession(worker.Key)?.Terminals.Contains(task.Terminal) == true)
                        worker.Value.Enqueue(new DeviceEventInfo { Type = type, Data = data });
        }
    }
}
