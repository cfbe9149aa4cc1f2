// A stand-in for the configuration server: users, sessions, terminals and configuration tasks kept
// in memory, served over SOAP 1.1/HTTP on 127.0.0.1 as IDeviceConfiguratorService (path "/", what
// ScoutAppServerConnect calls) and IDeviceConfigurationService (path "/TerminalConfigurationService",
// what ServerConnect calls when its proxy setting is on).
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Scout.MT600.ServerAdditionals;
using ScoutConfig.Transport.AppServer;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;

namespace ScoutConfig.AppServerStandIn
{
    public sealed class StandInUser
    {
        public string Name { get; set; }
        public string Password { get; set; }
        public List<StandInTerminal> Terminals { get; } = new List<StandInTerminal>();
    }

    public sealed class StandInTerminal
    {
        public string SerialId { get; set; }
        public ObsoleteDeviceProtocolCode Protocol { get; set; } = ObsoleteDeviceProtocolCode.ScoutMT600;
        public string GosNumber { get; set; } = "";
        public string SimNumber { get; set; } = "";
        public string Firm { get; set; } = "";
        public bool IsConnected { get; set; } = true;
        public byte WorkMode { get; set; }
        public double Milage { get; set; }
        public DateTime LastConnectDateTime { get; set; } = DateTime.UtcNow;
        public TerminalServerConfiguration Configuration { get; set; } = new TerminalServerConfiguration();
        public DateTime ConfigurationChangeDate { get; set; }
        public DateTime StateChangeDate { get; set; }
        public DeviceId Id => new DeviceId { SerialId = SerialId, Protocol = Protocol };

        /// <summary>The main unit's node (net number 8), made on first use.</summary>
        public Node MainNode
        {
            get
            {
                var node = Configuration.GetNode(8);
                if (node == null)
                    Configuration.Nodes.Add(node = new Node { SerialId = SerialId, NetNumber = 8, DeviceType = 1 });
                return node;
            }
        }
    }

    public sealed class StandInTask
    {
        public Guid Id { get; set; }
        public StandInTerminal Terminal { get; set; }
        public string CreatorLogin { get; set; }
        public ConfigurationTasksType Type { get; set; }
        public byte[] Signature { get; set; }
        public byte[] Data { get; set; }
        public DateTime ChangeDate { get; set; }
        public ConfigurationState State { get; set; }
        public double Progress { get; set; }
        public string Comment { get; set; } = "";
        public DateTime StateChangeDate { get; set; }

        /// <summary>The state as the clients read it: ConfigurationTaskState's 14 bytes.</summary>
        public byte[] StateBytes => new ConfigurationTaskState { TryCount = 1, ProcessState = Progress, ConfigurationState = State }.ToByteArray();
    }

    /// <summary>
    /// The stand-in server. A task waits while its terminal is offline, then goes Flashing and,
    /// TaskStepTime later, Finished; a finished settings task (main, wire) is stored into the
    /// terminal's main node, a work-mode task into its state. Aborting stops a task that has not
    /// finished.
    /// </summary>
    public sealed class AppServerStandIn : IDisposable
    {
        private readonly object sync = new object();
        private readonly Dictionary<string, StandInUser> users = new Dictionary<string, StandInUser>();
        private readonly Dictionary<string, StandInUser> sessions = new Dictionary<string, StandInUser>();
        private readonly List<StandInTask> tasks = new List<StandInTask>();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private readonly StandInHttpServer http;
        private DateTime lastChange = DateTime.UtcNow;

        /// <param name="port">Port on 127.0.0.1; 0 picks a free one (see Port).</param>
        public AppServerStandIn(int port)
        {
            AppServer = new DeviceConfiguratorStandIn(this);
            ConfigurationServer = new DeviceConfigurationStandIn(this);
            http = new StandInHttpServer(port, new Dictionary<string, SoapDispatcher>
            {
                [""] = new SoapDispatcher(typeof(IDeviceConfiguratorService), AppServer),
                ["/TerminalConfigurationService"] = new SoapDispatcher(typeof(IDeviceConfigurationService), ConfigurationServer),
            });
        }

        public DeviceConfiguratorStandIn AppServer { get; }
        public DeviceConfigurationStandIn ConfigurationServer { get; }
        public int Port => http.Port;

        /// <summary>Requests that reached the stand-in as an HTTP proxy (absolute request URI).</summary>
        public int ProxyFormRequests => http.ProxyFormRequests;

        /// <summary>Time a task spends in each of its steps.</summary>
        public TimeSpan TaskStepTime { get; set; } = TimeSpan.FromMilliseconds(200);

        /// <summary>Raised after a task is created (true) or its state changes (false).</summary>
        public event Action<StandInTask, bool> TaskChanged;

