using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using NLua;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Configuration;
using ScoutConfig.Common;
using ScoutConfig.StandManagerPanel;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using Scout.Tests.Transport;
using Xunit;

namespace Scout.Tests.StandManager
{
    /// <summary>
    /// The stand manager's adapter on the serial terminal stand-in, joined as the main window joins
    /// it: the transport, the task list fed from the transport's task events (what
    /// ConfigurationClientService does on the UI thread) and the device list with the main unit
    /// read from its node (FillNode). LuaAdapter's constructor takes MainWindow.Instance (WPF), so
    /// the adapter is made without running it and gets the fields that constructor sets.
    /// </summary>
    public sealed class StandFixture : IDisposable
    {
        public readonly SerialTerminalFixture Serial = new SerialTerminalFixture();
        public readonly LuaAdapter Adapter = NewAdapter();
        public readonly List<string> Log = new List<string>();
        public readonly ObservableCollection<TaskInformation> Tasks = new ObservableCollection<TaskInformation>();
        public readonly DeviceCapability Capability = CapabilityDevicesList.Instance.GetDevice(1, 1, 1);
        public readonly ScoutDevice Device;

        public StandFixture()
        {
            var informator = Serial.Connect.TransportInformatorObj;
            informator.OnConfigurationTaskCreated += signature =>
            {
                lock (Tasks)
                {
                    Tasks.Add(new TaskInformation(signature, new ConfigurationTask
                    {
                        State = new ConfigurationTaskState { ConfigurationState = ConfigurationState.Waiting }
                    }));
                }
            };
            informator.OnTaskStateChanged += (state, signature) =>
            {
                lock (Tasks)
                {
                    var task = Tasks.FirstOrDefault(t => t.TaskSignature.Equal(signature));
                    if (task != null)
                    {
                        task.Task.State.ConfigurationState = state.ConfigurationState;
                        task.Task.State.ProcessState = state.ProcessState;
                    }
                }
            };
            Adapter.OnPrintLog += (color, text) => SerialTerminalFixture.Add(Log, text);
            Adapter.TerminalTasks = Tasks;
            Adapter.ConfigTransport = Serial.Connect;

            var terminal = new DeviceInformation { NetNumber = 8, SerialId = SerialTerminalFixture.FirstId.ToString(), ProtocolCode = ProtocolCode.Privador };
            Device = new ScoutDevice(Capability, terminal.SerialId, 8) { Parent = terminal, ProtocolCode = terminal.ProtocolCode };
            terminal.Nodes.Add(Device);
            Adapter.DevicesInformation = new DeviceInformationList { terminal };

            // The main window joins the stand manager before it reads the terminal list; the
            // adapter takes the terminal's serial id from that read.
            Serial.Connect.GetValidTerminals();
            if (!SerialTerminalTests.Wait(() => Adapter.TerminalId.SerialId == terminal.SerialId, 30))
            {
                Dispose();
                Assert.Fail("the adapter did not take the terminal's serial id");
            }
        }

        /// <summary>
        /// What LuaAdapter's constructor sets, less the main window and the Dispatcher.
        /// </summary>
        private static LuaAdapter NewAdapter()
        {
            var adapter = (LuaAdapter)RuntimeHelpers.GetUninitializedObject(typeof(LuaAdapter));
            // The queues, lists and dictionaries; a field of a WPF type cannot even be looked at.
            foreach (var field in typeof(LuaAdapter).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                try
                {
                    if (field.FieldType.IsGenericType && field.FieldType.Namespace.StartsWith("System.Collections"))
                    {
                        field.SetValue(adapter, Activator.CreateInstance(field.FieldType));
                    }
                }
                catch (System.IO.FileNotFoundException)
                {
                }
            }
            var lua = new Lua();
            lua.State.Encoding = System.Text.Encoding.UTF8;
            lua.NewTable("device");
            Set(adapter, "Lua", lua);
            Set(adapter, "_factory", PacksFactory.Instance);
            Set(adapter, "_pauseEvent", new ManualResetEvent(true));
            Set(adapter, "_state", AdapterState.Stopped);
            Set(adapter, "_isLogOutput", true);
            Set(adapter, "_netNumber", (byte)8);
            Set(adapter, "_serialId", "");
            Set(adapter, "_onlineModeTimeout", TimeSpan.FromMinutes(5));
            Set(adapter, "_terminalId", new UniqueTerminalId(ProtocolCode.Privador, 8, ""));
            adapter.LuaIsAvalible = true;
            return adapter;
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// The adapter's state machine; Stopped once a script has ended.
        /// </summary>
        public AdapterState State
        {
            get { return Get<AdapterState>(Adapter, "_state"); }
        }

        public List<string> LogCopy()
        {
            return Serial.Copy(Log);
        }

        /// <summary>
        /// Starts the script and waits until it has run (a run that ends at once still prints).
        /// </summary>
        public void Run(string text, int seconds)
        {
            var printed = LogCopy().Count;
            Adapter.ScriptText = text;
            Adapter.Start();
            SerialTerminalTests.Until(() => State == AdapterState.Running || LogCopy().Count > printed, 5);
            SerialTerminalTests.Until(() => State == AdapterState.Stopped, seconds);
        }

        public void Dispose()
        {
            Serial.Dispose();
        }
    }

    [CollectionDefinition("Stand")]
    public class StandCollection : ICollectionFixture<StandFixture>
    {
    }
}
