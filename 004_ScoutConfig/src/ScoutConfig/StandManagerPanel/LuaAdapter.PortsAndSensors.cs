/*
 * Exposes terminal operations to Lua scripts as methods that return a success flag or a string:
 * loading main and wire configuration from a file or byte array, editing a port's protocol,
 * querying connection state and version, clearing memory, writing port values, beeping and sending
 * SMS. All but the beep and SMS methods start with DispatchState. Most then look up the current
 * device, build a configuration block or a pack from PacksFactory or ya7exL7wje, clear d1PgGtpptL,
 * send through OsQeHdn2uK and block in WaitCommandResult with a 5000 timeout. Port edits are
 * applied to device.Wires inside InvokeInUiThread, and then the whole table from
 * GetWireConfigTable is sent, not just the changed port. Failures are reported through
 * LogErrorMessage or a colored text message, usually with a false or empty result.
 */
#pragma warning disable 1591

#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Antlr4.Runtime;
using Newtonsoft.Json.Linq;
using NLua;
using Scout.Common;
using Scout.Common.Converting.Bytes;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Configuration.Hardware.Temperature;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Discrets;
using Scout.MT600.Packs.Discrets.Adam;
using Scout.MT600.Packs.Discrets.ModBus;
using Scout.MT600.Packs.Discrets.ModBus.Additional;
using Scout.MT600.Packs.Discrets.Modbus.Additional;
using Scout.MT600.Packs.Discrets.Omnicomm;
using Scout.MT600.Packs.Discrets.Omnicomm.Additional;
using Scout.MT600.Packs.Enums;
using Scout.MT600.Packs.Switches;
using ScoutConfig.NFC;
using ScoutConfig.Properties;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Rs232;
using ScoutConfig.Transport.Transport;
using ProtocolAdapter = Scout.MT600.Configuration.ProtocolAdapter;

#endregion

namespace ScoutConfig.StandManagerPanel
{
	public partial class LuaAdapter
	{

		#region lua

