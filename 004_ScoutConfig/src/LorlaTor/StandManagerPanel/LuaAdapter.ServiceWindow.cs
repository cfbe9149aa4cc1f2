/*
 * Exposes Lua-callable operations on the current device and on service-operation UI: a mileage
 * report built from an Excel template, modal-free service windows, a step list, and Lua tables
 * describing the device's preferences, wires and service info. Service windows are tracked in
 * rTMg2yi0w6 by the GUID string that LuaOpenServiceWindow returns, and the later set-text,
 * get-state and close calls find a window only through that same string. Steps passed to
 * LuaSetServiceSteps are kept in VVNgwEtEY5 by id and handed to SetSteps subscribers; status
 * updates and reads work only on ids registered that way. UI work goes through DispatchState so
 * Lua can call from a non-UI thread.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Scout.MT600.Configuration;
using ScoutDevice = LorlaTor.Terminal.ScoutDevice;
using LorlaTor.Terminal;
using LorlaTor.Transport;
using LorlaTor.Transport.Transport;
using LorlaTor.Common.Enumerations.StandManager;
using LorlaTor.Common;
using NLua;
using BaseLineControls = LorlaTor.Terminal.BaseLine.Controls;
using Window = System.Windows.Window;
using Cursors = System.Windows.Input.Cursors;
using Application = System.Windows.Application;
using LorlaTor.StandManagerPanel.ExtraModules;
using LorlaTor.LogMessages;
using LorlaTor.Transport.Wcf;
using Scout.Common.Libraries.Data;
using ScintillaNet;
using LorlaTor.LogMessages.Helpers;
using LorlaTor.LogMessages.UI;
using LorlaTor.LogMessages.UI.Windows;
using LorlaTor.ControlsExtensions.Dialogs;
using Microsoft.Win32;
using LorlaTor.Transport.Server;
using LorlaTor.Transport.Server.Database;
using LorlaTor.StandManagerPanel.Concrete_Station;
using LorlaTor.StandManagerPanel.Gasoline_Station;
using LorlaTor.StandManagerPanel.ViewModels;
using LorlaTor.StandManagerPanel.Sensors;
using LorlaTor.StandManagerPanel.Milage;
using LorlaTor.ControlsExtensions.Views.OnlineCheck.ViewModel;
using LorlaTor.ControlsExtensions.Views.OnlineCheck.Settings;

namespace LorlaTor.StandManagerPanel {
    public partial class LuaAdapter {
		/// <summary>
		/// Builds the mileage report only when OsQeHdn2uK is a ScoutAppServerConnect, because
		/// MilageInfoHelper needs that server connection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LuaCreateMilageInfo()
		{
			if (OsQeHdn2uK is LorlaTor.Transport.Transport.ScoutAppServerConnect==false)
				LuaMessagebox("Создание информации о наработке возможно только при подключении к серверу!", false, null, "Ошибка!", "");
			else
			{
				// If the dialog is cancelled or the path does not exist, the method returns
				// without any message.
				var fileName = LuaOpenFileDialog("Выберите файл-шаблон", "excel файлы (*.xls)|*.xls|xlsx файлы (*.xlsx)|*.xlsx");
				if (System.IO.File.Exists(fileName) == false) return;

				// OnStatusChanged is passed as the helper's progress callback.
				var helper = new MilageInfoHelper((ScoutAppServerConnect)OsQeHdn2uK, OnStatusChanged);

				var reportFile = helper.CreateMilageDocument(fileName);
				// A null or empty result from CreateMilageDocument is treated as failure.
				if (string.IsNullOrEmpty(reportFile) == false)
				{
					LuaWriteLine("Информация о наработке сохранена в файл: " + reportFile);

					// Opens the generated file with whatever program the shell associates with its
					// extension.
					Process.Start(reportFile);
				}
				else
				{
					LuaWriteError("Не удалось создать информацию о наработке");

				}
			}
		}

		#region Сервисные операции

		/// <summary>
		/// Runs the action inline when there is no Dispatcher or the caller is already on its
		/// thread; otherwise Dispatcher.Invoke blocks until the action finishes. Because of the
		/// blocking, callers can read variables the action assigned as soon as this returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DispatchState(Action act)
		{
			if (Dispatcher == null || Dispatcher.Thread == Thread.CurrentThread)
			{
				act();
			}
			else
			{
				Dispatcher.Invoke(act);
			}
		}

        /// <summary>
        /// Открыть окно сервисной операции
        /// </summary>
        /// <param name="caption">Заголовок окна</param>
        /// <param name="items">Таблица кнопок: имя кнопки и функция-обработчик</param>
        /// <param name="stepCaption">Заголовок для грида шагов</param>
        /// <returns>GUID: согласно этому GUID можно закрыть окно, передав GUID методу {LuaCloseServiceWindow}</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string LuaOpenServiceWindow(string caption, LuaTable items, string stepCaption = "", string textHeader = "", string text = "", object timeout = null, object imageNumber = null, string comment = "")
        {            
            DispatchState();
            var id = "";
            // Both branches of DispatchState finish before it returns, so id is already filled in
            // at the return below.
            DispatchState(() =>
                          {
                              StatusDialogWindow img;
                              LuaMessageboxImage imgNumber;
                              // The image is parsed by name or number, ignoring case, as a
                              // LuaMessageboxImage and then cast to StatusDialogWindow; a null or
                              // unparsable value gives None.
                              if(imageNumber!=null && Enum.TryParse(imageNumber.ToString(), true, out imgNumber))
                                  img = (StatusDialogWindow) imgNumber;
                              else 
                                  img = StatusDialogWindow.None;

                              // KeyNumber starts at -1, the same value LuaGetServiceWindowState
                              // reports when no window is found.
                              var vm = new LuaOnlineCheckMessageBoxViewModel()
                                           {
                                               Caption = caption,
                                               StatusDialogWindow = img,
                                               KeyNumber = -1,
                                               Comment = comment,
                                           };

                              // Every button first closes this window by its GUID; when the table
                              // value is a Lua function, that function is then called with the
                              // command argument, otherwise the button only closes the window.
                              foreach (KeyValuePair<string, object> kv in items.Dictionary)
                              {
                                  if (kv.Value is LuaFunction)
                                      vm.ButtonCommands.Add(kv.Key, new LuaFunctionCommand((a) => { LuaCloseServiceWindow(vm.GuidId()); ((LuaFunction) kv.Value).Call(a); }));
                                  else
                                      vm.ButtonCommands.Add(kv.Key, new LuaFunctionCommand((a) => LuaCloseServiceWindow(vm.GuidId())));
                              }

                              vm.StepCaption = stepCaption;
                              vm.TextHeader = textHeader;
                              vm.Text = text;

                              // Only a Lua number, which reaches C# as a double, sets a timeout in
                              // seconds; any other value, including null or a string, gives
                              // TimeSpan.Zero.
                              if (timeout is double)
                              {
                                  var d = (double)(timeout as double? ?? 120.0);
                                  vm.Timeout = TimeSpan.FromSeconds(d);
                              }
                              else
                                  vm.Timeout = TimeSpan.Zero;

                              // The dictionary is created on first use, and this runs on the
                              // dispatcher thread when one exists.
                              if(rTMg2yi0w6 == null)
                                  rTMg2yi0w6 = new ConcurrentDictionary<string, LuaOnlineCheckMessageBoxViewModel>();

                              rTMg2yi0w6.TryAdd(vm.GuidId(), vm); // открываем новое окно и запоминаем вьюмодель

                              var msg = vm.GuidId();
                              // Already inside a DispatchState action, so this nested call runs
                              // inline; Show makes the window non-modal and the method returns
                              // without waiting for a button.
                              DispatchState(() =>
                                            {
                                                new CheckMessageBoxWindow(vm).Show();
                                            });

                              id = msg;
                          });
            return id;
		}

		[MethodImpl( MethodImplOptions.NoInlining)]
        public void LuaCloseServiceWindow(string guid)
		{
            // Closes every open CheckMessageBoxWindow whose Lua view model has this GUID. The
            // entry stays in rTMg2yi0w6, so the window's status, key number and comment can still
            // be read after it closes.
            DispatchState(() =>
            {
                foreach ( Window window in Application.Current.Windows )
                {
					if (window is CheckMessageBoxWindow == false ||
						((window as CheckMessageBoxWindow).ViewModel is LuaOnlineCheckMessageBoxViewModel) == false ||
						((window as CheckMessageBoxWindow).ViewModel as LuaOnlineCheckMessageBoxViewModel).GuidId() != guid) continue;

					window.Close();
                }
			});
		}

		[MethodImpl( MethodImplOptions.NoInlining)]
		public void LuaSetServiceWindowText(string guid, string caption, string text)
		{
		    // Updates the stored view model rather than the window; an unknown GUID is ignored.
		    DispatchState(() =>
		    {
		        LuaOnlineCheckMessageBoxViewModel vm;
		        rTMg2yi0w6.TryGetValue(guid, out vm);

		        if (vm!=null)
		        {
		            vm.Caption = caption;
		            vm.Text = text;
		        }
		    });
		}


		[MethodImpl( MethodImplOptions.NoInlining)]
		public LuaTable LuaGetServiceWindowState( string guid)
		{
			Guid result;
			// Only the GUID format is checked; the lookup below uses the exact string, so it must
			// match the text GuidId returned.
			if ( Guid.TryParse(guid, out result) == false)
				throw new ArgumentException( "Ошибка GUID!");

			LuaOnlineCheckMessageBoxViewModel vm;

            rTMg2yi0w6.TryGetValue( guid,out vm);

			var tn = String.Format( "serviceWindowState_{0}", guid);
			// Each GUID gets its own named global table, so states of different windows do not
			// share a table.
			Lua.NewTable( tn);
			var tb = Lua.GetTable( tn);

			// Without a view model the table reports None, -1 and an empty comment.
			tb[ "status"] = (vm != null ? vm.StatusDialogWindow.ToString() : StatusDialogWindow.None.ToString());
			tb[ "keyNumber"] = (vm != null ? vm.KeyNumber : -1);
			tb[ "Comment"] = (vm != null ? vm.Comment : string.Empty);

			return tb;
		}
         #endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LuaTable LuaGetCurrentDeviceMainPreferences()
		{
			var t = "currentDeviceMainPreferences";
			// The result table is re-created under a fixed global name on every call.
			Lua.NewTable(t);
			var tb = Lua.GetTable(t);

			var device = GetCurrentDevice() as ScoutDevice;

			if (device != null)
			{
				// Preferences are grouped by group name and numbered with one running counter, so
				// entries of one group sit next to each other under string keys "0", "1" and so
				// on.
				var byGroup = device.MainPreferences.GroupBy(mp => mp.Type.Group.Name);

				int i = 0;
				foreach (var group in byGroup)
				{
					foreach (var mainPref in group)
					{

						// A table named after the preference type is created for each entry and
						// stored by reference in the result.
						Lua.NewTable(mainPref.Type.Name);
						var tb1 = Lua.GetTable(mainPref.Type.Name);
						tb1["groupName"] = group.Key;
						tb1["value"] = mainPref.Value.ToString();
						tb1["name"] = mainPref.Type.Name;

						tb[i.ToString()] = tb1;
						i++;
					}
				}
			}

			return tb;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LuaTable LuaGetCurrentDeviceWirePreferences()
		{
			var t = "currentDeviceWirePreferences";
			// Each wire becomes an entry with netNumber, protocol, name, WireParams, resProtocol
			// and sensors; nested lists use string index keys "0", "1" and so on.
			Lua.NewTable(t);
			var tb = Lua.GetTable(t);

			var device = GetCurrentDevice() as ScoutDevice;
			if (device != null)
			{
				int i = 0;
				foreach (var wire in device.Wires)
				{
					var twire = "wire_";
					Lua.NewTable(twire);
					var twiretb = Lua.GetTable(twire);

					var twireparams = "WireParams";
					Lua.NewTable(twireparams);
					var twireparamstb = Lua.GetTable(twireparams);
					var jj = 0;

					twiretb["netNumber"] = wire.NetNumber;
					twiretb["protocol"] = wire.Protocol.ToString();
					twiretb["name"] = wire.Name;

					foreach (var supParam in wire.PortParameters)
					{
						var p = (Parameter)supParam;

						// The "MainPreferences/Wire/" prefix is removed so the remaining path can
						// serve as the Lua table name.
						var tparam = p.ParameterName.Replace("MainPreferences/Wire/", "");
						Lua.NewTable(tparam);
						var tparamtb = Lua.GetTable(tparam);
						tparamtb["name"] = p.Type.Name;
						tparamtb["value"] = p.Value;
						twireparamstb[jj.ToString()] = tparamtb;

						jj++;
					}
					twiretb["WireParams"] = twireparamstb;


					var tparamsA = "resProtocol";
					Lua.NewTable(tparamsA);
					var tparamsB = Lua.GetTable(tparamsA);
					jj = 0;

					foreach (Parameter item in wire.ProtocolParameters)
					{
						var p = (Parameter)item;

						var tparam = p.ParameterName.Replace("MainPreferences/Wire/", "");
						Lua.NewTable(tparam);
						var tparamtb = Lua.GetTable(tparam);
						tparamtb["type"] = p.Type.Name;
						tparamtb["name"] = p.Type.Caption;
						tparamtb["value"] = p.Value.ToString();

						tparamsB[jj.ToString()] = tparamtb;

						jj++;
					}
					twiretb["resProtocol"] = tparamsB;


					var tSensors = "sensors";
					Lua.NewTable(tSensors);
					var tSensorsB = Lua.GetTable(tSensors);
					jj = 0;

					// Sensor tables are named by sensor number, for example sensorsItem3 for
					// sensor 3.
					foreach (var skItem in wire.Sensors)
					{
						var tSensor = string.Format("sensorsItem{0}", skItem.Number);
						Lua.NewTable(tSensor);
						var tSensorB = Lua.GetTable(tSensor);

						tSensorB["type"] = skItem.DataType.ToString();
						tSensorB["name"] = skItem.CurrentCapability.DataType.Caption;
						tSensorB["number"] = skItem.Number;

						var tSensorBParamsA = "sensorParams";
						Lua.NewTable(tSensorBParamsA);
						var tSensorBParamsB = Lua.GetTable(tSensorBParamsA);
						var kk = 0;

						foreach (var sensorParam in skItem.Parameters)
						{
							var tSensorParam = sensorParam.ParameterName.Replace("MainPreferences/Wire/", "");
							Lua.NewTable(tSensorParam);
							var tSensorParamB = Lua.GetTable(tSensorParam);
							tSensorParamB["type"] = sensorParam.Type.Name;
							tSensorParamB["name"] = sensorParam.Type.Caption;

							var valueOfParam = sensorParam.Value.ToString();
							int indexOfValue = 0;
							// A numeric value is treated as an index into AllowableValues and
							// shown as that item's text, for example value "1" with two allowed
							// values gives the second one; a non-numeric or out-of-range value is
							// passed through as text.
							if (Int32.TryParse(valueOfParam, out indexOfValue))
							{
								if (indexOfValue >= 0 && indexOfValue < sensorParam.Type.AllowableValues.Count)
									tSensorParamB["value"] = sensorParam.Type.AllowableValues[indexOfValue].ToString();
								else
									tSensorParamB["value"] = sensorParam.Value.ToString();
							}
							else
								tSensorParamB["value"] = sensorParam.Value.ToString();

							tSensorBParamsB[kk.ToString()] = tSensorParamB;

							kk++;
						}
						tSensorB["sensorParams"] = tSensorBParamsB;

						tSensorsB[jj.ToString()] = tSensorB;

						jj++;
					}
					twiretb["sensors"] = tSensorsB;

					// Unlike the nested lists, wires are stored under integer keys 0, 1 and so on,
					// not strings.
					tb[i] = twiretb;
					i++;
				}
			}
			return tb;
		}

		/// <summary>
		/// Custom accessors store handlers in RgrgX4OLvd, which ProcessSetSteps invokes.
		/// </summary>
		public event Action<IEnumerable<StepViewModel>> SetSteps
		{
			add { RgrgX4OLvd += value; }
			remove { RgrgX4OLvd -= value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessSetSteps(IEnumerable<StepViewModel> obj)
		{
			// The delegate is copied to a local first, so a handler removed after the null check
			// cannot cause a null call.
			var action = RgrgX4OLvd;
			if (action != null) action(obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LuaSetServiceSteps(LuaTable steps)
		{
			// Builds the step list on the dispatcher thread and blocks until subscribers have
			// received it.
			Dispatcher.Invoke(new Action(() =>
			{
				var list = new LinkedList<StepViewModel>();
				foreach (KeyValuePair<string, object> kv in steps.Dictionary)
				{
					// Each entry must be a LuaTable with the step name at index 0 and the numeric
					// id at index 1; Convert.ToInt32 turns the Lua number into an int.
					var value = (LuaTable)kv.Value;
					var stepId = Convert.ToInt32(value[1]);
					var vm = new StepViewModel(stepId, (string)value[0], ExecutionStatus.Missed);
					list.AddLast(vm);
					// A repeated id replaces the earlier view model; entries from previous calls
					// are not removed here.
					VVNgwEtEY5[stepId] = vm;
				}
				// Subscribers get the steps in the Lua table's enumeration order, all starting as
				// Missed.
				ProcessSetSteps(list);
			}));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LuaSetServiceStepStatus(int stepId, int status)
		{
			StepViewModel step;
			// An id never registered by LuaSetServiceSteps is silently ignored.
			if (VVNgwEtEY5.TryGetValue(stepId, out step))
			{
				// Only integers that are defined members of ExecutionStatus are accepted; anything
				// else throws.
				if (Enum.IsDefined(typeof(ExecutionStatus), status) == true)
				{
					step.Status = (ExecutionStatus)status;
				}
				else
				{
					throw new ArgumentException("Статус с номером {0} не существует!");
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LuaTable LuaGetServiceSteps()
		{
			var t = "serviceSteps";
			Lua.NewTable(t);
			var tb = Lua.GetTable(t);

			int i = 0;
			// Steps are numbered from "0" in the dictionary's enumeration order, and the status is
			// returned as its enum name.
			foreach (var step in VVNgwEtEY5)
			{
				var t1 = "step";
				Lua.NewTable(t1);
				var tb1 = Lua.GetTable(t1);
				tb1["id"] = step.Value.Id;
				tb1["name"] = step.Value.Name;
				tb1["status"] = step.Value.Status.ToString();
				tb[i.ToString()] = tb1;
				i++;
			}

			return tb;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StepViewModel[] GetServiceSteps()
		{
			// Returns a snapshot array, so later additions to VVNgwEtEY5 do not change it.
			return VVNgwEtEY5.Values.ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LuaTable LuaGetServiceInfo()
		{
			var t = "ServiceInfo";
			Lua.NewTable(t);
			var tb = Lua.GetTable(t);

			var t2 = "SerialNumber";
			Lua.NewTable(t2);
			// This second table collects the allowed software versions; under the SoftwareVersions
			// key it stays empty unless a SoftwareVersion preference is found.
			var tb2 = Lua.GetTable(t2);

			var device = GetCurrentDevice() as ScoutDevice;

			if (device != null)
			{
				foreach (MainPreference param in device.MainPreferences)
				{
					// Only preferences in the "ServiceInfo" group are copied, each under the key
					// matching its type name; other names in that group are skipped.
					if (param.Type.Group.Name == "ServiceInfo")
					{
						if (param.Type.Name == "SerialNumber")
						{
							tb["SerialNumber"] = param.Value.ToString();
						}
						else
						if (param.Type.Name == "ProductionDate")
						{
							tb["ProductionDate"] = param.Value.ToString();
						}
						else
						if (param.Type.Name == "TerminalId")
						{
							tb["TerminalId"] = param.Value.ToString();
						}
						else
						if (param.Type.Name == "TerminalType")
						{
							tb["TerminalType"] = param.Value.ToString();
						}
						else
						if (param.Type.Name == "ModelCode")
						{
							tb["ModelCode"] = param.Value.ToString();
						}
						else
						if (param.Type.Name == "ServiceParameter1")
						{
							tb["ServiceParameter1"] = param.Value.ToString();
						}
						else
						if (param.Type.Name == "ServiceParameter2")
						{
							tb["ServiceParameter2"] = param.Value.ToString();
						}
						else
						if (param.Type.Name == "SoftwareVersion")
						{
							var strValue = param.Value.ToString();
							int intValue = 0;
							// A numeric value below the AllowableValues count is turned into that
							// item's text; otherwise no SoftwareVersion key is set.
							if (Int32.TryParse(strValue, out intValue))
							{
								if (intValue < param.Type.AllowableValues.Count)
									tb["SoftwareVersion"] = param.Type.AllowableValues[intValue].ToString();
							}

							int itr = 0;
							// Every allowed value is listed with its value and caption under
							// string keys "0", "1" and so on.
							foreach (var value in param.Type.AllowableValues)
							{
								var tSoftwareVersionC = "SoftwareVersion";
								Lua.NewTable(tSoftwareVersionC);
								var tSoftwareVersionD = Lua.GetTable(tSoftwareVersionC);
								tSoftwareVersionD["value"] = value.Value;
								tSoftwareVersionD["Caption"] = value.Caption;
								tb2[itr.ToString()] = tSoftwareVersionD;
								itr++;
							}
							tb["SoftwareVersions"] = tb2;
						}
						else
						if (param.Type.Name == "ServiceMan")
						{
							tb["ServiceMan"] = param.Value.ToString();
						}
						else
						if (param.Type.Name == "Comment")
						{
							tb["Comment"] = param.Value.ToString();
						}
					}
				}
                // Settings are read only when a device is present; if they exist, TerminalId from
                // the settings overwrites the device's value.
                var info=OnlineCheckSettingsSerializer.Read();
                DateTime currentDateTime = DateTime.Now;
                TimeSpan currentTime = System.TimeZone.CurrentTimeZone.GetUtcOffset(currentDateTime);


                if (info != null)
                {
                    tb["FullName"] = info.FullName;
                    tb["PhoneNumber"] = info.PhoneNumber;
                    tb["PerformingСompany"] = info.PerformingСompany;
                    tb["SimNumber"] = info.SimNumber;
                    tb["WorkNumber"] = info.WorkNumber;
                    tb["TerminalId"] = info.TerminalId;
                    // Produces the date, then "(UTC " with the short local time, then the offset
                    // hours and minutes with two digits each, for example "0300" for a +03:00
                    // offset.
                    tb["CurrentDateTime"] = string.Format("{0} (UTC {1}){2}{3}", currentDateTime.ToString("dd.MM.yyyy"), currentDateTime.ToShortTimeString(), currentTime.Hours.ToString("00"), currentTime.Minutes.ToString("00"));
                    tb["EndOfRalationShip"] = info.Comment;
                }

			}
			return tb;
		}

	}
}
