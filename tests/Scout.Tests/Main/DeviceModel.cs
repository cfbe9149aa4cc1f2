/*
 * Builds a device list and per-terminal event tables from an ITransportInformator's events. Every
 * handler runs through Locked, which holds Lock and stores any exception in Errors instead of
 * throwing it back to the event's thread. A terminal list makes DeviceInformation rows, and a node
 * config attaches a ScoutDevice to the row with its serial id. Data packs are sorted by type: an
 * event log defines the event kinds for a terminal and later debug data fills them, so a
 * terminal's log must arrive before its data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600.Configuration;
using Scout.MT600.EventLog;
using Scout.MT600.EventLog.DebugData;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.ServerAdditionals;
using ScoutConfig.ConnectClasses;
using ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Informator;

namespace Scout.Tests.Main
{
    /// <summary>
    /// The device model filled from the transport's events as ConfigurationClientService fills it
    /// for a local port (009 ConnectClasses/ConfigurationClientService.cs). Its methods reach
    /// MainWindow, a WPF window, and cannot run here, so these make the calls it makes into the
    /// program's classes: FillTerminalList, FillNode (a ScoutDevice per node, through the
    /// capabilities database), WorkModeChanged and AddedDataPacks with the methods it dispatches
    /// to. GetAnswerPack touches no window and is the program's own. Events come on the
    /// informator's thread; read the model under Lock.
    /// </summary>
    public sealed class DeviceModel
    {
        /// <summary>
        /// Guards every field below; Read and all event handlers take it.
        /// </summary>
        public readonly object Lock = new object();
        public readonly DeviceInformationList Devices = new DeviceInformationList();
        public readonly ObservableDictionary<UniqueTerminalId, ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>> TerminalEvents =
            new ObservableDictionary<UniqueTerminalId, ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>>();
        public readonly List<Exception> Errors = new List<Exception>();

        /// <summary>
        /// DebugDataViewModel.DebugMessages, where the program adds them, is an
        /// ObservableCollectionEx: its change notice looks for a WPF dispatcher and cannot run here.
        /// </summary>
        public readonly List<DebugMessage> DebugMessages = new List<DebugMessage>();
        /// <summary>
        /// Holds the last list as received; each list event replaces it whole.
        /// </summary>
        public ConfigurationTerminalInfo[] TerminalsWeGetLastTime;

        public DeviceModel(ITransportInformator informator)
        {
            // As the main window's constructor makes it, before any event comes.
            DebugDataViewModel.Instance = new DebugDataViewModel();
            informator.OnGetTerminalList += (sender, e) => Locked(() => FillTerminalList(e.Terminals));
            // The parent row is found by serial id. Until the terminal list has brought that row,
            // it is null and FillNode drops the node.
            informator.OnGetNodeConfig += (id, node) => Locked(() => FillNode(node, Devices.FindBySerialId(id.SerialId)));
            informator.OnWorkModeChanged += (id, mode) => Locked(() =>
            {
                if (Devices.FindById(id) is ScoutDevice device)
                {
                    // Mode 0 becomes WaitingConnection; any other number is cast as it is.
                    device.WorkMode = mode == 0 ? VirtualWorkMode.WaitingConnection : (VirtualWorkMode)mode;
                }
            });
            // The whole batch runs under one lock, and an exception in one pack stops the packs
            // after it in that batch.
            informator.OnAddedDataPacks += (id, packs) => Locked(() => packs.ForEach(pack => Added(id, pack)));
        }

        private void Locked(Action action)
        {
            lock (Lock)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Errors.Add(ex);
                }
            }
        }

        public T Read<T>(Func<T> read)
        {
            lock (Lock)
            {
                return read();
            }
        }

        private void FillTerminalList(ConfigurationTerminalInfo[] terminals)
        {
            TerminalsWeGetLastTime = terminals;
            foreach (var terminal in terminals)
            {
                var row = Devices.FindBySerialId(terminal.SerialId);
                // A new row takes work mode 0 when its terminal is disconnected. An existing row
                // only has its protocol code updated, and only to a known code.
                if (row == null)
                {
                    Devices.Add(new DeviceInformation
                    {
                        NetNumber = 8, SerialId = terminal.SerialId, Type = terminal.ProtocolName, Version = "",
                        ProtocolCode = (ProtocolCode)terminal.ProtocolCode, CanChangeMainPreferences = terminal.CanChangeMainPreferences,
                        WorkMode = (VirtualWorkMode)(terminal.IsConnected ? terminal.WorkMode : 0)
                    });
                }
                else if (terminal.ProtocolCode != (sbyte)ProtocolCode.Unknown)
                {
                    row.ProtocolCode = (ProtocolCode)terminal.ProtocolCode;
                }
            }
        }

        private void FillNode(Node node, DeviceInformation parent)
        {
            // Hardware version 0 is looked up as 1; the signature and Version string below keep
            // the 0.
            var capability = CapabilityDevicesList.Instance.GetDevice(node.DeviceType, node.FirmwareVersion, node.HardwareVersion == 0 ? (byte)1 : node.HardwareVersion);
            if (capability == null || parent == null)
            {
                return;
            }
            // An existing node with the same net number is reused and updated. A new one takes the
            // node's serial id, or the parent's when that is empty, and the parent's work mode.
            var device = parent.Nodes.FirstOrDefault(d => d.NetNumber == node.NetNumber)
                         ?? new ScoutDevice(capability, string.IsNullOrEmpty(node.SerialId) ? parent.SerialId : node.SerialId, node.NetNumber) { WorkMode = parent.WorkMode };
            device.Parent = parent;
            if (device.NetNumber == 8 && parent.ProtocolCode != ProtocolCode.Unknown)
            {
                device.ProtocolCode = parent.ProtocolCode;
            }
            if (!string.IsNullOrEmpty(node.SerialId))
            {
                device.SerialId = node.SerialId;
            }
            device.SignatureSettings = new SignatureSection
            {
                BootloaderVersion = node.BootloaderVersion, BuildNum = node.BuildNumber, DeviceType = node.DeviceType,
                FirmwareVersion = node.FirmwareVersion, HardwareVersion = node.HardwareVersion
            };
            device.DeviceType = node.DeviceType;
            Exception error;
            if (node.Settings != null && node.Settings.Length > 0)
            {
                // A parse error goes to Errors, yet CanConfig is still set.
                device.MainPreferences = DeviceSettings.ReadMainPreferences(node.Settings, device.Capability, out error);
                Report(error);
                device.CanConfig = true;
            }
            if (node.WireSettings != null && node.WireSettings.Length > 0)
            {
                // Old sensor readings are cleared before the new wire parameters are filled.
                device.Wires.ForEach(wire => wire.SensorValues.Clear());
                device.FillWiresValues(DeviceSettings.ReadDeviceWireParameters(node.WireSettings, device.Capability, out error));
                Report(error);
                device.CanConfig = true;
            }
            if (!parent.Nodes.Exists(d => d.NetNumber == device.NetNumber))
            {
                parent.Nodes.Add(device);
            }
            device.Type = device.Tip;
            // For example, hardware 2, bootloader 1, firmware 5 and build 30 give 2.1.5.30.
            device.Version = string.Format("{0}.{1}.{2}.{3}", node.HardwareVersion, node.BootloaderVersion, node.FirmwareVersion, node.BuildNumber);
        }

        private void Report(Exception error)
        {
            if (error != null)
            {
                Errors.Add(error);
            }
        }

        /// <summary>
        /// AddedDataPacks: by pack type, as its chain of type tests takes them.
        /// </summary>
        private void Added(UniqueTerminalId id, BasePack pack)
        {
            // Cases are tried top to bottom. A pack whose when clause fails falls through to later
            // cases and is ignored if none matches.
            switch (pack)
            {
                case EventsLog1Pack log when log.Dump != null && log.Dump.Length > 0:
                    if (!TerminalEvents.ContainsKey(id))
                    {
                        TerminalEvents.Add(id, new ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>());
                    }
                    // Kinds already in the terminal's table are skipped, so a repeated log adds
                    // only new ones.
                    foreach (var info in EventInfo.ReadEvents(log.Dump).Select(e => new EventInfoEx(e)).Where(e => !TerminalEvents[id].ContainsKey(e)))
                    {
                        TerminalEvents[id].Add(info, new ObservableCollection<EventData>());
                    }
                    break;
                // Only stored data is taken, and only after a log has made this terminal's table.
                case DebugDataPack data when data.Dump != null && data.DumpSize != 0 && !data.IsOnlineData && TerminalEvents.ContainsKey(id):
                    // GetEventDataPack: an event goes to the kind whose range holds its address.
                    foreach (var eventData in EventData.EventDataFromDump(data.Dump, data.Address) ?? new List<EventData>())
                    {
                        // The range is half-open: with start 0x100 and end 0x200, address 0x1FF
                        // matches and 0x200 does not. The first matching kind wins, and with no
                        // match the event is kept in no table.
                        var kind = TerminalEvents[id].FirstOrDefault(k => k.Key.StartAddress <= eventData.LogAddress && k.Key.EndAddress > eventData.LogAddress).Key;
                        eventData.ParentTerminalEvent = kind;
                        if (kind != null)
                        {
                            kind.IsHaveData = true;
                            TerminalEvents[id][kind].Add(eventData);
                        }
                    }
                    break;
                case DebugData1Pack messages when !messages.IsOnline:
                    // An empty reply from any local sender other than 9 sets the shared view
                    // model's MainInfo text.
                    if (messages.DebugMessages.Count == 0 && messages.LocalSender != 9)
                    {
                        DebugDataViewModel.Instance.MainInfo = "Запрос данных завершен";
                    }
                    DebugMessages.AddRange(messages.DebugMessages);
                    break;
                case DebugInfoPack info when !info.IsOnline:
                    DebugMessages.AddRange(info.DebugMessages);
                    break;
                case AnswerPack answer:
                    // Answers go to the ConfigurationClientService singleton unchanged.
                    ConfigurationClientService.Instance.GetAnswerPack(id, answer);
                    break;
                // Nothing happens when the terminal's device is missing or is not a ScoutDevice.
                case CalibrationTablePack table:
                    (Devices.FindById(id) as ScoutDevice)?.ReadCalibrationTable(table.Dump);
                    break;
                case MultiPack multiPack:
                    // Inner packs with net number 9 are dropped; the rest go to the wires one by
                    // one.
                    multiPack.Where(p => p.NetNumber != 9).ToList().ForEach(p => AddDataPackToWire(id, p));
                    break;
                case DataPack dataPack when dataPack.LocalSender != 9:
                    AddDataPackToWire(id, dataPack);
                    break;
            }
        }

        /// <summary>
        /// AddDataPacksToWire outside the server form: the device is found by the terminal id.
        /// </summary>
        private void AddDataPackToWire(UniqueTerminalId id, DataPack pack)
        {
            var device = Devices.FindById(id) as ScoutDevice;
            // A pack is dropped unless the device exists, its net number matches the pack's and
            // the pack's port indexes an existing wire.
            if (device == null || device.NetNumber != pack.NetNumber || pack.NetPort >= device.Wires.Count)
            {
                return;
            }
            var values = device.Wires[pack.NetPort].SensorValues;
            if (!values.ContainsKey(pack.SensorNumber))
            {
                // The first pack for a sensor number makes its entry.
                values.Add(pack.SensorNumber, new SensorValues());
            }
            values[pack.SensorNumber].AddDataPack(pack);
        }
    }
}