		/// <summary>
		/// Reads a configuration file, puts a password hash built from the password and the numeric
		/// serial id in front of its main block, and sends the main block and then the wire block.
		/// Returns false if the file or device is missing, if the serial id cannot be fetched, or
		/// if anything throws. The returned value reflects only the SetMainConfig wait, not the
		/// wire config send.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaUpdateMainAndWireConfig(string fileName, string password)
		{
			DispatchState();

			if (!File.Exists(fileName))
			{
				LogErrorMessage(Properties.Resources.FirmwareFileNotExists);
				return false;
			}

			try
			{
				DeviceInformation device = GetCurrentDevice();

				if (device == null)
				{
					LogErrorMessage(Properties.Resources.DeviceIsNotConnected);
					return false;
				}

				// An empty SerialId is first filled by GetSerialNumber, which only sends a request
				// over a LocalConnect. A SerialId that still fails uint.Parse throws, and the
				// catch below turns that into false.
				if (device.SerialId == "")
				{
					if (!GetSerialNumber())
					{
						LogErrorMessage(Properties.Resources.GetSerialNumberError);
						return false;
					}
				}

				AddTextInformationMessage(Properties.Resources.Updating);

				// The hash stays at the front of the list; the main config bytes read below are
				// appended after it, and that combined array is what SendMainConfig receives.
				List<byte> passwordHash = CryptoHelper.CreateDevicePasswordHash(password, uint.Parse(device.SerialId)).ToList();

				var mainConfigFileBytes = File.ReadAllBytes(fileName);
				byte[] wireConfigBytes;
				using (var reader = new BytesReader(mainConfigFileBytes))
				{
					const int gotWireConfig = 1;
					// The first four bytes are peeked as a flag without moving the reader. A value
					// of 1 means a 7-byte header (the flag plus three bytes) comes before the main
					// block length; any other value means a 2-byte header. Example: flag 1 and
					// main length 16 put the main bytes at offset 9 and the wire length at offset
					// 25. A file shorter than four bytes makes BitConverter throw into the catch.
					var flags = BitConverter.ToInt32(mainConfigFileBytes, 0);
					if (flags == gotWireConfig)
					{
						reader.ReadInt32();
						reader.ReadByte();
						reader.ReadByte();
						reader.ReadByte();
					}
					else
					{
						reader.ReadByte();
						reader.ReadByte();
					}

					// Both blocks carry a ushort length prefix, main first and wire directly after
					// it.
					var mainConfigLength = reader.ReadUInt16();
					var mainConfigBytes = reader.ReadBytes(mainConfigLength);
					passwordHash.AddRange(mainConfigBytes);
					var wireConfigLength = reader.ReadUInt16();
					wireConfigBytes = reader.ReadBytes(wireConfigLength);
				}
				// d1PgGtpptL is cleared just before the sends; every send-and-wait pair in this
				// file keeps that order.
				d1PgGtpptL.Clear();
				OsQeHdn2uK.SendMainConfig(TerminalId, passwordHash.ToArray());
				OsQeHdn2uK.SendWireConfig(TerminalId, wireConfigBytes);

				return WaitCommandResult(ConfigurationTasksType.SetMainConfig, Resources.OperationFinished, Resources.OperationFailed, 5000);
			}
			catch (Exception e)
			{
				LogErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Uses the same file layout as the main-and-wire loader, but skips the main block and
		/// sends only the wire block through SendWireConfig. No password or serial id is involved.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaUpdateWireConfig(string fileName)
		{
			DispatchState();

			if (!File.Exists(fileName))
			{
				LogErrorMessage(Properties.Resources.FirmwareFileNotExists);
				return false;
			}

			try
			{
				DeviceInformation device = GetCurrentDevice();

				if (device == null)
				{
					LogErrorMessage(Properties.Resources.DeviceIsNotConnected);
					return false;
				}
				AddTextInformationMessage(Properties.Resources.Updating);


				var mainConfigFileBytes = File.ReadAllBytes(fileName);

				byte[] wireConfigBytes;
				using (var reader = new BytesReader(mainConfigFileBytes))
				{
					const int gotWireConfig = 1;
					var flags = BitConverter.ToInt32(mainConfigFileBytes, 0);
					if (flags == gotWireConfig)
					{
						reader.ReadInt32();
						reader.ReadByte();
						reader.ReadByte();
						reader.ReadByte();
					}
					else
					{
						reader.ReadByte();
						reader.ReadByte();
					}


					var mainConfigLength = reader.ReadUInt16();
					// The main block is read and discarded only to move the reader to the wire
					// block length.
					reader.ReadBytes(mainConfigLength);

					var wireConfigLength = reader.ReadUInt16();
					wireConfigBytes = reader.ReadBytes(wireConfigLength);
				}

				return SendWireConfig(wireConfigBytes);
			}
			catch (Exception e)
			{
				LogErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Applies the same parsing as LuaUpdateWireConfig to an in-memory array. An array shorter
		/// than four bytes makes BitConverter throw, and the catch turns that into false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaUpdateWireConfigFromBytes(byte[] fileData)
		{
			DispatchState();

			try
			{
				DeviceInformation device = GetCurrentDevice();

				if (device == null)
				{
					LogErrorMessage(Properties.Resources.DeviceIsNotConnected);
					return false;
				}
				AddTextInformationMessage(Properties.Resources.Updating);

				byte[] wireConfigBytes;
				using (var reader = new BytesReader(fileData))
				{
					const int gotWireConfig = 1;
					var flags = BitConverter.ToInt32(fileData, 0);
					if (flags == gotWireConfig)
					{
						reader.ReadInt32();
						reader.ReadByte();
						reader.ReadByte();
						reader.ReadByte();
					}
					else
					{
						reader.ReadByte();
						reader.ReadByte();
					}


					var mainConfigLength = reader.ReadUInt16();
					reader.ReadBytes(mainConfigLength);

					var wireConfigLength = reader.ReadUInt16();
					wireConfigBytes = reader.ReadBytes(wireConfigLength);
				}

				return SendWireConfig(wireConfigBytes);
			}
			catch (Exception e)
			{
				LogErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Sets the CAN speed on one port and sends the whole wire table. port is used directly as
		/// the device.Wires index, and speed is cast to CanSpeed as given. The port must list a
		/// protocol whose AdapterCapabilities is Can. There is no try block here, so exceptions
		/// leave the method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaSetCanPortSpeed(int port, int speed)
		{ 
			DispatchState();

			var device = GetCurrentDevice() as ScoutDevice;

			if (device == null)
			{
				LogErrorMessage(Resources.TerminalIsNotConfigurable);
				return false;
			}

			var portWire = device.Wires[port];

			if (!portWire.SupportedProtocols.Exists(cap => cap.AdapterCapabilities == ProtocolAdapter.Can))
			{
				LogErrorMessage(Resources.PortIsNotCAN);
				return false;
			}

			// Only the current protocol's parameter object is replaced; the protocol itself stays
			// the same.
			InvokeInUiThread(new Action(delegate
			{
				var protocolParameterCan = new ProtocolParameterCan
				{
					Speed = (CanSpeed)speed
				};
				portWire.CurrentProtocol.Parameter = protocolParameterCan;
			}));

			// ow9ec8bv4r is held false only around this send and is set back to true afterwards.
			ow9ec8bv4r = false;
			var result = SendWireConfig(device.GetWireConfigTable());
			ow9ec8bv4r = true;

			return result;
		}

		/// <summary>
		/// Replaces the port's current protocol with an Omnicomm discrete protocol holding
		/// sensorQuantity sensors, then sends the whole wire table. The port must list at least one
		/// Discrete protocol type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaAddOmnicommSensors(int port, int sensorQuantity, int startLlsSensorNumber)
		{
			DispatchState();

			var device = GetCurrentDevice() as ScoutDevice;

			if (device == null)
			{
				LogErrorMessage(Resources.TerminalIsNotConfigurable);
				return false;
			}

			var portWire = device.Wires[port];

			if (!portWire.SupportedProtocols.Exists(cap => cap.ProtocolType == EProtocolType.Discrete))
			{
				LogErrorMessage(Resources.PortHasNotDiscreteProtocols);
				return false;
			}

			InvokeInUiThread(new Action(delegate
			{
				var omnicommProtocol = new DpDiscreteOmnicomm
				{
					Size = (SensorSize) sensorQuantity
				};
				// Sensor net numbers run on from startLlsSensorNumber and are truncated to a byte,
				// so a start of 254 with three sensors gives 254, 255 and 0. Size is
				// sensorQuantity cast straight to SensorSize.
				for (int i = 0; i < sensorQuantity; i++)
					omnicommProtocol.Sensors.Add(new OmnicommFuelSensorInformation
					{
						NetNumber = (byte)(startLlsSensorNumber + i),
						Upgrade = OmnicommTransmitSensorType.NotUsed
					});
				portWire.CurrentProtocol = omnicommProtocol;
			}));

			ow9ec8bv4r = false;
			var result = SendWireConfig(device.GetWireConfigTable());
			ow9ec8bv4r = true;

			return result;
		}

		/// <summary>
		/// Returns the IsAirSensorDetect flag of the port's Omnicomm protocol, read on the UI
		/// thread; no command is sent to the terminal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaPrintFindSensorValues(int port)
		{
			DispatchState();

				var device = GetCurrentDevice() as ScoutDevice;
				if (device == null)
				{
					LogErrorMessage(Resources.TerminalIsNotConfigurable);
					return false;
				}

				var portWire = device.Wires[port];

				// Set inside the delegate and returned after InvokeInUiThread comes back.
				bool result = false;

				InvokeInUiThread(new Action(delegate
				{
					// If the port does not run the Omnicomm protocol the cast yields null and the
					// result is false.
					var omnicommProtocol =  portWire.CurrentProtocol as DpDiscreteOmnicomm;
					result = omnicommProtocol != null && omnicommProtocol.IsAirSensorDetect;
				}));

				return result;
		}

		/// <summary>
		/// Lets the port's current protocol fill in default values, then sends the whole wire
		/// table. Unlike the CAN and Omnicomm methods, it checks no protocol type and leaves
		/// ow9ec8bv4r unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaSetPortDefaultPreferences(int port)
		{
			DispatchState();

			var device = GetCurrentDevice() as ScoutDevice;

			if (device == null)
			{
				LogErrorMessage(Resources.TerminalIsNotConfigurable);
				return false;
			}

			var portWire = device.Wires[port];

			InvokeInUiThread(new Action(portWire.CurrentProtocol.EnterDefaultValuesIfNeed));

			return SendWireConfig(device.GetWireConfigTable());
		}


		/// <summary>
		/// Over a LocalConnect, the answer comes from a live GetTerminalSignature request.
		/// Otherwise it is read from the current device's WorkMode: Command, Work, Connected, Slave
		/// and Calibration count as connected, and every other mode, including Off and
		/// WaitingConnection, does not.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaCheckTerminalIsConnected()
		{
			DispatchState();

			d1PgGtpptL.Clear();

			//если подключились по rs, запросим сигнатуру
			if (OsQeHdn2uK is LocalConnect)
			{
				((LocalConnect)OsQeHdn2uK).SendConfiguration(ConfigurationTasksType.GetTerminalSignature, TerminalId, new byte[0]);

				return WaitCommandResult(ConfigurationTasksType.GetTerminalSignature, "", "", 5000);

			}

			var device = GetCurrentDevice();

			if (device == null)
				return false;

			switch (device.WorkMode)
			{
				case VirtualWorkMode.Command:
				case VirtualWorkMode.Work:
				case VirtualWorkMode.Connected:
				case VirtualWorkMode.Slave:
				case VirtualWorkMode.Calibration:
					return true;
				case VirtualWorkMode.Off:
				case VirtualWorkMode.WaitingConnection:
					return false;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns the version as five dot-separated parts (device type, hardware, bootloader,
		/// firmware and build), for example 3.2.1.15.420 for those values in that order, or an
		/// empty string when nothing is available. Over a LocalConnect it requests the signature
		/// and returns empty if that wait fails. It then requests upgrade info and network
		/// information, ignores those wait results, and formats S7Se4a0vkm. On other connections it
		/// formats the current ScoutDevice's SignatureSettings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string LuaGetTerminalVersion()
		{
			DispatchState();

			d1PgGtpptL.Clear();

			//если подключились по rs, запросим сигнатуру
			if (OsQeHdn2uK is LocalConnect)
			{

				((LocalConnect)OsQeHdn2uK).SendConfiguration(ConfigurationTasksType.GetTerminalSignature, TerminalId, new byte[0]);
				
				if (!WaitCommandResult(ConfigurationTasksType.GetTerminalSignature, "", "", 5000))
				{
					return "";
				}

				// d1PgGtpptL is cleared again before each further request in this sequence, as it
				// was before the first.
				d1PgGtpptL.Clear();


				//запрос апгрейда
				((LocalConnect)OsQeHdn2uK).SendCommand(TerminalId, (ushort)Command.UpgradeGetInfo, new byte[0]);
				WaitCommandResult(ConfigurationTasksType.GotCommand, "", "", 5000);

				d1PgGtpptL.Clear();

				//запрос информации о сети
				((LocalConnect)OsQeHdn2uK).SendCommand(TerminalId, (ushort)Command.GetNetworkInformation, new byte[0]);
				WaitCommandResult(ConfigurationTasksType.GotCommand, "", "", 5000);

			}
			else
			{
				var dev = GetCurrentDevice();
				if (dev == null)
				{
					return "";
				}

				var ScoutDev = dev as ScoutDevice;
				if (ScoutDev == null)
				{
					return "";
				}

				return string.Format("{0}.{1}.{2}.{3}.{4}", ScoutDev.SignatureSettings.DeviceType, ScoutDev.SignatureSettings.HardwareVersion, ScoutDev.SignatureSettings.BootloaderVersion, ScoutDev.SignatureSettings.FirmwareVersion, ScoutDev.SignatureSettings.BuildNum);
			}

			return S7Se4a0vkm != null ? string.Format("{0}.{1}.{2}.{3}.{4}",
				S7Se4a0vkm.DeviceType, S7Se4a0vkm.HardwareVersion,
				S7Se4a0vkm.BootloaderVersion, S7Se4a0vkm.FirmwareVersion,
				S7Se4a0vkm.BuildNumber) : "";
		}

		/// <summary>
		/// Asks a LocalConnect terminal for its id and waits up to 5000 for GetId. On any other
		/// connection it sends nothing and returns true, so SerialId may still be empty afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool GetSerialNumber()
		{
			d1PgGtpptL.Clear();

			if (OsQeHdn2uK is LocalConnect)
			{
				d1PgGtpptL.Clear();

				((LocalConnect)OsQeHdn2uK).SendConfiguration(ConfigurationTasksType.GetId, TerminalId, new byte[0]);
				return WaitCommandResult(ConfigurationTasksType.GetId, "", "", 5000);

			}
			return true;
		}

		/// <summary>
		/// Sends a MemoryClear pack of type Measures with no password hash and waits for
		/// GotCommand. The pack type number is used as the command code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaClearTestFlag()
		{
			DispatchState();

			var memoryClearPack = PacksFactory.Instance.CreatePack(PackType.MemoryClear) as MemoryClearPack;

			if (memoryClearPack == null)
				return false;

			memoryClearPack.IsClearPack = false;

			memoryClearPack.ClearType = MemoryClearPack.MemoryClearType.Measures;

			var buffer = new List<byte>();
			buffer.AddRange(BitConverter.GetBytes((ushort)memoryClearPack.Type));
			buffer.AddRange(memoryClearPack.GetDataBytes());
			d1PgGtpptL.Clear();

			OsQeHdn2uK.SendCommand(TerminalId, (ushort)memoryClearPack.Type, memoryClearPack.GetDataBytes().ToArray());

			return WaitCommandResult(ConfigurationTasksType.GotCommand, Properties.Resources.SetTester_SettingsSaved,
				Properties.Resources.SetTester_SettingsNotSaved, 5000);
		}

		/// <summary>
		/// Clears one memory area, chosen by casting memoryType to MemoryClearType and authorised
		/// by a hash of the password and the numeric serial id. A SerialId that is not a uint, such
		/// as an empty one, prints a red message with the raw id appended and returns false before
		/// anything is sent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaClearMemory(byte memoryType, string password)
		{
			DispatchState();

			var device = GetCurrentDevice() as ScoutDevice;

			if (device == null)
			{
				return false;
			}

			uint u;
			if (!uint.TryParse(device.SerialId, out u))
			{
				AddTextInformationMessage(System.Drawing.Color.Red, Resources.ClearSessionsMemoryError + device.SerialId);
				return false;
			}

			byte[] serialHash = CryptoHelper.CreateDevicePasswordHash(password, u);

			var memoryClearPack = PacksFactory.Instance.CreatePack(PackType.MemoryClear) as MemoryClearPack;

			if (memoryClearPack == null)
				return false;

			memoryClearPack.IsClearPack = false;

			memoryClearPack.ClearType = (MemoryClearPack.MemoryClearType)memoryType;

			memoryClearPack.PasswordHash = serialHash;

			var buffer = new List<byte>();
			buffer.AddRange(BitConverter.GetBytes((ushort)memoryClearPack.Type));
			buffer.AddRange(memoryClearPack.GetDataBytes());
			d1PgGtpptL.Clear();

			OsQeHdn2uK.SendCommand(TerminalId, (ushort)memoryClearPack.Type, memoryClearPack.GetDataBytes().ToArray());
			// Both messages name the cleared area through its localized string and end with a
			// closing quote character.
			var result = WaitCommandResult(ConfigurationTasksType.GotCommand, Properties.Resources.MemoryClear + MemoryClearTypeExtension.ToLozalizationString(memoryClearPack.ClearType) + "\"",
				Properties.Resources.MemoryClearFail + MemoryClearTypeExtension.ToLozalizationString(memoryClearPack.ClearType) + "\"", 5000);

			return result;
		}

		/// <summary>
		/// Sends a State pack that sets one sensor on a net port to 1 for true or 0 for false. The
		/// pack is stamped with the current local time, and its NetNumber is taken from uT7eCNfimF.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaSetDiscretePortValue(byte netPort, byte sensorNumber, bool value)
		{
			DispatchState();

			var statePack = PacksFactory.Instance.CreatePack(PackType.State) as StateBytePack;

			if (statePack == null)
				return false;

			statePack.DateTime = DateTime.Now;
			statePack.IsClearPack = false;
			statePack.IsSourceData = false;
			statePack.NetPort = netPort;
			statePack.SensorNumber = sensorNumber;
			statePack.NetNumber = uT7eCNfimF;
			statePack.State = (byte)(value ? 1 : 0);

			var buffer = new List<byte>();
			buffer.AddRange(BitConverter.GetBytes((ushort)statePack.Type));
			buffer.AddRange(statePack.GetDataBytes());
			d1PgGtpptL.Clear();

			OsQeHdn2uK.SendCommand(TerminalId, (ushort)statePack.Type, statePack.GetDataBytes().ToArray());

			return WaitCommandResult(ConfigurationTasksType.GotCommand, Properties.Resources.SetTester_SettingsSaved,
				Properties.Resources.SetTester_SettingsNotSaved, 5000);
		}

		/// <summary>
		/// Writes a typed value to one sensor. type is upper-cased and looked up by short unique
		/// name, a pack is created for that data type, and value is parsed to suit the pack class.
		/// Parse errors throw out of the method, since there is no try here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LuaSetPortValue(byte netPort, byte sensorNumber, string type, string value)
		{
			DispatchState();

			var dataType = Scout.Common.Enums.DataTypesWithCaption.GetDataTypeByShortUniqueName(type.ToUpper());

			if (dataType == null)
			{
				LogErrorMessage(Properties.Resources.DataTypeNotFoundError);
				return false;
			}

			var dataPack = ya7exL7wje.CreatePack(dataType.DataType) as DataPack;

			if (dataPack == null)
				return false;

			#region data

			// Only the branch matching the pack's class runs, and a pack of any other DataPack
			// class gets nothing from value. For a StateUShortPack, a value of 70000 makes
			// ushort.Parse throw an OverflowException.
			if (dataPack is StateBytePack)
				(dataPack as StateBytePack).State = byte.Parse(value);

			if (dataPack is StateIntPack)
				(dataPack as StateIntPack).State = int.Parse(value);

			if (dataPack is StateSBytePack)
				(dataPack as StateSBytePack).State = sbyte.Parse(value);

			if (dataPack is StateUIntPack)
				(dataPack as StateUIntPack).State = uint.Parse(value);

			if (dataPack is StateUShortPack)
				(dataPack as StateUShortPack).State = ushort.Parse(value);

			// Retransmit text is turned into bytes with code page 1251.
			if (dataPack is RetransmitPack)
				(dataPack as RetransmitPack).Data = Encoding.GetEncoding(1251).GetBytes(value);

			#endregion

			dataPack.DateTime = DateTime.Now;
			dataPack.IsClearPack = false;
			dataPack.IsSourceData = false;
			dataPack.NetPort = netPort;
			dataPack.SensorNumber = sensorNumber;
			dataPack.NetNumber = uT7eCNfimF;

			var buffer = new List<byte>();
			buffer.AddRange(BitConverter.GetBytes((ushort)dataPack.Type));
			buffer.AddRange(dataPack.GetDataBytes());
			d1PgGtpptL.Clear();

			OsQeHdn2uK.SendCommand(TerminalId, (ushort)dataPack.Type, dataPack.GetDataBytes().ToArray());

			return WaitCommandResult(ConfigurationTasksType.GotCommand, Properties.Resources.SetTester_SettingsSaved,
				Properties.Resources.SetTester_SettingsNotSaved, 5000);
		}

		/// <summary>
		/// включение звука на терминале
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LuaBeepOn()
		{
			// Uses a fixed pattern: two beeps of length 2000 with a pause of 1000, on port 6. The
			// wait outcome is discarded and exceptions are only logged, so the caller gets no
			// result.
			try
			{
				var beepPack = ya7exL7wje.CreatePack(PackType.Beep) as BeepPack;
				beepPack.BeepLength = 2000;
					beepPack.BeepsNumber = 2;
					beepPack.PauseLength = 1000;
					beepPack.Port = 6;

					d1PgGtpptL.Clear();


					OsQeHdn2uK.SendCommand(TerminalId, (ushort) beepPack.Type, beepPack.GetDataBytes().ToArray());
					WaitCommandResult(ConfigurationTasksType.GotCommand, Properties.Resources.OperationFinished,
						Properties.Resources.OperationFailed, 5000);
				}
			catch (Exception e)
			{
				LogErrorMessage(e);
			}
		}

		#region Работа с СМС

		/// <summary>
		/// отправка смс на терминал
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LuaSendSms(byte netPort, byte netNumber, byte sensorNumber, string phoneNumber, string text)
		{
			// The SMS pack goes out with status Send and the current local time as its send date.
			// As with the beep, the wait outcome is discarded and exceptions are only logged.
			try
			{
				var smsPack = ya7exL7wje.CreatePack(PackType.SMS) as SmsPack;
						smsPack.IsClearPack = false;
						smsPack.IsSourceData = false;
						smsPack.NetPort = netPort;
						smsPack.NetNumber = netNumber;
						smsPack.SensorNumber = sensorNumber;
						smsPack.PhoneNumber = phoneNumber;
						smsPack.Text = text;
						smsPack.Status = SmsPack.SmsStatus.Send;
						smsPack.SendDate = DateTime.Now;
						d1PgGtpptL.Clear();
						OsQeHdn2uK.SendCommand(TerminalId, (ushort)smsPack.Type, smsPack.GetDataBytes().ToArray());
						WaitCommandResult(ConfigurationTasksType.GotCommand, Resources.OperationFinished,
							Resources.OperationFailed, 5000);
				}
			catch (Exception e)
			{
				LogErrorMessage(e);
			}
		}
		#endregion

		#endregion

	}
}
