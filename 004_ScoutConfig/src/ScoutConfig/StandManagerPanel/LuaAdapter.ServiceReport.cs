/*
 * Exposes to Lua scripts a set of configurator operations: locking and unlocking the main window's
 * panes and buttons, building, saving and showing a service report from a Lua table, checking
 * connected devices for a tachograph, and generating every port-preference configuration of the
 * current device into Lua globals. Script-called UI operations are marshalled onto the UI thread
 * with Dispatcher.Invoke and return only once that work is done. The port-preference generator
 * rewrites the current device's wires pass by pass. It records a text description and a serialized
 * profile for each configuration it reaches, and it leaves the device in the last one generated.
 * The remaining members are small predicates and helpers over packs, protocols, sensors and
 * devices, plus a private data holder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

using NLua;

using Scout.Common.Enums;
using Scout.MT600.Configuration;
using Scout.MT600.Configuration.Preferences;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;

using ScoutConfig.ControlsExtensions;
using ScoutConfig.ControlsExtensions.Views.Identity;
using ScoutConfig.SharedClasses;
using ScoutConfig.StandManagerPanel.Views;
using ScoutConfig.StandManagerPanel.Windows;
using ScoutConfig.Terminal;
using ScoutConfig.Windows;

using Telerik.Windows.Controls;

namespace ScoutConfig.StandManagerPanel
{
    /// <summary>
    /// Адаптер для вызова функций из LUA - скриптов.
    /// </summary>
    public partial class LuaAdapter
    {
        /// <summary>
        /// Заблокировать конфигуратор.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaSetConfiguratorLock()
        {
            // Dispatcher.Invoke is synchronous, so the script call returns only after the UI
            // thread has disabled the controls.
            this.Dispatcher.Invoke((Action)(() => this.SetConfiguratorLock(true)));
        }

        /// <summary>
        /// Разблокировать конфигуратор.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaSetConfiguratorUnLock()
        {
            // Same path as the lock call, with the flag false, so the same set of panes and
            // buttons is re-enabled.
            this.Dispatcher.Invoke((Action)(() => this.SetConfiguratorLock(false)));
        }

        /// <summary>
        /// Установить блокировку конфигуратора.
        /// </summary>
        /// <param name="lockFlag">Флаг установки/снятия блокировки.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetConfiguratorLock(bool lockFlag)
        {
            // The search covers the descendants of the content inside BorderAll, so controls
            // outside that border are never touched.
            var mainWindowBorder = MainWindow.Instance.BorderAll.Child;

            foreach (var element in mainWindowBorder.ChildrenOfType<RadPane>())
            {
                // The panes named "tpgeneral" and "tpTestSets" keep their current enabled state
                // whether the lock is set or cleared. Every other pane follows the negated flag.
                if (element.Name != "tpgeneral" && element.Name != "tpTestSets")
                    element.IsEnabled = !lockFlag;
            }

            foreach (var element in mainWindowBorder.ChildrenOfType<Button>())
            {
                // The button named "btnToDeviceType" is skipped, so it stays usable while the
                // configurator is locked.
                if (element.Name == "btnToDeviceType")
                    continue;

                var parentContainer = element.Parent as FrameworkElement;

                // A button is skipped if its Parent is not a FrameworkElement, or if that parent
                // is named "ToggleButtonStatus". Buttons inside that status container keep their
                // state.
                if (parentContainer == null || parentContainer.Name == "ToggleButtonStatus")
                    continue;

                element.IsEnabled = !lockFlag;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaCreateServiceReport(string fileName, LuaTable table, bool openAfterSave)
        {
            // All report work, including window creation, runs synchronously on the UI thread. The
            // Lua caller waits until any dialog shown here has been closed.
            this.Dispatcher.Invoke((Action)(() =>
            {
                var testResultView = new TestResultView();
                // The Lua table must be assigned before BuildReport is called. The window's Title
                // and TableSource are read from the view model only after the report has been
                // built.
                testResultView.ViewModel.Table = table;
                testResultView.ViewModel.BuildReport();

                var window = new TestResultWindow
                {
                    Content = testResultView,
                    Title = testResultView.ViewModel.Title,
                    TableSource = testResultView.ViewModel.TableSource
                };

                // A null or empty fileName skips saving entirely. The window can then still be
                // shown if openAfterSave is true.
                if (!string.IsNullOrEmpty(fileName))
                {
                    window.ReportFileName = fileName;
                    window.SaveReport();
                }

                // The method returns without showing anything only when the window is not visible
                // and openAfterSave is false. For example, a call with a file name and
                // openAfterSave false saves the report silently.
                if (!window.IsVisible && !openAfterSave)
                    return;

                window.ShowDialog();
            }));
        }

        /// <summary>
        /// Есть ли среди подключённых устройств тахограф?
        /// </summary>
        /// <returns>Истина, если это так.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaIsTachograph()
        {
            // Both top-level entries and their child Nodes are checked. The first device type
            // equal to 30 at either level returns true, and an empty device list returns false.
            foreach (var deviceInformation in MainWindow.Instance.ViewModel.DevicesInformation)
            {
                if (deviceInformation.DeviceType == 30)
                    return true;

                foreach (var scoutDevice in deviceInformation.Nodes)
                {
                    if (scoutDevice.DeviceType == 30)
                        return true;
                }
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetConnectDeviceInformationLeftColumn()
        {
            // A null collection is left as it is. Otherwise the collection is only emptied and
            // nothing is added back.
            if (this.DevicesInformation == null)
                return;
            
            this.DevicesInformation.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseLuaDialog()
        {
            // The Closing handler is removed before Close is called, so OnLuaDialogClosing does
            // not run for this close. The field is then cleared so the closed window is not
            // reused.
            this.EEuenJpGib.Closing -= new CancelEventHandler(this.OnLuaDialogClosing);
            this.EEuenJpGib.Close();
            this.EEuenJpGib = (LuaStateWindowView)null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsEcalNavLongProtocol(ProtocolCapabilities b)
        {
            return b.ProtocolType == Protocols.EcalNavLong;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsEcalRestoreCryptoProtocol(ProtocolCapabilities b)
        {
            return b.ProtocolType == Protocols.EcalRestoreCrypto;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string AppendStatusType(string s, StateFlagsPack.StatusType type)
        {
            // Appends one "S<number>;" token built from the status type's byte value. For example,
            // "S1;" plus a type whose value is 4 gives "S1;S4;".
            return s + string.Format("S{0};", (object)(byte)type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetPackLength(BasePack b)
        {
            // The length is measured by serializing the whole pack to a new byte array on every
            // call.
            return b.ToByteArray().Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateDataInLuaStates()
        {
            // All result globals are reset first, so a script sees false, 0 and null rather than
            // stale values from an earlier call. GetPortPreferencesResult is created empty and is
            // not filled here.
            this.Lua.NewTable("GetPortPreferencesResult");
            this.Lua["IsValidGetPortPreferencesResult"] = (object)false;
            this.Lua["NumberOfPortPreferencesResults"] = (object)0;
            this.Lua["SeedSetOfPortPreferences"] = (object)null;
            this.Lua["SetPortPreferencesResults"] = (object)null;
            this.Lua["NumberOfSetPortPreferencesResults"] = (object)0;
            ScoutDevice currentDevice = this.GetCurrentDevice() as ScoutDevice;
            if (currentDevice != null)
            {
                // Groups every combination of supported protocol and supported sensor by wire
                // NetNumber. Wires that share a NetNumber add to the same list. num1 ends as the
                // length of the longest list, which is the number of passes below.
                Dictionary<byte, List<PortPreferenceItem>> dictionary = new Dictionary<byte, List<PortPreferenceItem>>();
                int num1 = 0;
                foreach (WireValues wire in currentDevice.Wires)
                {
                    foreach (ProtocolCapabilities supportedProtocol in wire.SupportedProtocols)
                    {
                        foreach (SensorCapability supportedSensor in supportedProtocol.SupportedSensors)
                        {
                            if (!dictionary.ContainsKey(wire.NetNumber))
                                dictionary.Add(wire.NetNumber, new List<PortPreferenceItem>()
                {
                  new PortPreferenceItem(supportedProtocol, supportedSensor)
                });
                            else
                                dictionary[wire.NetNumber].Add(new PortPreferenceItem(supportedProtocol, supportedSensor));
                            if (num1 < dictionary[wire.NetNumber].Count)
                                num1 = dictionary[wire.NetNumber].Count;
                        }
                    }
                }
                List<byte[]> first = new List<byte[]>();
                List<string[]> second = new List<string[]>();
                // Pass index1 gives each wire its index1-th protocol/sensor item. A wire with
                // fewer items is skipped and keeps the configuration from its last pass. If num1
                // is 0, no pass runs and no configuration is recorded.
                for (int index1 = 0; index1 < num1; ++index1)
                {
                    foreach (WireValues wire in currentDevice.Wires)
                    {
                        if (dictionary.ContainsKey(wire.NetNumber) && dictionary[wire.NetNumber].Count > index1)
                        {
                            PortPreferenceItem portPreferenceItem = dictionary[wire.NetNumber][index1];
                            // The protocol is assigned before the loop bound is read.
                            // MaxSensorCount is taken from the wire's ProtocolCapability after
                            // that assignment.
                            wire.Protocol = portPreferenceItem.Protocol.ProtocolType;
                            wire.Sensors.Clear();
                            for (int index2 = 0; index2 < wire.ProtocolCapability.MaxSensorCount; ++index2)
                            {
                                List<SensorCapability> supportedSensors = portPreferenceItem.Protocol.SupportedSensors;
                                // If the protocol has a fixed sensor capability, slot 0 gets only
                                // that capability. Each later slot gets every capability whose
                                // data type differs from the fixed one, and its initial data type
                                // is the first such type.
                                SensorCapability sensorCapability = supportedSensors.FirstOrDefault<SensorCapability>((Func<SensorCapability, bool>)(a => a.IsFixed));
                                if (sensorCapability != null)
                                {
                                    if (index2 == 0)
                                    {
                                        Sensor sensor = new Sensor(new List<SensorCapability>() { sensorCapability }, (DataType)sensorCapability.DataType);
                                        wire.Sensors.Add(sensor);
                                    }
                                    else
                                    {
                                        List<SensorCapability> sensorCapabilityList = new List<SensorCapability>();
                                        DataType? nullable = new DataType?();
                                        foreach (SensorCapability sensorCapability1 in supportedSensors)
                                        {
                                            if (sensorCapability1.DataType != (DataType)sensorCapability.DataType)
                                            {
                                                if (!nullable.HasValue)
                                                    nullable = new DataType?((DataType)sensorCapability1.DataType);
                                                sensorCapabilityList.Add(sensorCapability1);
                                            }
                                        }
                                        // If every capability shares the fixed sensor's data type,
                                        // the list stays empty. The slot then falls back to the
                                        // data type of the item's own sensor capability.
                                        Sensor sensor = new Sensor(sensorCapabilityList, nullable ?? (DataType)portPreferenceItem.SensorCap.DataType);
                                        wire.Sensors.Add(sensor);
                                    }
                                }
                                else
                                {
                                    // Without a fixed capability, every slot gets all of the
                                    // protocol's supported sensors, with the item's sensor data
                                    // type.
                                    Sensor sensor = new Sensor(dictionary[wire.NetNumber][index1].Protocol.SupportedSensors, (DataType)portPreferenceItem.SensorCap.DataType);
                                    wire.Sensors.Add(sensor);
                                }
                            }
                        }
                    }
                    // Before enumeration starts, each parameter on the reconfigured wires is set
                    // to its first allowable value, or to its default value when it has none.
                    foreach (WireValues wire in currentDevice.Wires)
                    {
                        if (dictionary.ContainsKey(wire.NetNumber) && dictionary[wire.NetNumber].Count > index1)
                        {
                            foreach (Sensor sensor in wire.Sensors)
                            {
                                foreach (Parameter parameter in sensor.Parameters)
                                {
                                    if (parameter.Type.AllowableValues.Count != 0)
                                        parameter.Value = parameter.Type.AllowableValues[0].Value;
                                    else
                                        parameter.Value = parameter.Type.DefaultValue;
                                }
                            }
                        }
                    }
                    // num2 is reset for each pass, so the minimum and maximum steps happen once
                    // per pass.
                    int num2 = 0;
                    bool flag;
                    // Each iteration records the current state and then advances parameters.
                    // Because this is a do-while loop, every pass records at least one
                    // configuration.
                    do
                    {
                        flag = false;
                        // The description and the profile bytes are taken from the same device
                        // state. Entry i of the text list and entry i of the byte list therefore
                        // describe the same configuration.
                        second.Add(this.GetDescriptionPortWiresPrefence(currentDevice));
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            using (BinaryWriter binaryWriter = new BinaryWriter((Stream)memoryStream))
                            {
                                SharedStaticClass.WriteProfile(binaryWriter, currentDevice);
                                binaryWriter.Close();
                            }
                            first.Add(memoryStream.ToArray());
                            memoryStream.Close();
                        }
                        foreach (WireValues wire in currentDevice.Wires)
                        {
                            if (dictionary.ContainsKey(wire.NetNumber) && dictionary[wire.NetNumber].Count > index1)
                            {
                                foreach (Sensor sensor in wire.Sensors)
                                {
                                    foreach (Parameter parameter in sensor.Parameters)
                                    {
                                        if (parameter.Type.AllowableValues.Count != 0)
                                        {
                                            // Every parameter with allowable values moves one step
                                            // at the same time, not odometer-style. With values
                                            // [a,b,c] and no other parameters, the recorded states
                                            // are a, b and c, and then no further change is
                                            // possible, so the pass ends.
                                            if (parameter.Type.AllowableValues.Exists((Predicate<ParameterValueAndCode>)(p => object.Equals(p.Value, parameter.Value))))
                                            {
                                                ParameterValueAndCode pair = parameter.Type.AllowableValues.First<ParameterValueAndCode>((Func<ParameterValueAndCode, bool>)(p => object.Equals(p.Value, parameter.Value)));
                                                int index2 = parameter.Type.AllowableValues.IndexOf(pair);
                                                // A parameter already on its last allowable value,
                                                // or holding a value that is not in the list, is
                                                // left unchanged and does not extend the loop.
                                                if (index2 < parameter.Type.AllowableValues.Count - 1)
                                                {
                                                    parameter.Value = parameter.Type.AllowableValues[index2 + 1].Value;
                                                    flag = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A parameter without allowable values goes to its
                                            // minimum value and then to its maximum. num2 is
                                            // declared once per pass, outside the per-wire and
                                            // per-parameter loops, so these two steps are counted
                                            // for the whole pass, not for each parameter.
                                            switch (num2)
                                            {
                                                case 0:
                                                    parameter.Value = parameter.Type.MinValue;
                                                    flag = true;
                                                    num2 = 1;
                                                    continue;
                                                case 1:
                                                    parameter.Value = parameter.Type.MaxValue;
                                                    flag = true;
                                                    num2 = 2;
                                                    continue;
                                                default:
                                                    continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    while (flag);
                }
                // The byte profiles and the text descriptions are published as two arrays with the
                // same order and length.
                this.Lua["SeedSetOfPortPreferences"] = (object)first.ToArray();
                this.Lua["SetPortPreferencesResults"] = (object)second.ToArray();
                // The length of SetPortPreferencesResults.
                this.Lua["NumberOfSetPortPreferencesResults"] = (object)second.Count;
                // The validity flag and NumberOfPortPreferencesResults are set only when at least
                // one configuration was recorded. Otherwise they keep the false and 0 written at
                // the start, while both arrays are empty.
                if (second.Count > 0)
                {
                    this.Lua["IsValidGetPortPreferencesResult"] = (object)true;
                    this.Lua["NumberOfPortPreferencesResults"] = (object)second.Count;
                }
            }
            else
                this.AssertFailed("Нет подключенного устройства");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsFixedSensor(SensorCapability b)
        {
            return b.IsFixed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsNotNetNumberEight(ScoutDevice b)
        {
            // Returns true for every device whose NetNumber is anything other than 8.
            return b.NetNumber != (byte)8;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsNetNumberEight(ScoutDevice b)
        {
            return b.NetNumber == (byte)8;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LuaProcessIdentityFile()
        {
            // The view model receives this adapter. The view is hosted in a plain Window titled
            // from the view model, and ShowDialog blocks until that window is closed.
            IdentityFileViewModel viewModel = new IdentityFileViewModel(this);
            IdentityFileView content = new IdentityFileView()
            {
                ViewModel = viewModel
            };
            new Window()
            {
                Content = content,
                Title = viewModel.Title
            }.ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetPreferenceGroupName(MainPreference b)
        {
            // Reads the name through the preference's type and group, so the preference, its Type
            // and its Group must all be non-null.
            return b.Type.Group.Name;
        }

        /// <summary>
        /// Pairs a success flag with a byte array payload. Both members are plain stored values
        /// with no validation.
        /// </summary>
        private class UpdateDevices
        {
            private bool _isOk;
            private byte[] _data;

            public bool IsOk
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return _isOk; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { _isOk = value; }
            }

            public byte[] Data
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return this._data; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { this._data = value; }
            }
        }
    }
}