        public StandInUser AddUser(string name, string password)
        {
            lock (sync)
                return users[name] = new StandInUser { Name = name, Password = password };
        }

        public StandInTerminal AddTerminal(StandInUser user, string serialId)
        {
            var terminal = new StandInTerminal { SerialId = serialId };
            lock (sync)
            {
                terminal.MainNode.FirmwareVersion = 1;
                terminal.ConfigurationChangeDate = terminal.StateChangeDate = NextChangeDate();
                user.Terminals.Add(terminal);
            }
            return terminal;
        }

        public int SessionCount
        {
            get { lock (sync) return sessions.Count; }
        }

        public StandInTask[] Tasks
        {
            get { lock (sync) return tasks.ToArray(); }
        }

        public void Dispose()
        {
            stop.Cancel();
            http.Dispose();
        }

        internal string Login(string name, string password)
        {
            lock (sync)
            {
                if (name == null || !users.TryGetValue(name, out var user) || user.Password != password)
                    return "";
                var token = Guid.NewGuid().ToString("N");
                sessions[token] = user;
                return token;
            }
        }

        internal bool Logout(string token)
        {
            lock (sync)
                return token != null && sessions.Remove(token);
        }

        internal StandInUser FindSession(string token)
        {
            lock (sync)
                return token != null && sessions.TryGetValue(token, out var user) ? user : null;
        }

        internal StandInUser UserOf(string token)
        {
            return FindSession(token) ?? throw new FaultException("Session not found");
        }

        internal IEnumerable<StandInTerminal> TerminalsOf(StandInUser user, IEnumerable<string> serialIds)
        {
            lock (sync)
                return user.Terminals.Where(t => serialIds == null || serialIds.Contains(t.SerialId)).ToArray();
        }

        internal StandInTask[] TasksOf(StandInUser user)
        {
            lock (sync)
                return tasks.Where(t => user.Terminals.Contains(t.Terminal)).ToArray();
        }

        /// <summary>A change date later than every one given before, so "changed after" filters see each change.</summary>
        internal DateTime NextChangeDate()
        {
            lock (sync)
            {
                var now = DateTime.UtcNow;
                return lastChange = now > lastChange ? now : lastChange.AddTicks(1);
            }
        }

        internal StandInTask CreateTask(StandInUser user, StandInTerminal terminal, byte[] signature, byte[] data, ConfigurationTasksType type)
        {
            var task = new StandInTask
            {
                Id = Guid.NewGuid(), Terminal = terminal, CreatorLogin = user.Name, Type = type,
                Signature = signature, Data = data ?? new byte[0], State = ConfigurationState.Waiting,
            };
            lock (sync)
            {
                task.ChangeDate = task.StateChangeDate = NextChangeDate();
                tasks.Add(task);
            }
            TaskChanged?.Invoke(task, true);
            Task.Run(() => Run(task));
            return task;
        }

        internal bool Abort(StandInTask task)
        {
            return task != null && Step(task, ConfigurationState.Aborted, task.Progress);
        }

        private async Task Run(StandInTask task)
        {
            try
            {
                do
                    await Task.Delay(TaskStepTime, stop.Token);
                while (!task.Terminal.IsConnected && task.State == ConfigurationState.Waiting);
                if (Step(task, ConfigurationState.Flashing, 0.5))
                {
                    await Task.Delay(TaskStepTime, stop.Token);
                    Step(task, ConfigurationState.Finished, 1);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>Moves a task that has not ended to a new state; false if it had ended.</summary>
        private bool Step(StandInTask task, ConfigurationState state, double progress)
        {
            lock (sync)
            {
                if (task.State == ConfigurationState.Finished || task.State == ConfigurationState.Aborted)
                    return false;
                task.State = state;
                task.Progress = progress;
                task.StateChangeDate = NextChangeDate();
                if (state == ConfigurationState.Finished)
                    Apply(task);
            }
            TaskChanged?.Invoke(task, false);
            return true;
        }

        private void Apply(StandInTask task)
        {
            var terminal = task.Terminal;
            switch (task.Type)
            {
                case ConfigurationTasksType.UpdateMainConfig:
                    terminal.MainNode.Settings = task.Data;
                    terminal.ConfigurationChangeDate = NextChangeDate();
                    break;
                case ConfigurationTasksType.UpdateWireConfig:
                    terminal.MainNode.WireSettings = task.Data;
                    terminal.ConfigurationChangeDate = NextChangeDate();
                    break;
                case ConfigurationTasksType.SetWorkMode when task.Data.Length > 0:
                    terminal.WorkMode = task.Data[0];
                    terminal.StateChangeDate = NextChangeDate();
                    break;
            }
        }
    }
}
