/*
 * Helpers for the Lua adapter's script commands: they show a progress window and non-modal button
 * prompts centred on OwnerWindow, set up a wire for the Prb or Platon protocol, and check that
 * wire's sensors against received data packs. The sensor checks read the shared dataPacks
 * collection under its lock and match packs by netAddress, port and sensor number. Each prompt is
 * registered in messageBoxes under its view model's Id, which is returned to the caller;
 * RemoveMessageBox drops that entry again. The small predicates test protocol names, data type
 * codes, packs and parameter values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using NLua;
using Scout.Common.Enums;
using Scout.Common.Libraries.Data;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.StandManagerPanel.ViewModels;
using ScoutConfig.StandManagerPanel.Views;
using ScoutConfig.Terminal;

namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        /// <summary>
        /// Replaces StateWindow with a new window whose info text comes from the table's "info"
        /// entry; a non-null "progressValue" entry turns the progress bar on.
        /// </summary>
        private void ShowStateWindow(LuaTable param)
        {
            var title = string.Format(Localization.GetGather("langGroupLua").GetText("labStateOfExecuting"));
            StateWindow = new LuaStateWindowView
            {
                Title = title,
                txbInfo =
                {
                    Visibility = Visibility.Visible
                },
                txtInfo =
                {
                    TextAlignment = TextAlignment.Center,
                    Visibility = Visibility.Collapsed
                },
                WindowStartupLocation = WindowStartupLocation.Manual,
                ViewModel = {
                    Info = param["info"].ToString()
                }
            };
            // The bar is shown only when "progressValue" is present, and the value must then parse
            // as a double or Double.Parse throws; without it the bar is hidden and reset to 0.
            var flag = param["progressValue"] != null;
            if ((StateWindow.ViewModel.ProgressBarVisibility = flag ? Visibility.Visible : Visibility.Collapsed) == Visibility.Visible)
            {
                StateWindow.ViewModel.ProgressBarValue = Double.Parse(param["progressValue"].ToString());
            }
            else
            {
                StateWindow.ViewModel.ProgressBarValue = 0;
            }
            if (OwnerWindow != null)
            {
                // Centres on the owner, e.g. owner Top 100 and Height 600 with a 200-high window
                // gives Top 300; a window taller or wider than the owner is aligned to the owner's
                // top or left edge.
                StateWindow.Top = OwnerWindow.Top + (OwnerWindow.Height > StateWindow.Height ? (OwnerWindow.Height - StateWindow.Height) / 2 : 0d);
                StateWindow.Left = OwnerWindow.Left + (OwnerWindow.Width > StateWindow.Width ? (OwnerWindow.Width - StateWindow.Width) / 2 : 0d);
            }
            StateWindow.Show();
            StateWindow.Closing += ClosingErrorWindow;
        }

        /// <summary>
        /// Expects the wire to list PrbProtocol in SupportedProtocols; otherwise supportedProtocol
        /// is null and the sensor loop throws.
        /// </summary>
        private static void SetupPrbProtocol(WireValues wire, int speed)
        {
            var supportedProtocols = wire.SupportedProtocols;
            var supportedProtocol = supportedProtocols.Find(x => x.ProtocolType == Protocols.PrbProtocol);

            wire.Protocol = Protocols.PrbProtocol;
            // Protocol parameter 0 receives the speed and parameter 1 is fixed at 1.
            wire.ProtocolParameters[0].Value = speed;
            wire.ProtocolParameters[1].Value = 1;

            wire.Sensors.Clear();
            // Rebuilds the sensor list with one sensor per capability the protocol supports, each
            // of that capability's data type.
            foreach (var sensorCapability in supportedProtocol.SupportedSensors)
            {
                wire.Sensors.Add(new Sensor(supportedProtocol.SupportedSensors, (DataType)sensorCapability.DataType));
            }
        }

        /// <summary>
        /// Expects Platon in SupportedProtocols; creates sensorQuantity sensors of the first
        /// supported type, numbered consecutively in parameter 0.
        /// </summary>
        private static void SetupPlatonProtocol(WireValues wire, int sensorQuantity, int startLlsSensorNumber)
        {
            var supportedProtocols = wire.SupportedProtocols;
            var supportedProtocol = supportedProtocols.Find(x => x.ProtocolType == Protocols.Platon);

            wire.Protocol = Protocols.Platon;
            wire.ProtocolParameters[0].Value = true;

            wire.Sensors.Clear();
            for (var i = 0; i < sensorQuantity; i++)
            {
                var sensor = new Sensor(supportedProtocol.SupportedSensors, (DataType)supportedProtocol.SupportedSensors[0].DataType);
                // For example, quantity 3 from number 5 gives sensors numbered 5, 6 and 7; a
                // quantity of zero or less leaves the wire with no sensors.
                sensor.Parameters[0].Value = startLlsSensorNumber + i;
                wire.Sensors.Add(sensor);
            }
        }

        /// <summary>
        /// Returns true when at least one sensor has a matching pack; every sensor is checked and
        /// logged, with found ones logged in green.
        /// </summary>
        private bool IsLlsSensorsFound(WireValues wire, int port)
        {
            var loopResult = false;
            switch (wire.Protocol)
            {
                case Protocols.Platon:
                    foreach (var item in wire.Sensors)
                    {
                        lock (dataPacks)
                        {
                            // Takes the most recent pack for this net address, port and sensor;
                            // for Platon, having any such pack counts as found.
                            var pack = dataPacks.LastOrDefault(b => b.NetNumber == netAddress && b.NetPort == port && b.SensorNumber == item.Number);
                            var number = item.Parameters[0].Value;
                            if (pack == null)
                            {
                                AddMessageToLog(String.Format(Localization.GetText("msgNoLlsWithNumberNotNull"), number));
                            }
                            else
                            {
                                AddMessageToLog(Color.Green, String.Format(Localization.GetText("msgNoLlsWithNumberNotNot"), number));
                                loopResult = true;
                            }
                        }
                    }
                    break;

                default:
                    foreach (var item in wire.Sensors)
                    {
                        lock (dataPacks)
                        {
                            // For other protocols the pack must also carry the sensor's configured
                            // data type.
                            var pack = dataPacks.LastOrDefault(b => b.NetNumber == netAddress && b.NetPort == port && b.SensorNumber == item.Number);
                            if (pack == null)
                                AddMessageToLog(String.Format(Localization.GetText("msgNoLlsWithNumberNotType"), new DataTypesWithCaption(item.DataType).Caption));
                            else
                            {
                                // A pack with a different data type is logged with both type
                                // captions and does not count as found.
                                if (pack.DataType != item.DataType)
                                {
                                    AddMessageToLog(String.Format(Localization.GetText("msgNoLlsWithNumberNotCurrentType"), new DataTypesWithCaption(item.DataType).Caption,
                                        new DataTypesWithCaption((DataType)pack.DataType).Caption));
                                }
                                else
                                {
                                    AddMessageToLog(Color.Green, String.Format(Localization.GetText("msgNoLlsWithType"), new DataTypesWithCaption(item.DataType).Caption));
                                    loopResult = true;
                                }
                            }
                        }
                    }
                    break;
            }
            return loopResult;
        }

        /// <summary>
        /// For Platon, rebuilds the sensor list so that only sensors that have a pack remain,
        /// keeping their numbers.
        /// </summary>
        private void KeepFoundLlsSensors(WireValues wire, int port)
        {
            if (wire.Protocol == Protocols.Platon)
            {
                var foundNumbers = new List<int>();
                foreach (var item in wire.Sensors)
                {
                    lock (dataPacks)
                    {
                        var pack = dataPacks.LastOrDefault(b => b.NetNumber == netAddress && b.NetPort == port && b.SensorNumber == item.Number);
                        var number = item.Parameters[0].Value;
                        if (pack != null)
                        {
                            // Parameter 0 must hold a boxed int here or the unboxing cast throws.
                            foundNumbers.Add((int)number);
                        }
                    }
                }
                var supportedProtocol = wire.SupportedProtocols.Find(x => x.ProtocolType == Protocols.Platon);
                wire.ProtocolParameters[0].Value = true;
                wire.Sensors.Clear();
                // For example, sensors 1, 2 and 3 with packs for 1 and 3 leave two sensors
                // numbered 1 and 3, in their original order.
                for (var i = 0; i < foundNumbers.Count; i++)
                {
                    var sensor = new Sensor(supportedProtocol.SupportedSensors, (DataType)supportedProtocol.SupportedSensors[0].DataType);
                    sensor.Parameters[0].Value = foundNumbers[i];
                    wire.Sensors.Add(sensor);
                }
            }
            else
            {
                var foundTypes = new List<DataType>();
                foreach (var item in wire.Sensors)
                {
                    lock (dataPacks)
                    {
                        var pack = dataPacks.LastOrDefault(b => b.NetNumber == netAddress && b.NetPort == port && b.SensorNumber == item.Number);
                        if (pack == null)
                        {
                            continue;
                        }
                        if (!foundTypes.Contains((DataType)pack.DataType))
                            foundTypes.Add((DataType)pack.DataType);
                    }
                }
            }
        }

        private static bool IsDataTypeCode(DataTypesWithCaption x, ushort dataTypeCode)
        {
            return (int)x.DataType == dataTypeCode;
        }

        /// <summary>
        /// Compares the upper-cased enum name with the table's "protocol" text as given, so the
        /// script must pass upper case, e.g. "PLATON".
        /// </summary>
        private static bool IsProtocolName(Protocols x, LuaTable table)
        {
            return x.ToString().ToUpper() == table["protocol"].ToString();
        }

        /// <summary>
        /// Like IsSensorDataPack, but the pack must also be marked as source data.
        /// </summary>
        private bool IsSourceDataPack(DataPack x, byte netPort, byte sensorNumber)
        {
            return x.NetNumber == netAddress && x.NetPort == netPort && x.SensorNumber == sensorNumber && x.IsSourceData;
        }

        private bool IsSensorDataPack(DataPack x, byte netPort, byte sensorNumber)
        {
            return x.NetNumber == netAddress && x.NetPort == netPort && x.SensorNumber == sensorNumber;
        }

        /// <summary>
        /// Uses object.Equals, so boxed numbers of different types, such as int 5 and long 5, do
        /// not match.
        /// </summary>
        private static bool IsParameterValue(ParameterValueAndCode x, Parameter parameter)
        {
            return Equals(x.Value, parameter.Value);
        }

        private void ResetTerminal(UniqueTerminalId uniqueTerminalId)
        {
            TerminalManager.TerminalReset(uniqueTerminalId);
        }

        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled or closed.
        /// </summary>
        private static string SelectFile(string title, string filter)
        {
            var dialog = new OpenFileDialog
            {
                Title = title,
                Filter = filter,
                FileName = null
            };
            var result = dialog.ShowDialog();
            if (result != true)
            {
                return null;
            }
            return dialog.FileName;
        }

        /// <summary>
        /// Opens a non-modal prompt and returns its id at once, so the script can later find or
        /// remove it by that id.
        /// </summary>
        private string ShowOnlineCheckMessageBox(string caption, LuaTable items, string stepCaption, string textHeader, string text, object timeout, object imageNumber, string comment)
        {
            var buttonTitles = new string[items.Values.Count];
            for (var i = 0; i < items.Values.Count; i++)
            {
                // Reverses the order: with three entries A, B and C, buttonTitles becomes C, B, A.
                buttonTitles[items.Values.Count - 1 - i] = items[i].ToString();
            }

            var viewModel = new LuaOnlineCheckMessageBoxViewModel
            {
                ImageId = imageNumber != null ? imageNumber.ToString() : string.Empty
            };
            var id = viewModel.Id;
            viewModel.Caption = caption;
            viewModel.StepCaption = stepCaption;
            viewModel.TextHeader = textHeader;
            viewModel.Text = text;
            viewModel.Comment = comment;
            var seconds = 20;
            if (timeout != null)
            {
                // Timeout is set only when the value parses as an integer; otherwise the view
                // model keeps its own timeout.
                if (int.TryParse(timeout.ToString(), out seconds))
                {
                    viewModel.Timeout = seconds;
                }
            }
            // Subscribes before registering so that closing reaches OnMessageBoxClosed; GetOrAdd
            // leaves an existing entry with the same id in place.
            viewModel.CloseWindow += OnMessageBoxClosed;
            messageBoxes.GetOrAdd(viewModel.Id, viewModel);

            var view = new LuaOnlineChechMessageBoxView
            {
                Height = 150,
                ViewModel = viewModel
            };
            for (var i = 0; i < buttonTitles.Length; i++)
            {
                // Looks up controls named Button1, Button2 and so on; a title whose button is not
                // found is neither shown nor stored.
                var button = view.FindName(string.Format("Button{0}", i + 1)) as Button;
                if (button != null)
                {
                    button.Visibility = Visibility.Visible;
                    viewModel.ButtonTitle[i] = buttonTitles[i];
                }
            }
            // Counts every title, even ones with no matching button; the byte cast wraps counts
            // above 255.
            viewModel.CountButtons = (byte)buttonTitles.Length;
            view.WindowStartupLocation = WindowStartupLocation.Manual;
            if (OwnerWindow != null)
            {
                // Uses the fixed height of 150, e.g. a 400-high owner places the prompt 125 below
                // the owner's top.
                view.Top = OwnerWindow.Top + (OwnerWindow.Height > view.Height ? (OwnerWindow.Height - view.Height) / 2 : 0d);
                view.Left = OwnerWindow.Left + (OwnerWindow.Width > view.Width ? (OwnerWindow.Width - view.Width) / 2 : 0d);
            }
            view.Show();
            return id;
        }

        /// <summary>
        /// An id that is not registered is ignored.
        /// </summary>
        private void RemoveMessageBox(string id)
        {
            LuaOnlineCheckMessageBoxViewModel viewModel;
            if (messageBoxes.TryGetValue(id, out viewModel))
            {
                messageBoxes.TryRemove(id, out viewModel);
            }
        }
    }
}
