/*
 * Exposes the current device's settings, a list of service steps, reference information and PDF
 * report export to Lua scripts. Almost every getter builds NLua tables by calling Lua.NewTable
 * under a name and then fetching that table back with Lua.GetTable. Reusing a name replaces the
 * global with a fresh table, so tables already stored in a parent keep their contents. Scripts
 * first fill the step list with LuaSetServiceSteps, then update it with LuaSetServiceStepStatus
 * and read it back with LuaGetServiceSteps. Lock and unlock calls switch parts of the main window
 * on and off while a script runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;
using NLua;
using NLua.Exceptions;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Scout.Common;
using Scout.Common.Enums;
using Scout.Common.Libraries.Data;
using Scout.MT600.Common;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Formatting = Newtonsoft.Json.Formatting;
using LuaApp = NLua.Lua;
using Clipboard = System.Windows.Forms.Clipboard;
using Image = System.Drawing.Image;
using Color = System.Drawing.Color;
using Button = System.Windows.Controls.Button;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.Settings;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.View;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel;
using ScoutConfig.Common;
using ScoutConfig.ControlsExtensions;
using ScoutConfig.Main.StandManagerPanel.Models;
using ScoutConfig.Main.Windows;
using ScoutConfig.PetrolX;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.AppServer;
using ScoutConfig.Transport.Helpers;
using Application = System.Windows.Forms.Application;
using DialogResult = System.Windows.Forms.DialogResult;
using File = System.IO.File;
using MessageBox = System.Windows.Forms.MessageBox;
using ScoutConfig.Main;
using NotSupportedException = System.NotSupportedException;
using ScoutConfig.Main.Properties;
using wf = System.Windows.Forms;
using ScoutConfig.StandManagerPanel.ViewModels;

namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        private static readonly object SyncLuaAdapter = new object();
        private static int _defaultTaskTimeOut = 7000;


        /// <summary>
        /// The guid text must parse as a Guid, or an ArgumentException is thrown. The lookup itself
        /// uses the original string, so the key must match the exact text the caller passes. An
        /// unknown window gives Status "None", Button -1 and an empty Comment. The table name
        /// includes the guid, so each window gets its own global table.
        /// </summary>
        public LuaTable LuaGetServiceWindowState(string guid)
        {
            Guid result;
            if (!Guid.TryParse(guid, out result))
                throw new ArgumentException("Не валидный guid");

            LuaOnlineCheckMessageBoxViewModel model;
            _onlineCheckMessageBoxViewModels.TryGetValue(guid, out model);
            var tableName = $"windowstatus{guid}";

            Lua.NewTable(tableName);
            var table = Lua.GetTable(tableName);
            table["Status"] = model?.StatusDialogWindow.ToString() ?? StatusDialogWindow.None.ToString();
            table["Button"] = model?.KeyNumber ?? -1;
            table["Comment"] = model?.Comment ?? string.Empty;

            return table;
        }

        /// <summary>
        /// Returns an empty table when the current device is not a ScoutDevice. Otherwise it
        /// returns a flat table keyed "0", "1", and so on, as strings. Preferences are grouped by
        /// group name: groups appear in the order their first member occurs, and members keep their
        /// original order. Each entry holds GroupName, Name and Value, with Value converted to
        /// text.
        /// </summary>
        public LuaTable LuaGetCurrentDeviceMainPreferences()
        {
            const string tableName = "MainSettings";
            Lua.NewTable(tableName);
            var table = Lua.GetTable(tableName);
            var device = GetCurrentDevice() as ScoutDevice;
            if (device == null)
                return table;
            var mainPrefGroups = device.MainPreferences.GroupBy(m => m.Type.Group.Name);
            var count = 0;
            foreach (var groupItem in mainPrefGroups)
            {
                foreach (var mainPref in groupItem)
                {
                    Lua.NewTable(mainPref.Type.Name);
                    var itemTable = Lua.GetTable(mainPref.Type.Name);
                    itemTable["GroupName"] = groupItem.Key;
                    itemTable["Value"] = mainPref.Value.ToString();
                    itemTable["Name"] = mainPref.Type.Name;
                    table[count.ToString()] = itemTable;
                    count++;
                }
            }
            return table;
        }

        /// <summary>
        /// Returns an empty table when there is no ScoutDevice. Otherwise each wire is stored under
        /// an integer key starting at 0, unlike the string keys "0", "1" used in the nested tables.
        /// Each wire table holds PortNumber, Protocol, Name and three sub-tables: PortParameters,
        /// ProtocolParameters and Sensors.
        /// </summary>
        public LuaTable LuaGetCurrentDeviceWirePreferences()
        {
            const string tableName = "WireSettings";
            Lua.NewTable(tableName);
            var table = Lua.GetTable(tableName);

            var device = GetCurrentDevice() as ScoutDevice;
            if (device == null)
            {
                return table;
            }
            var wireNumber = 0;
            foreach (var wire in device.Wires)
            {
                const string tableOneWireName = "OneWireSettings";
                Lua.NewTable(tableOneWireName);
                var luaTableOneWire = Lua.GetTable(tableOneWireName);

                const string portTableName = "PortParameters";
                Lua.NewTable(portTableName);
                var luaPortTable = Lua.GetTable(portTableName);
                var paramNumber = 0;
                luaTableOneWire["PortNumber"] = wire.NetNumber;
                luaTableOneWire["Protocol"] = wire.Protocol.ToString();
                luaTableOneWire["Name"] = wire.Name;
                foreach (var parameter in wire.PortParameters)
                {
                    // NLua resolves dotted table names as paths into nested tables, so the dots
                    // are removed to keep this a single global name.
                    var parameterKey = parameter.ParameterName.Replace(".", "");
                    Lua.NewTable(parameterKey);
                    var paramTable = Lua.GetTable(parameterKey);
                    paramTable["Name"] = parameter.Type.Name;
                    // The port parameter's value is passed as the raw object. Protocol and sensor
                    // values are converted to text.
                    paramTable["Value"] = parameter.Value;

                    luaPortTable[paramNumber.ToString()] = paramTable;
                    paramNumber++;
                }
                luaTableOneWire["PortParameters"] = luaPortTable;

                const string protocolTableName = "ProtocolParameters";
                Lua.NewTable(protocolTableName);
                var luaProtocolTable = Lua.GetTable(protocolTableName);


                // The counter is reset so that each sub-table is numbered from "0".
                paramNumber = 0;
                foreach (var parameter in wire.ProtocolParameters)
                {
                    var parameterKey = parameter.ParameterName.Replace(".", "");
                    Lua.NewTable(parameterKey);
                    var parameterTable = Lua.GetTable(parameterKey);
                    parameterTable["DataType"] = parameter.Type.Name;
                    parameterTable["Name"] = parameter.Type.Caption;
                    parameterTable["Value"] = parameter.Value.ToString();

                    luaProtocolTable[paramNumber.ToString()] = parameterTable;
                    paramNumber++;
                }
                luaTableOneWire["ProtocolParameters"] = luaProtocolTable;

                const string sensorsTableName = "Sensors";
                Lua.NewTable(sensorsTableName);
                var luaSensorsTable = Lua.GetTable(sensorsTableName);

                paramNumber = 0;
                foreach (var sensor in wire.Sensors)
                {
                    // The temporary global name is taken from the sensor number. The sensor's
                    // position in the Sensors table still comes from paramNumber.
                    var parameterKey = string.Format("Sensor{0}", sensor.Number);
                    Lua.NewTable(parameterKey);
                    var sensortable = Lua.GetTable(parameterKey);
                    sensortable["DataType"] = sensor.DataType.ToString();
                    sensortable["Name"] = sensor.CurrentCapability.DataType.Caption;
                    sensortable["SensorNumber"] = sensor.Number;

                    const string sensorParameters = "Parameters";
                    Lua.NewTable(sensorParameters);
                    var luaSensorParameters = Lua.GetTable(sensorParameters);

                    var parameterNumber = 0;
                    foreach (var parameter in sensor.Parameters)
                    {
                        var nameKey = parameter.ParameterName.Replace(".", "");
                        Lua.NewTable(nameKey);
                        var parameterTable = Lua.GetTable(nameKey);
                        parameterTable["DataType"] = parameter.Type.Name;
                        parameterTable["Name"] = parameter.Type.Caption;
                        // A value that parses as an index into the allowable values (0 to count - 1) is
                        // shown as that allowable value's text. Anything else is passed on as
                        // text. Example: "1" with three allowable values gives AllowableValues[1];
                        // "7" stays "7".
                        int intValue;
                        if (int.TryParse(parameter.Value.ToString(), out intValue))
                        {
                            if (intValue >= 0 && intValue < parameter.Type.AllowableValues.Count)
                            {
                                parameterTable["Value"] = parameter.Type.AllowableValues[intValue].ToString();
                            }
                            else
                            {
                                parameterTable["Value"] = parameter.Value.ToString();
                            }
                        }
                        else
                        {
                            parameterTable["Value"] = parameter.Value.ToString();
                        }
                        luaSensorParameters[parameterNumber.ToString()] = parameterTable;
                        parameterNumber++;
                    }

                    sensortable["Parameters"] = luaSensorParameters;

                    luaSensorsTable[paramNumber.ToString()] = sensortable;
                    paramNumber++;
                }
                luaTableOneWire["Sensors"] = luaSensorsTable;

                // The integer key gives Lua scripts a numeric index, starting at 0, for each wire.
                table[wireNumber] = luaTableOneWire;
                wireNumber++;
            }
            return table;
        }
        /// <summary>
        /// Raised with the step view models after LuaSetServiceSteps has rebuilt them, so
        /// subscribers can show the new list.
        /// </summary>
        public event Action<IEnumerable<StepViewModel>> SetSteps; private void InvokeSetSteps(IEnumerable<StepViewModel> steps) { if (SetSteps != null) SetSteps(steps); } 


        /// <summary>
        /// Runs on the UI dispatcher because the step view models are handed to UI subscribers. The
        /// existing steps are cleared first, so each call replaces the whole list. Values that are
        /// not tables are skipped. Each step table must hold Id and Name: a missing entry or a
        /// non-numeric Id throws. If two steps share an Id, the first one is kept.
        /// </summary>
        public void LuaSetServiceSteps(LuaTable steps)
        {
            Dispatcher.Invoke((Action)delegate
            {
                _stepViewModels.Clear();
                foreach (var value in steps.Values)
                {
                    var table = value as LuaTable;
                    if (table != null)
                    {
                        var id = table["Id"].ToString();
                        var name = table["Name"].ToString();
                        _stepViewModels.GetOrAdd(int.Parse(id), new StepViewModel { Name = name, Id = int.Parse(id) });
                    }
                }
                InvokeSetSteps(_stepViewModels.Values);
            });

        }

        /// <summary>
        /// An unknown stepId is ignored without error. A known step given a number that is not a
        /// defined ExecutionStatus throws an ArgumentException. This call is not passed through the
        /// dispatcher, so the status is set on the calling thread.
        /// </summary>
        public void LuaSetServiceStepStatus(int stepId, int status)
        {
            StepViewModel model;
            if (_stepViewModels.TryGetValue(stepId, out model))
            {
                if (Enum.IsDefined(typeof(ExecutionStatus), status))
                {
                    model.Status = (ExecutionStatus) status;
                    return;
                }
                throw new ArgumentException("Неверное значение статуса");
            }
        }

        /// <summary>
        /// Builds a table keyed "0", "1", and so on, in the dictionary's enumeration order. Each
        /// entry holds Id, Name and the status as its enum name text.
        /// </summary>
        public LuaTable LuaGetServiceSteps()
        {
            const string tableName = "Steps";
            Lua.NewTable(tableName);
            var table = Lua.GetTable(tableName);
            var count = 0;
            foreach (var step in _stepViewModels)
            {
                const string tableOneStep = "Step";
                Lua.NewTable(tableOneStep);
                var oneStep = Lua.GetTable(tableOneStep);
                oneStep["Id"] = step.Value.Id;
                oneStep["Name"] = step.Value.Name;
                oneStep["Status"] = step.Value.Status.ToString();
                table[count.ToString()] = oneStep;
                count++;
            }
            return table;
        }

        /// <summary>
        /// Returns an array copy for C# callers, so changes to the list afterwards do not alter the
        /// result.
        /// </summary>
        public StepViewModel[] GetServiceSteps()
        {
            return _stepViewModels.Values.ToArray();
        }

        /// <summary>
        /// Collects the fields of the current device's "ReferenceInfo" preference group that are
        /// named below. Other preferences are ignored. When there is no ScoutDevice, the table is
        /// returned empty, without the online-check fields either.
        /// </summary>
        public LuaTable LuaGetServiceInfo()
        {
            const string infoTableName = "ReferenceInfo";
            Lua.NewTable(infoTableName);
            var infoTable = Lua.GetTable(infoTableName);

            const string vehicleTypesTableName = "VehicleTypes";
            Lua.NewTable(vehicleTypesTableName);
            var vehicleTypesTable = Lua.GetTable(vehicleTypesTableName);

            var device = GetCurrentDevice() as ScoutDevice;
            if (device == null)
            {
                return infoTable;
            }
            foreach (var mainPreference in device.MainPreferences)
            {
                if (mainPreference.Type.Group.Name == "ReferenceInfo")
                {
                    if (mainPreference.Type.Name == "InstallerName")
                    {
                        infoTable["InstallerName"] = mainPreference.Value.ToString();
                    }
                    else if (mainPreference.Type.Name == "InstallerPhone")
                    {
                        infoTable["InstallerPhone"] = mainPreference.Value.ToString();
                    }
                    else if (mainPreference.Type.Name == "Vin")
                    {
                        infoTable["Vin"] = mainPreference.Value.ToString();
                    }
                    else if (mainPreference.Type.Name == "RegistrationNumber")
                    {
                        infoTable["RegistrationNumber"] = mainPreference.Value.ToString();
                    }
                    else if (mainPreference.Type.Name == "VehicleBrand")
                    {
                        infoTable["VehicleBrand"] = mainPreference.Value.ToString();
                    }
                    else if (mainPreference.Type.Name == "VehicleModel")
                    {
                        infoTable["VehicleModel"] = mainPreference.Value.ToString();
                    }
                    else if (mainPreference.Type.Name == "ReleaseYear")
                    {
                        infoTable["ReleaseYear"] = mainPreference.Value.ToString();
                    }
                    else if (mainPreference.Type.Name == "VehicleType")
                    {
                        int currentVehicleTypeValue;
                        if (int.TryParse(mainPreference.Value.ToString(), out currentVehicleTypeValue))
                        {
                            // The stored number is an index into the allowable values: with three
                            // values, "2" gives the third value's text. A number at or above the
                            // count leaves VehicleType unset.
                            if (currentVehicleTypeValue < mainPreference.Type.AllowableValues.Count)
                                infoTable["VehicleType"] =
                                    mainPreference.Type.AllowableValues[currentVehicleTypeValue].ToString();
                        }

                        // The full list of allowable vehicle types is exported as well, keyed "0",
                        // "1", and so on, each entry with Value and Caption, so a script can offer
                        // the choices.
                        var count = 0;
                        foreach (var vehicleType in mainPreference.Type.AllowableValues)
                        {
                            const string vehicleType1 = "VehicleType";
                            Lua.NewTable(vehicleType1);
                            var vehTable = Lua.GetTable(vehicleType1);
                            vehTable["Value"] = vehicleType.Value;
                            vehTable["Caption"] = vehicleType.Caption;
                            vehicleTypesTable[count.ToString()] = vehTable;
                            count++;
                        }
                        infoTable["AllowableVehicleTypes"] = vehicleTypesTable;
                    }
                    else if (mainPreference.Type.Name == "CompanyName")
                    {
                        infoTable["CompanyName"] = mainPreference.Value.ToString();
                    }
                    else if (mainPreference.Type.Name == "Comment")
                    {
                        infoTable["Comment"] = mainPreference.Value.ToString();
                    }
                }
            }

            // The online-check fields are added only if the settings could be read. If Read
            // returns null, the table holds only the device preferences.
            var onlineCheckSettings = OnlineCheckSettingsSerializer.Read();
            var now = DateTime.Now;
            var timeToGmt = TimeZone.CurrentTimeZone.GetUtcOffset(now);

            if (onlineCheckSettings != null)
            {
                infoTable["FullName"] = onlineCheckSettings.FullName;
                infoTable["PhoneNumber"] = onlineCheckSettings.PhoneNumber;
                infoTable["PerformingСompany"] = onlineCheckSettings.PerformingСompany;
                infoTable["SimNumber"] = onlineCheckSettings.SimNumber;
                infoTable["WorkNumber"] = onlineCheckSettings.WorkNumber;
                infoTable["TerminalId"] = onlineCheckSettings.TerminalId;
                // WorkTime is the local date as dd.MM.yyyy, then the short time in the current
                // culture, then the UTC offset as two-digit hours and minutes. For example, an
                // offset of 3 hours 30 minutes gives "+ 03:30".
                infoTable["WorkTime"] =
                    $"{now.ToString("dd.MM.yyyy")} {now.ToShortTimeString()} + {timeToGmt.Hours.ToString("00")}:{timeToGmt.Minutes.ToString("00")}";
                infoTable["OnlineFormComment"] = onlineCheckSettings.Comment;
            }
            return infoTable;
        }

        public delegate void PrintLogDelegate(Color color, string text);

        public delegate void PrintProcentStateDelegate(double state);

        protected delegate void LuaCprintfDelegate(Color color, string message);

        public delegate void ClearDelegate();

        public delegate void LuaSaveReportAsDelegate(string fileName);

        public delegate void SetDeviceDelegate(UniqueTerminalId terminalId);

        /// <summary>
        /// Goes through the dispatcher because the controls it touches belong to the UI thread.
        /// </summary>
        public void LuaSetConfiguratorLock()
        {
            Dispatcher.Invoke((Action)delegate
            {
                SetBlockingConfigurator(true);
            });
        }
        
        /// <summary>
        /// The unlock step is also dispatched to the UI thread and reverses the same set of
        /// controls that locking disables.
        /// </summary>
        public void LuaSetConfiguratorUnLock()
        {
            Dispatcher.Invoke((Action)delegate
            {
                SetBlockingConfigurator(false);
            });
        }

        /// <summary>
        /// Searches the visual tree under the main window's border for panes and buttons. Every
        /// pane except OnlineCheckTab and StandManagerViewTab is switched. Inside OnlineCheckTab,
        /// only the contact information panel is switched. Buttons are switched except
        /// BtnOnlineCheck, buttons whose parent is not a FrameworkElement, and buttons placed
        /// directly in tlbDataLog. The logout button is always switched. Unlocking enables all of
        /// these regardless of their earlier state.
        /// </summary>
        private void SetBlockingConfigurator(bool isBlocking)
        {
            var visialRoot = MainWindow.Instance.BorderAll.Child;
            var radPanes = visialRoot.ChildrenOfType<RadPane>();
            var buttons = visialRoot.ChildrenOfType<Button>();

            foreach (var item in radPanes)
            {
                if (item.Name == "OnlineCheckTab")
                {
                    var onlineCheckView = item.Content as OnlineCheckView;
                    if (onlineCheckView != null)
                    {
                        onlineCheckView.contactInformationPanel.IsEnabled = !isBlocking;
                    }
                }
                if (item.Name != "OnlineCheckTab" && item.Name != "StandManagerViewTab")
                {
                    item.IsEnabled = !isBlocking;
                }
            }

            foreach (var item in buttons)
            {
                if (item.Name == "BtnOnlineCheck")
                {
                    continue;
                }
                var parent = item.Parent as FrameworkElement;
                if (parent == null || parent.Name == "tlbDataLog")
                {
                        continue;
                }
                    item.IsEnabled = !isBlocking;
            }
            MainWindow.Instance.BtnLogOut.IsEnabled = !isBlocking;
        }

        /// <summary>
        /// The whole export runs on the UI dispatcher, because it may show a save dialog.
        /// </summary>
        public void LuaCreateServiceReport(string fileName, LuaTable table, bool openAfterSave)
        {
            Dispatcher.Invoke((Action)delegate
            {
                var reportData = TestReportDataBuilder.Build(table);
                // With no file name given, a default name is built from the report's general
                // information. For example, company "C" and terminal ID "42" give "C_42". Only a
                // terminal ID gives "42", and only a company gives "C_". The user then confirms or
                // changes the name in the dialog.
                if (string.IsNullOrEmpty(fileName))
                {
                    if (reportData != null && reportData.GeneralInformation != null)
                    {
                        var companyName = reportData.GeneralInformation.Infos.Where(f => f.Name == "Компания-исполнитель работ").FirstOrDefault();
                        var terminalId = reportData.GeneralInformation.Infos.Where(f => f.Name == "ID терминала").FirstOrDefault();

                        if (companyName != null)
                        {
                            fileName = $"{companyName.Value}_";

                        }
                        if (terminalId != null)
                        {
                            fileName += $"{terminalId.Value}";
                        }
                    }

                    var dialog = new wf.SaveFileDialog
                    {
                        FileName = fileName,
                        Filter = "Pdf files(*.pdf)|*.pdf|All files(*.*)|*.*"
                    };
                    // Cancelling the dialog ends the export before anything is rendered or
                    // written.
                    if (dialog.ShowDialog() == DialogResult.Cancel)
                        return;                    
                    fileName = dialog.FileName;
                }    
                 {
                     var report = new StiReport();
                    report.Load(ScoutConfig.Main.Properties.Resources.OnlineCheckReportTemplate);
                    // Registered after the template is loaded, which would reset it.
                    report.RegData("ReportData", reportData);

                    var pdfSettings = new StiPdfExportSettings();
                    // Image resolution for the PDF export is set to 300.
                    pdfSettings.ImageResolution = 300;

                    // The report is rendered before export so that ExportDocument has pages to
                    // write.
                    report.Render();
                    
                    using (var stream = new MemoryStream())
                    {
                        report.ExportDocument(StiExportFormat.Pdf, stream, pdfSettings);

                        var bytes = stream.ToArray();

                        // File.Create overwrites any existing file at this path.
                        using (var fileStream = File.Create(fileName))
                        {
                            fileStream.Write(bytes, 0, bytes.Length);
                            fileStream.Flush();
                            fileStream.Close();
                        }
                    }

                    // The report data is stored as UTF-8 JSON under the custom "/cust" key of the
                    // PDF. This needs the PDF to be written to disk first, because PdfReader opens
                    // it from the file path before saving it again.
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(reportData);

                    var encodedJson = System.Text.Encoding.UTF8.GetBytes(json);
                    var pdf = PdfReader.Open(fileName);
                    var customJson = new PdfCustomValue(encodedJson);
                    pdf.CustomValues["/cust"] = customJson;
                    pdf.Save(fileName);

                    if (openAfterSave)
                    {
                        // The saved PDF is opened through the system's default handler for the
                        // file.
                        Process.Start(fileName);
                    }
                }
            });
            
           
        }

        /// <summary>
        /// A device counts as the current terminal when its network number matches the NetNumber of
        /// TerminalId.
        /// </summary>
        private bool IsCurrentTerminal(ScoutDevice x)
        {
            return x.NetNumber == TerminalId.NetNumber;
        }

        /// <summary>
        /// Checks the top-level devices and their direct child nodes, one level deep, and returns
        /// true at the first tachograph found.
        /// </summary>
        public bool LuaIsTachograph()
        {
            foreach (var parentDevice in MainWindow.Instance.ViewModel.DevicesInformation)
            {
                if (parentDevice.DeviceType == (int)DevicesTypes.Tachograph)
                    return true;
                foreach (var childDevice in parentDevice.Nodes)
                {
                    if (childDevice.DeviceType == (int)DevicesTypes.Tachograph)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pairs a success flag with the bytes of a file.
        /// </summary>
        class GetFileResponse
        {
            public bool IsOk { get; set; }
            public byte[] FileData { get; set; }
        }

        /// <summary>
        /// Stored as a byte, with values 0 to 2.
        /// </summary>
        private enum CheckParameterStatusType : byte
        {
            Default = 0,
            MinValue = 1,
            MaxValue = 2
        }
    }

    /// <summary>
    /// Carries no message or inner exception. Only its type tells what happened.
    /// </summary>
    public class AbortException : Exception
    {
        public AbortException()
        {
        }
    }
}
