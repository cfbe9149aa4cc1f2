/*
 * Turns a device's binary wire (port) settings and main preferences into Wire and MainPreference
 * objects and back, in several layouts chosen by a parser version number. The readers skip a fixed
 * header and build one Wire per capability wire, with its protocol and sensors. A second pass then
 * fills port, protocol and sensor parameter values, because the blob stores every wire's
 * descriptor before any values. In versions 3 to 5, a parameter that fails to parse is recorded in
 * the out exception and reading goes on, so callers get partial results. The writers emit the
 * matching layouts and prefix the payload with a total length and a CRC16; the convert methods
 * move values to a new capability by name and type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Common.Converting.Bytes;
using Scout.Common.Enums;
using Scout.MT600.Crc;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.Common.Libraries.Converting.Bytes;
using System.IO;

namespace Scout.MT600.Configuration
{
	/// <summary>
	/// Holds no state of its own. Some writers fill null preference values on the objects they are
	/// given, and the calibration export stamps port and sensor indexes onto the sensors' tables.
	/// </summary>
	public static class DeviceSettings
	{

		/// <summary>
		/// Picks a layout by deviceCapability.ParserVersion. Versions 2 and 3 are parsed inline, 4
		/// and 5 are handed to their own methods, and any other value uses the legacy single-sensor
		/// layout. The out exception stays null on the version 2 and legacy paths, where parse
		/// failures are thrown rather than collected.
		/// </summary>
		public static List<Wire> ReadDeviceWireParameters(byte[] wireSettings, DeviceCapability deviceCapability, out Exception exception)
		{
			var hex = HexStringConverter.ToHexString(wireSettings);
			exception = null;

			var wires = new List<Wire>();
			switch (deviceCapability.ParserVersion)
			{
				// The six header bytes skipped below match, in size, what the version 2 writer
				// produces: its UInt16 length and UInt16 CRC prefix plus its UInt16 firmware
				// field. The blob has no per-block sizes, so every parameter must consume exactly
				// its own bytes or everything after it shifts.
				case 2:
					using (var bytesReader = new BytesReader(wireSettings))
					{
						//UInt16 - версия прошивки
						bytesReader.ReadUInt16();
						//UInt16 - Версия протокола, работы с сенсором, параметров.
						bytesReader.ReadUInt16();
						//UInt16 - номер последнего примененного файла конфигурации
						bytesReader.ReadUInt16();


						// Descriptors come in the capability's wire order, with no port id stored,
						// so the blob's wire order must match deviceCapability.Wires.
						foreach (var wireCapabilities in deviceCapability.Wires)
						{
							var wire = new Wire(wireCapabilities);

							//Байт - Выбранный порту протокол работы с датчиком.
							var protocol = (Protocols)bytesReader.ReadByte();

							// A protocol byte the wire does not support does not fail the read. It
							// falls back to a capability constructed for protocol value 0, whose
							// parameter and sensor lists then drive what is read for this wire.
							var protocolCapability =
								wire.SupportedProtocols.Exists(x => x.ProtocolType == protocol)
								? wire.SupportedProtocols.Find(x => x.ProtocolType == protocol)
								: new ProtocolCapabilities((Protocols)0x00);

							wire.ProtocolCapability = protocolCapability;

							// Any sensors the new Wire starts with are dropped, so the list holds
							// exactly the count stored in the blob.
							wire.Sensors.Clear();

							//Байт - количество датчиков на этом порту
							var sensorsCount = bytesReader.ReadByte();
							// The count is a single byte, so there are at most 255 sensors; each
							// stores a two-byte type, and Number is the sensor's index within its
							// wire.
							for (var i = 0; i < sensorsCount; i++)
							{
								//UInt16- тип датчика
								var sensorDataType = (DataType)bytesReader.ReadUInt16();
								// The sensor's Parameters list, derived from the protocol's
								// supported sensors and this type, decides how many values the
								// second pass reads for it.
								var sensor = new Sensor(protocolCapability.SupportedSensors, sensorDataType);
								sensor.Number = (byte)i;
								wire.Sensors.Add(sensor);
							}

							wires.Add(wire);
						}


						// Values start only after all descriptors. Example: two wires with one and
						// two sensors take 4 and 6 descriptor bytes after the header, then come
						// wire one's protocol values, wire one's sensor values, then wire two's.
						foreach (var wire in wires)
						{
							wire.ProtocolParameters.Clear();

							//Параметры протоколе работы с датчиком 
							foreach (var portParameterType in wire.ProtocolCapability.Parameters)
							{
								// The Parameter constructor consumes that type's bytes from the
								// shared reader, so the order of ProtocolCapability.Parameters is
								// the read order.
								wire.ProtocolParameters.Add(new Parameter(bytesReader, portParameterType, deviceCapability));
							}
							foreach (var parameter in wire.Sensors.SelectMany(sensor => sensor.Parameters))
							{
								parameter.Read(bytesReader, deviceCapability);
							}
						}
						return wires;
					}
				// Same header and descriptor section as version 2, but the value section adds port
				// parameters ahead of protocol parameters, and each read is wrapped so one bad
				// value does not stop the rest. An empty blob returns an empty list with no error.
				case 3:
					if (wireSettings.Length == 0) return wires;

					using (var bytesReader = new BytesReader(wireSettings))
					{


						//UInt16 - версия прошивки
						bytesReader.ReadUInt16();
						//UInt16 - Версия протокола, работы с сенсором, параметров.
						bytesReader.ReadUInt16();
						//UInt16 - номер последнего примененного файла конфигурации
						bytesReader.ReadUInt16();


						foreach (var wireCapabilities in deviceCapability.Wires)
						{
							var wire = new Wire(wireCapabilities);

							//Байт - Выбранный порту протокол работы с датчиком.
							var protocol = (Protocols)bytesReader.ReadByte();

							var protocolCapability =
								wire.SupportedProtocols.Exists(x => x.ProtocolType == protocol)
								? wire.SupportedProtocols.Find(x => x.ProtocolType == protocol)
								: new ProtocolCapabilities((Protocols)0x00);

							wire.ProtocolCapability = protocolCapability;

							wire.Sensors.Clear();

							//Байт - количество датчиков на этом порту
							var sensorsCount = bytesReader.ReadByte();
							for (var i = 0; i < sensorsCount; i++)
							{
								//UInt16- тип датчика
								var sensorDataType = (DataType)bytesReader.ReadUInt16();
								var sensor = new Sensor(protocolCapability.SupportedSensors, sensorDataType);
								sensor.Number = (byte)i;
								wire.Sensors.Add(sensor);
							}

							wires.Add(wire);
						}


						foreach (var wire in wires)
						{

							// Only port parameters that list no protocols (apply to all) or list
							// the wire's chosen protocol are stored. The version 3 writer applies
							// the same filter, which keeps both sides aligned.
							wire.PortParameters.Clear();

							//Параметры работы с портом 
							foreach (var wireParameter in wire.SupportedParameters.Where(portParam => portParam.SupportedProtocols.Count == 0 || portParam.SupportedProtocols.Contains(wire.Protocol)))
							{
								// After a failed read, the shared reader stays wherever the
								// failing parameter stopped, and the next parameter is read from
								// that position.
								try
								{
									wire.PortParameters.Add(new Parameter(bytesReader, wireParameter, deviceCapability));
								}
								catch (Exception e)
								{
									// The outer exception names the parameter. The inner one
									// carries the wire name, protocol, caught exception, device
									// type and firmware version as format arguments.
									var parsingException = new Exception(string.Format(LocalizedStrings.LOCSTRFRM_WireParameterParsingError2, wireParameter), new Exception(string.Format(LocalizedStrings.LOCSTRFRM_SensorParametersParsingError, wire.Name, wire.Protocol, e, deviceCapability.DeviceType, deviceCapability.FirmwareVersion), e));
									// Errors accumulate. The first is kept as is; each later one
									// becomes a MulticastNotSupportedException whose message is
									// the full text of all errors so far and whose inner exception
									// is the new error.
									exception = exception == null ? parsingException : new MulticastNotSupportedException(exception.ToString(), parsingException);
								}
							}

							wire.ProtocolParameters.Clear();

							//Параметры протоколе работы с датчиком 
							foreach (var portParameterType in wire.ProtocolCapability.Parameters)
							{
								try
								{
									wire.ProtocolParameters.Add(new Parameter(bytesReader, portParameterType, deviceCapability));
								}
								catch (Exception e)
								{
									var parsingException = new Exception(string.Format(LocalizedStrings.LOCSTRFRM_WireParameterParsingError2, portParameterType), new Exception(string.Format(LocalizedStrings.LOCSTRFRM_SensorParametersParsingError, wire.Name, wire.Protocol, e, deviceCapability.DeviceType, deviceCapability.FirmwareVersion), e));
									exception = exception == null ? parsingException : new MulticastNotSupportedException(exception.ToString(), parsingException);
								}
							}

							// Sensor values follow the wire's own protocol values, sensor by
							// sensor, in the order the descriptors listed them.
							foreach (var sensor in wire.Sensors)
							{
								foreach (var parameter in sensor.Parameters)
								{
									try
									{
										parameter.Read(bytesReader, deviceCapability);
									}
									catch (Exception e)
									{
										var parsingException = new Exception(string.Format(LocalizedStrings.LOCSTRFRM_WireParameterParsingError2, parameter), new Exception(string.Format(LocalizedStrings.LOCSTRFRM_SensorParamParsingError, wire.Name, wire.Protocol, sensor.DataType, e, deviceCapability.DeviceType, deviceCapability.FirmwareVersion), e));
										exception = exception == null ? parsingException : new MulticastNotSupportedException(exception.ToString(), parsingException);
									}
								}
							}

						}

						return wires;
					}

				case 4:
					return ReadDeviceWireParametersVersion4(wireSettings, deviceCapability, out exception);
				case 5:
					return ReadDeviceWireParametersVersion5(wireSettings, deviceCapability, out exception);
				// The legacy layout has a four-byte header; a blob shorter than that returns an
				// empty list. Each wire stores a protocol byte, one UInt16 sensor type and a byte
				// count of stored parameter values, so every wire gets exactly one sensor.
				default:
					if (wireSettings.Length < 4) return wires;

					using (var reader = new BytesReader(wireSettings))
					{
						//UInt16 - версия прошивки
						reader.ReadUInt16();
						//UInt16 - Версия протокола, работы с сенсором, параметров. //version
						reader.ReadUInt16();

						// The counts are kept from the descriptor pass because the values are read
						// only after all descriptors.
						var portParametersCounts = new List<byte>();

						foreach (var supportedWireSettings in deviceCapability.Wires)
						{
							//Выбранный порту протокол работы с датчиком.
							var wire = new Wire(supportedWireSettings);
							var protocol = (Protocols)reader.ReadByte();
							var type = (DataType)reader.ReadUInt16();

							var protocolCapability = wire.SupportedProtocols.Exists(x => x.ProtocolType == protocol)
								? wire.SupportedProtocols.Find(x => x.ProtocolType == protocol)
								: new ProtocolCapabilities((Protocols)0x00);
							wire.ProtocolCapability = protocolCapability;

							wire.Sensors.Clear();
							// If the stored type is not among the protocol's supported sensors,
							// the first supported sensor's type is used instead. If that list is
							// empty, the stored type is kept.
							var sensorType = type;
							if (!protocolCapability.SupportedSensors.Exists(x => x.DataType.DataType == sensorType))
							{
								if (protocolCapability.SupportedSensors.Count > 0)
									sensorType = protocolCapability.SupportedSensors[0].DataType.DataType;
							}
							wire.Sensors.Add(new Sensor(protocolCapability.SupportedSensors, sensorType));

							portParametersCounts.Add(reader.ReadByte());
							wires.Add(wire);
						}

						for (var i = 0; i < wires.Count; i++)
						{
							// Only indices below both the stored count and the sensor's parameter
							// count are read; stored entries beyond the sensor's parameter list
							// are not consumed.
							for (byte j = 0; j < portParametersCounts[i]; j++)
							{
								if (wires[i].Sensors[0].Parameters.Count > j)
									wires[i].Sensors[0].Parameters[j].Read(reader, deviceCapability);
							}
						}

					}
					return wires;

			}

		}

		//Для этой версии важно, чтобы не менялись порядки датчиков и параметров в конфигурациях в т/ч, где параметр является таковым в любой конфигурации каждого порта
		public static List<Wire> ReadDeviceWireParametersVersion4(byte[] wireSettings, DeviceCapability deviceCapability, out Exception exception)
		{
			// Layout: a five-byte header, a UInt16-sized descriptor block, then per-wire parameter
			// blocks. The header is, in size, the writer's length and CRC prefix plus its firmware
			// byte. Each descriptor entry is port id, protocol byte, sensor count and one UInt16
			// per sensor. Each per-wire section is port id, a port block, a protocol block and one
			// block per sensor, each block with a one-byte length prefix.
			exception = null;
			var wires = new List<Wire>();

			if (wireSettings.Length == 0) return wires;

			using (var reader = new BytesReader(wireSettings))
			{


				//UInt16 - версия прошивки
				reader.ReadUInt16();
				//UInt16 - Версия протокола, работы с сенсором, параметров. //version
				reader.ReadUInt16();
				reader.ReadByte();	// номер последнего примененного файла конфигурации

				// Maps each port id not found in the capability to the sensor count read from its
				// descriptor. This lets the parameter pass skip that port's blocks and still run
				// once per port present in the blob.
				var skippedSensors = new Dictionary<byte, byte>();
				ushort supportedProfotolsSize = reader.ReadUInt16();
				byte[] supportedProfotols = reader.ReadBytes(supportedProfotolsSize);

				using (var supportedProfotolsStream = new MemoryStream(supportedProfotols))
				{
					using (var supportedProfotolsReader = new BinaryReader(supportedProfotolsStream))
					{
						// Runs once per capability wire, whatever the descriptor block's length,
						// reading one entry per iteration from the separate block reader.
						for (int i = 0; i < deviceCapability.Wires.Count; i++)
						{

							//Выбранный порту протокол работы с датчиком.
							byte portId = supportedProfotolsReader.ReadByte();
							// When descriptionWire is null the error is recorded and the entry is
							// skipped.
							var descriptionWire = deviceCapability.Wires.FirstOrDefault(x => x.NetNumber == portId);
							if (descriptionWire == null)
							{
								Exception ex = new Exception(string.Format("Не удалось десериализовать настройки канала '{0}'", portId));
								exception = exception == null ? ex : new MulticastNotSupportedException(exception.ToString(), ex);
								// Skips the protocol byte, remembers the sensor count, and skips
								// two bytes per sensor type. Example: a count of 3 skips 6 bytes,
								// leaving the block reader at the next entry.
								supportedProfotolsReader.ReadByte();
								skippedSensors[portId] = supportedProfotolsReader.ReadByte();
								supportedProfotolsReader.ReadBytes(skippedSensors[portId] * 2);
								continue;
							}

							var wire = new Wire(descriptionWire);
							var protocol = (Protocols)supportedProfotolsReader.ReadByte();

							var protocolCapability = wire.SupportedProtocols.Exists(x => x.ProtocolType == protocol)
								? wire.SupportedProtocols.Find(x => x.ProtocolType == protocol)
								: new ProtocolCapabilities((Protocols)0x00);
							wire.ProtocolCapability = protocolCapability;

							wire.Sensors.Clear();
							byte sensorsCount = supportedProfotolsReader.ReadByte();
							for (int n = 0; n < sensorsCount; n++)
							{
								var dataType = (DataType)supportedProfotolsReader.ReadUInt16();
								var sensor = new Sensor(protocolCapability.SupportedSensors, dataType);
								sensor.Number = (byte)n;
								wire.Sensors.Add(sensor);
							}


							wires.Add(wire);
						}
					}
				}

				// Parameter blocks are matched to wires by NetNumber, not by position. Their order
				// therefore may differ from the protocol block, but there must be exactly one
				// block per wire. The blocks of a wire skipped above are read past; after any
				// other unknown id the following reads go out of step.
				for (var i = 0; i < wires.Count + skippedSensors.Count; i++)
				{
					// As with the wire lookup above, an unknown id here records an error.
					byte portId = reader.ReadByte();
					// Blocks are matched by port id, so a wire whose descriptor was skipped has no
					// Wire here and falls into the branch below.
					var wire = wires.FirstOrDefault(x => x.NetNumber == portId);
					if (wire == null)
					{
						Exception ex = new Exception(string.Format("Не удалось десериализовать параметры канала '{0}'", portId));
						exception = exception == null ? ex : new MulticastNotSupportedException(exception.ToString(), ex);
						// A skipped port has a port block, a protocol block and one block per
						// sensor. Example: 3 sensors give 5 blocks, each skipped by reading its
						// length byte and then that many bytes.
						for (var n = 0; skippedSensors.ContainsKey(portId) && n < skippedSensors[portId] + 2; n++)
							reader.ReadBytes(reader.ReadByte());
						continue;
					}

					#region Параматры работы с портом

					wire.PortParameters.Clear();

					// Each block is parsed through its own BinaryReader over a copied slice. A
					// parameter that reads too few or too many bytes affects only its own block,
					// because the outer reader is already past it.
					byte portParametersSize = reader.ReadByte();
					byte[] portParameters = reader.ReadBytes(portParametersSize);

					using (var supportedProfotolsStream = new MemoryStream(portParameters))
					{
						using (var supportedProfotolsReader = new BinaryReader(supportedProfotolsStream))
						{
							foreach (var wireParameter in wire.SupportedParameters.Where(portParam => portParam.SupportedProtocols.Count == 0 || portParam.SupportedProtocols.Contains(wire.Protocol)))
							{
								try
								{
									wire.PortParameters.Add(new Parameter(supportedProfotolsReader, wireParameter, deviceCapability));
								}
								catch (Exception e)
								{
									var parsingException = new Exception(string.Format("Ошибка пробразования параметра канала '{0}({1}) по протоколу  {2}  Версия конфигурации '{3}' Версия прошивки '{4}', параметр '{5}'", wire.Name, wire.Protocol, e, deviceCapability.DeviceType, deviceCapability.FirmwareVersion, wireParameter.Tip), e);
									exception = exception == null ? parsingException : new MulticastNotSupportedException(exception.ToString(), parsingException);
								}
							}
						}
					}
					#endregion

					#region Параметры протоколе работы с датчиком

					// The length prefix is one byte, so a protocol block holds at most 255 bytes.
					byte protocolParametersSize = reader.ReadByte();
					byte[] protocolParameters = reader.ReadBytes(protocolParametersSize);

					wire.ProtocolParameters.Clear();

					using (var protocolParametersStream = new MemoryStream(protocolParameters))
					{
						using (var protocolParametersReader = new BinaryReader(protocolParametersStream))
						{
							foreach (var portParameterType in wire.ProtocolCapability.Parameters)
							{
								try
								{
									wire.ProtocolParameters.Add(new Parameter(protocolParametersReader, portParameterType, deviceCapability));
								}
								catch (Exception e)
								{
									var parsingException = new Exception(string.Format("Ошибка пробразования параметра канала '{0}'({1}) по протоколу {2}  Версия конфигурации '{3}' Версия прошивки '{4}', параметр '{5}'", wire.Name, wire.Protocol, e, deviceCapability.DeviceType, deviceCapability.FirmwareVersion, portParameterType.Tip), e);
									exception = exception == null ? parsingException : new MulticastNotSupportedException(exception.ToString(), parsingException);
								}
							}
						}
					}

					#endregion

					#region парамтеры для датчика

					// One block per sensor, in wire.Sensors order, which follows the descriptor
					// order read above.
					foreach (var sensor in wire.Sensors)
					{
						byte parametersSize = reader.ReadByte();
						byte[] parameters = reader.ReadBytes(parametersSize);

						using (var parametersStream = new MemoryStream(parameters))
						{
							using (var parameterReader = new BinaryReader(parametersStream))
							{
								foreach (Parameter p in sensor.Parameters)
								{
									try
									{
										p.Read(parameterReader, deviceCapability);
									}
									catch (Exception e)
									{
										var parsingException = new Exception(string.Format(LocalizedStrings.LOCSTRFRM_SensorParamParsingError, wire.Name, wire.Protocol, sensor.DataType, e, deviceCapability.DeviceType, deviceCapability.FirmwareVersion), e);
										exception = exception == null ? parsingException : new MulticastNotSupportedException(exception.ToString(), parsingException);
									}
								}
							}
						}
					}
					#endregion
				}
			}

			return wires;
		}
		//for version 5 stores sizes as UInt16
		public static List<Wire> ReadDeviceWireParametersVersion5(byte[] wireSettings, DeviceCapability deviceCapability, out Exception exception)
		{
			// Same structure and error handling as version 4: a five-byte header, a UInt16-sized
			// descriptor block, and per-wire sections keyed by port id. Every per-wire block
			// length prefix is two bytes here, allowing blocks up to 65535 bytes.
			exception = null;
			var wires = new List<Wire>();

			if (wireSettings.Length == 0) return wires;

			using (var reader = new BytesReader(wireSettings))
			{


				//UInt16 - версия прошивки
				reader.ReadUInt16();
				//UInt16 - Версия протокола, работы с сенсором, параметров. //version
				reader.ReadUInt16();
				reader.ReadByte();	// номер последнего примененного файла конфигурации

				// Keyed by unknown port id, holding that port's descriptor sensor count. It is
				// used to skip the port's blocks and to extend the block loop's count.
				var skippedSensors = new Dictionary<byte, byte>();
				ushort supportedProfotolsSize = reader.ReadUInt16();
				byte[] supportedProfotols = reader.ReadBytes(supportedProfotolsSize);

				using (var supportedProfotolsStream = new MemoryStream(supportedProfotols))
				{
					using (var supportedProfotolsReader = new BinaryReader(supportedProfotolsStream))
					{
						for (int i = 0; i < deviceCapability.Wires.Count; i++)
						{

							//Выбранный порту протокол работы с датчиком.
							byte portId = supportedProfotolsReader.ReadByte();
							var descriptionWire = deviceCapability.Wires.FirstOrDefault(x => x.NetNumber == portId);
							if (descriptionWire == null)
							{
								Exception ex = new Exception(string.Format("Не удалось десериализовать настройки канала '{0}'", portId));
								exception = exception == null ? ex : new MulticastNotSupportedException(exception.ToString(), ex);
								supportedProfotolsReader.ReadByte();
								skippedSensors[portId] = supportedProfotolsReader.ReadByte();
								supportedProfotolsReader.ReadBytes(skippedSensors[portId] * 2);
								continue;
							}

							var wire = new Wire(descriptionWire);
							var protocol = (Protocols)supportedProfotolsReader.ReadByte();

							var protocolCapability = wire.SupportedProtocols.Exists(x => x.ProtocolType == protocol)
								? wire.SupportedProtocols.Find(x => x.ProtocolType == protocol)
								: new ProtocolCapabilities((Protocols)0x00);
							wire.ProtocolCapability = protocolCapability;

							wire.Sensors.Clear();
							byte sensorsCount = supportedProfotolsReader.ReadByte();
							for (int n = 0; n < sensorsCount; n++)
							{
								var dataType = (DataType)supportedProfotolsReader.ReadUInt16();
								var sensor = new Sensor(protocolCapability.SupportedSensors, dataType);
								sensor.Number = (byte)n;
								wire.Sensors.Add(sensor);
							}


							wires.Add(wire);
						}
					}
				}

				// Runs once for each known wire and each distinct unknown port id, since
				// skippedSensors holds one entry per id.
				for (var i = 0; i < wires.Count + skippedSensors.Count; i++)
				{
					byte portId = reader.ReadByte();
					var wire = wires.FirstOrDefault(x => x.NetNumber == portId);
					if (wire == null)
					{
						Exception ex = new Exception(string.Format("Не удалось десериализовать параметры канала '{0}'", portId));
						exception = exception == null ? ex : new MulticastNotSupportedException(exception.ToString(), ex);
						// Skips port, protocol and per-sensor blocks (sensor count plus 2 blocks),
						// each by its two-byte length. An unknown id without a descriptor entry
						// skips nothing.
						for (var n = 0; skippedSensors.ContainsKey(portId) && n < skippedSensors[portId] + 2; n++)
							reader.ReadBytes(reader.ReadUInt16());
						continue;
					}

					#region Параматры работы с портом

					wire.PortParameters.Clear();

					// The port block is parsed through its own reader over the slice, so a bad
					// value cannot shift the protocol or sensor blocks.
					ushort portParametersSize = reader.ReadUInt16();
					byte[] portParameters = reader.ReadBytes(portParametersSize);

					using (var supportedProfotolsStream = new MemoryStream(portParameters))
					{
						using (var supportedProfotolsReader = new BinaryReader(supportedProfotolsStream))
						{
							foreach (var wireParameter in wire.SupportedParameters.Where(portParam => portParam.SupportedProtocols.Count == 0 || portParam.SupportedProtocols.Contains(wire.Protocol)))
							{
								try
								{
									wire.PortParameters.Add(new Parameter(supportedProfotolsReader, wireParameter, deviceCapability));
								}
								catch (Exception e)
								{
									var parsingException = new Exception(string.Format("Ошибка пробразования параметра канала '{0}'({1}) по протоколу  {2}  Версия конфигурации '{3}' Версия прошивки '{4}', параметр '{5}'", wire.Name, wire.Protocol, e, deviceCapability.DeviceType, deviceCapability.FirmwareVersion, wireParameter.Tip), e);
									exception = exception == null ? parsingException : new MulticastNotSupportedException(exception.ToString(), parsingException);
								}
							}
						}
					}
					#endregion

					#region Параметры протоколе работы с датчиком

					ushort protocolParametersSize = reader.ReadUInt16();
					byte[] protocolParameters = reader.ReadBytes(protocolParametersSize);

					wire.ProtocolParameters.Clear();

					using (var protocolParametersStream = new MemoryStream(protocolParameters))
					{
						using (var protocolParametersReader = new BinaryReader(protocolParametersStream))
						{
							foreach (var portParameterType in wire.ProtocolCapability.Parameters)
							{
								try
								{
									wire.ProtocolParameters.Add(new Parameter(protocolParametersReader, portParameterType, deviceCapability));
								}
								catch (Exception e)
								{
									var parsingException = new Exception(string.Format("Ошибка пробразования параметра канала '{0}'({1}) по протоколу {2}  Версия конфигурации '{3}' Версия прошивки '{4}', параметр '{5}'", wire.Name, wire.Protocol, e, deviceCapability.DeviceType, deviceCapability.FirmwareVersion, portParameterType.Tip), e);
									exception = exception == null ? parsingException : new MulticastNotSupportedException(exception.ToString(), parsingException);
								}
							}
						}
					}

					#endregion

					#region парамтеры для датчика

					// Each sensor's values come from its own sized block, read in the wire's
					// sensor order.
					foreach (var sensor in wire.Sensors)
					{
						ushort parametersSize = reader.ReadUInt16();
						byte[] parameters = reader.ReadBytes(parametersSize);

						using (var parametersStream = new MemoryStream(parameters))
						{
							using (var parameterReader = new BinaryReader(parametersStream))
							{
								foreach (Parameter p in sensor.Parameters)
								{
									try
									{
										p.Read(parameterReader, deviceCapability);
									}
									catch (Exception e)
									{
										var parsingException = new Exception(string.Format(LocalizedStrings.LOCSTRFRM_SensorParamParsingError, wire.Name, wire.Protocol, sensor.DataType, e, deviceCapability.DeviceType, deviceCapability.FirmwareVersion), e);
										exception = exception == null ? parsingException : new MulticastNotSupportedException(exception.ToString(), parsingException);
									}
								}
							}
						}
					}
					#endregion
				}
			}

			return wires;
		}


		/// <summary>
		/// Builds wires in the new capability's order and matches old wires by Name. A wire with no
		/// old match keeps what its constructor gave. Port parameters are rebuilt from every
		/// supported parameter, with no protocol filter. Each takes the old value whose parameter
		/// has the same name and type, else the default. A value that cannot be applied falls back
		/// to the default and is recorded in mainException.
		/// </summary>
		public static List<Wire> ConvertWireParameters(List<Wire> oldWireSettings, DeviceCapability oldDeviceCapability, DeviceCapability newDeviceCapability, out Exception mainException)
		{
			mainException = null;
			var list = new List<Wire>();
			for (var i = 0; i < newDeviceCapability.Wires.Count; i++)
			{
				var newDeviceCapabilityWire = newDeviceCapability.Wires[i];
				var wire = new Wire(newDeviceCapabilityWire);
				var oldwire = oldWireSettings.FirstOrDefault(x => x.Name == wire.Name);
				if (oldwire != null)
				{
					wire.PortParameters.Clear();

					foreach (var wireParameter in wire.SupportedParameters)
					{
						var oldParameter = oldwire.PortParameters.FirstOrDefault(x => x.Type.Name == wireParameter.Name && x.Type.Type == wireParameter.Type);
						Parameter value;
						try
						{
							value = new Parameter(wireParameter, oldParameter != null ? oldParameter.Value : wireParameter.DefaultValue);
						}
						catch (Exception e)
						{
							// Errors chain as plain exceptions: the message is the previous
							// error's full text and the inner exception is the new one.
							mainException = mainException == null ? new Exception(LocalizedStrings.LOCSTRFRM_ConstructingNewSettingException, e) : new Exception(mainException.ToString(), e);
							value = new Parameter(wireParameter, wireParameter.DefaultValue);
						}
						wire.PortParameters.Add(value);
					}

					// The old protocol is kept only if the new wire supports it. Otherwise
					// protocol parameters and sensors stay as the Wire constructor set them.
					var oldWireProtocolCapabilities = newDeviceCapabilityWire.SupportedProtocols.FirstOrDefault(x => x.ProtocolType == oldwire.Protocol);
					if (oldWireProtocolCapabilities != null)
					{
						wire.ProtocolCapability = oldWireProtocolCapabilities;

						wire.ProtocolParameters.Clear();

						foreach (var protocolParam in wire.ProtocolCapability.Parameters)
						{
							// Old protocol values move over by matching parameter name and type.
							// Values of a different type are not carried over, and the default is
							// used.
							var oldParameter = oldwire.ProtocolParameters.FirstOrDefault(x => x.Type.Name == protocolParam.Name && x.Type.Type == protocolParam.Type);
							Parameter value;
							try
							{
								value = new Parameter(protocolParam, oldParameter == null ? protocolParam.DefaultValue : oldParameter.Value);
							}
							catch (Exception e)
							{
								mainException = mainException == null ? new Exception(LocalizedStrings.LOCSTRFRM_ConstructingNewSettingException, e) : new Exception(mainException.ToString(), e);
								value = new Parameter(protocolParam, protocolParam.DefaultValue);
							}
							wire.ProtocolParameters.Add(value);
						}

						wire.Sensors.Clear();

						var n = 0;
						// Only sensors whose type the new protocol supports are kept. n renumbers
						// them without gaps. Example: old sensors A, B and C with B unsupported
						// become A=0 and C=1.
						foreach (var sensor in oldwire.Sensors)
						{
							var oldSensorCapability = wire.ProtocolCapability.SupportedSensors.FirstOrDefault(x => x.DataType == sensor.DataType);
							if (oldSensorCapability != null)
							{
								var newSensor = new Sensor(oldWireProtocolCapabilities.SupportedSensors, sensor.DataType);
								newSensor.Number = (byte)n;
								foreach (var parameter in newSensor.Parameters)
								{
									var oldSensorParameter = sensor.Parameters.FirstOrDefault(x => x.Type.Name == parameter.Type.Name && x.Type.Type == parameter.Type.Type);
									if (oldSensorParameter != null)
									{
										try
										{
											// If the old value cannot be assigned, the new sensor
											// keeps its initial value and the error is chained.
											parameter.Value = oldSensorParameter.Value;
										}
										catch (Exception e)
										{
											mainException = mainException == null ? new Exception(LocalizedStrings.LOCSTRFRM_ConstructingNewSettingException, e) : new Exception(mainException.ToString(), e);
										}
									}
								}
								wire.Sensors.Add(newSensor);
								n++;
							}
						}
					}
				}
				list.Add(wire);
			}



			return list;
		}


		/// <summary>
		/// Versions 4 and 5 use the grouped layout. Otherwise the four header bytes skipped match,
		/// in size, the writer's length and CRC prefix, and preferences are read back to back in
		/// capability order, with no ids or sizes. A failed preference gets its default value and
		/// reading continues. A failure outside that loop sets the error and returns the
		/// preferences read so far.
		/// </summary>
		public static List<MainPreference> ReadMainPreferences(byte[] settings, DeviceCapability deviceCapability, out Exception exeption)
		{
			if (deviceCapability.ParserVersion == 4 || deviceCapability.ParserVersion == 5) return ReadMainPreferencesForVersion4(settings, deviceCapability, out exeption);
			var prefs = new List<MainPreference>();
			exeption = null;
			try
			{
				using (var reader = new BytesReader(settings))
				{
					//UInt16 - Версия прошивки устройства
					reader.ReadInt16();
					//UInt16 - Версия файла конфигурации
					reader.ReadInt16();
					foreach (var typeOfPref in deviceCapability.MainPreferences)
					{
						var pref = new MainPreference(typeOfPref);
						try
						{
							pref.Read(reader);
						}
						catch (Exception ex)
						{
							// This assignment replaces any earlier preference error, so only the
							// latest one is reported.
							exeption = new Exception(string.Format("не удалось прочитать настройку '{0}'", pref), ex);

							pref.Value = typeOfPref.DefaultValue;
						}
						prefs.Add(pref);
					}
				}
			}
			catch (Exception ex)
			{
				exeption = ex;
			}
			return prefs;
		}

		/// <summary>
		/// Builds one preference per new capability entry. It takes the value of the first old
		/// preference with the same name, and only if that preference also has the same Type. Other
		/// preferences keep their constructor value, and a value that fails to assign is chained
		/// into mainException.
		/// </summary>
		public static List<MainPreference> ConvertMainPreferences(List<MainPreference> oldPreferences, DeviceCapability oldDeviceCapability, DeviceCapability newDeviceCapability, out Exception mainException)
		{
			mainException = null;
			var prefs = new List<MainPreference>();
			foreach (var newPref in newDeviceCapability.MainPreferences)
			{
				var apref = new MainPreference(newPref);
				var oldPref = oldPreferences.FirstOrDefault(x => x.Type.Name == apref.Type.Name);
				if (oldPref != null && oldPref.Type.Type == apref.Type.Type)
				{
					try
					{
						apref.Value = oldPref.Value;
					}
					catch (Exception e)
					{
						mainException = mainException == null ? new Exception(LocalizedStrings.LOCSTRFRM_ErrorRewriteAppSetting, e) : new Exception(mainException.ToString(), e);
					}
				}
				prefs.Add(apref);
			}

			return prefs;
		}
		/// <summary>
		/// Layout after a five-byte header: one section per group, each a group id byte, a UInt16
		/// size and then entries of a preference id byte plus the value. Groups and entries may
		/// appear in any order, but the loop counts come from the capability. An unknown group id
		/// throws, and the outer catch replaces any collected errors with that exception.
		/// </summary>
		public static List<MainPreference> ReadMainPreferencesForVersion4(byte[] settings, DeviceCapability deviceCapability, out Exception exeption)
		{
			var prefs = new List<MainPreference>();
			exeption = null;
			try
			{
				using (var reader = new BytesReader(settings))
				{

					//UInt16 - Версия прошивки устройства
					reader.ReadInt16();
					//UInt16 - Версия файла конфигурации
					reader.ReadInt16();
					reader.ReadByte();	// номер последнего примененного файла конфигурации

					// Groups the capability's preference types by group id, which gives both the
					// expected number of group sections and the ids accepted in each.
					Dictionary<byte, List<MainPreferenceType>> Groups = new Dictionary<byte, List<MainPreferenceType>>();
					foreach (var typeOfPref in deviceCapability.MainPreferences)
					{
						if (!Groups.ContainsKey(typeOfPref.Group.Id))
							Groups.Add(typeOfPref.Group.Id, new List<MainPreferenceType>() { typeOfPref });
						else
							Groups[typeOfPref.Group.Id].Add(typeOfPref);
					}

					for (int i = 0; i < Groups.Keys.Count; i++)
					{
						byte groupID = reader.ReadByte();
						if (!Groups.ContainsKey(groupID)) throw new ArgumentException("невозможно десериализовать настойки");
						ushort grSize = reader.ReadUInt16();
						var grSettings = reader.ReadBytes(grSize);
						using (MemoryStream stream = new MemoryStream(grSettings))
						{
							using (BinaryReader grSettingsReader = new BinaryReader(stream))
							{
								// Reads as many entries as the capability's group has, and finds
								// each entry's type by its stored id.
								for (int j = 0; j < Groups[groupID].Count; j++)
								{
									var prefId = grSettingsReader.ReadByte();
									var typeOfPref = Groups[groupID].FirstOrDefault(x => x.Id == prefId);
									if (typeOfPref == null)
									{
										Exception ex = new Exception(string.Format("Не найдена настройка '{0}' в группе '{1}'", prefId, groupID));
										exeption = exeption == null ? ex : new MulticastNotSupportedException(exeption.ToString(), ex);
									}

									var pref = new MainPreference(typeOfPref);
									try
									{
										// Each group is read from its own slice, so a preference
										// that misreads affects only the rest of its group.
										pref.Read(grSettingsReader);
									}
									catch (Exception ex)
									{
										var parsingException = new Exception(string.Format("не удалось прочитать настройку '{0}'", pref), ex);

										exeption = exeption == null ? parsingException : new MulticastNotSupportedException(exeption.ToString(), parsingException);
										if (typeOfPref != null)
											pref.Value = typeOfPref.DefaultValue;
									}
									prefs.Add(pref);
								}
							}
						}

					}
				}
			}
			catch (Exception ex)
			{
				exeption = ex;
			}
			return prefs;
		}

		/// <summary>
		/// Parses the whole calibration blob and returns the table of the last port item whose Port
		/// equals portNumer. With no match it returns an empty dictionary.
		/// </summary>
		public static Dictionary<int, int> GetCalibrationTable(byte[] calibrationTableData, int portNumer)
		{
			var table = new Dictionary<int, int>();
			var calibrationTable = new CalibrationTable();
			using (var ms = new MemoryStream(calibrationTableData))
			{
				using (var reader = new BinaryReader(ms))
				{
					calibrationTable.ReadFromStream(reader);
				}
			}
			foreach (var calibrationTableItem in calibrationTable.PortItems)
			{
				if (calibrationTableItem.Port == portNumer)
				{
					table = calibrationTableItem.CalibrationTable;
				}
			}
			return table;
		}

		/// <summary>
		/// Versions 4 and 5 use the grouped writer. Otherwise preferences are written back to back
		/// in list order, and null values are first replaced with their defaults on the caller's
		/// objects. The output is a UInt16 total length, the CRC16 of the payload, then the
		/// payload.
		/// </summary>
		public static byte[] GetConfigTable(List<MainPreference> mainPreferences, DeviceCapability deviceCapability)
		{
			if (deviceCapability.ParserVersion == 4 || deviceCapability.ParserVersion == 5) return GetConfigTableForVersion4(mainPreferences, deviceCapability);
			var i = new List<byte>();
			ushort crc;
			byte[] data;
			using (var bytesWriter = new BytesWriter())
			{
				foreach (var mainPreference in mainPreferences)
				{
					if (mainPreference.Value == null)
						mainPreference.Value = mainPreference.Type.DefaultValue;


					try
					{
						mainPreference.Write(bytesWriter);
					}
					catch (Exception e)
					{
						throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_PreferenceValueWriteError, mainPreference), e);
					}
				}

				data = bytesWriter.ToArray();
				crc = Crc16.Calculate(data);
			}

			// The length counts the four prefix bytes too. Example: a 10-byte payload gives a
			// length of 14.
			i.AddRange(ByteArrayConverter.ToByteArray((ushort)(data.Length + 4)));
			i.AddRange(ByteArrayConverter.ToByteArray(crc));
			i.AddRange(data);
			return i.ToArray();
		}

		/// <summary>
		/// Writes the firmware byte, then a section per group id present in the list: the id, the
		/// UInt16 section size, then each preference's id and value. The reader expects exactly the
		/// capability's number of groups and of entries per group.
		/// </summary>
		public static byte[] GetConfigTableForVersion4(List<MainPreference> mainPreferences, DeviceCapability deviceCapability)
		{
			byte firmwareVersion = deviceCapability.FirmwareVersion;

			var i = new List<byte>();
			ushort crc;
			byte[] data;
			using (var bytesWriter = new BytesWriter())
			{
				bytesWriter.Write(firmwareVersion);

				Dictionary<byte, List<MainPreference>> Groups = new Dictionary<byte, List<MainPreference>>();

				foreach (var pref in mainPreferences)
				{
					if (!Groups.ContainsKey(pref.Type.Group.Id))
						Groups.Add(pref.Type.Group.Id, new List<MainPreference>() { pref });
					else
						Groups[pref.Type.Group.Id].Add(pref);
				}

				// Each group is written to a separate stream first, because its size must precede
				// its content.
				foreach (byte groupId in Groups.Keys)
				{
					bytesWriter.Write(groupId);
					using (MemoryStream stream = new MemoryStream())
					{
						using (BinaryWriter bw = new BinaryWriter(stream))
						{
							foreach (var pref in Groups[groupId])
							{

								try
								{
									if (pref.Value == null)
										pref.Value = pref.Type.DefaultValue;

									bw.Write(pref.Id);
									pref.Write(bw);
								}
								catch (Exception e)
								{
									throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_PreferenceValueWriteError, pref), e);
								}

							}
						}
						byte[] groupSettings = stream.ToArray();
						bytesWriter.Write((ushort)groupSettings.Length);
						bytesWriter.Write(groupSettings);
					}
				}

				data = bytesWriter.ToArray();
				crc = Crc16.Calculate(data);
			}

			i.AddRange(ByteArrayConverter.ToByteArray((ushort)(data.Length + 4)));
			i.AddRange(ByteArrayConverter.ToByteArray(crc));
			i.AddRange(data);
			return i.ToArray();
		}

		/// <summary>
		/// The layout is chosen from parserVersion, not from deviceCapability.ParserVersion. Every
		/// branch ends in the length and CRC prefix, the versioned ones through their own methods.
		/// </summary>
		public static byte[] GetWireConfigTable(List<Wire> wires, byte parserVersion, byte firmwareVersion, DeviceCapability deviceCapability)
		{
			byte[] data;
			switch (parserVersion)
			{
				// Mirrors the version 2 reader: a UInt16 firmware field, all descriptors, then
				// each wire's protocol values followed by its sensor values. Port parameters are
				// not written.
				case 2:
					using (var bytesWriter = new BytesWriter())
					{
						//UInt16 - Версия прошивки устройства
						bytesWriter.Write((UInt16)firmwareVersion);
						foreach (var wire in wires)
						{
							//выбранный протокол
							bytesWriter.Write((byte)wire.Protocol);
							//количество данных для протокола
							bytesWriter.Write((byte)wire.Sensors.Count);
							foreach (var sensor in wire.Sensors)
							{
								bytesWriter.Write((UInt16)sensor.DataType);
							}
						}
						foreach (var wire in wires)
						{
							foreach (var parameter in wire.ProtocolParameters)
							{
								parameter.Write(bytesWriter, deviceCapability);
							}
							foreach (var parameter in wire.Sensors.SelectMany(sensor => sensor.Parameters))
							{
								parameter.Write(bytesWriter, deviceCapability);
							}

						}
						data = bytesWriter.ToArray();
					}
					break;
				// Same as version 2, plus port values ahead of the protocol values. Any write
				// failure is rethrown with the parameter and wire named, so no partial table is
				// returned.
				case 3:
					using (var bytesWriter = new BytesWriter())
					{
						//UInt16 - Версия прошивки устройства
						bytesWriter.Write((UInt16)firmwareVersion);
						foreach (var wire in wires)
						{
							//выбранный протокол
							bytesWriter.Write((byte)wire.Protocol);
							//количество данных для протокола
							bytesWriter.Write((byte)wire.Sensors.Count);
							foreach (var sensor in wire.Sensors)
							{
								bytesWriter.Write((UInt16)sensor.DataType);
							}
						}
						foreach (var wire in wires)
						{
							foreach (var parameter in wire.PortParameters)
							{
								// Same protocol filter as the version 3 reader, so both sides
								// agree on which port values are present.
								if ((parameter.Type.SupportedProtocols.Count == 0) || parameter.Type.SupportedProtocols.Contains(wire.Protocol))
									try
									{
										parameter.Write(bytesWriter, deviceCapability);
									}
									catch (Exception e)
									{
										throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_PortParameterWriteError, parameter.Type.Tip, wire.Tip), e);
									}
							}

							foreach (var parameter in wire.ProtocolParameters)
							{
								try
								{
									parameter.Write(bytesWriter, deviceCapability);
								}
								catch (Exception e)
								{
									throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_PortParameterWriteError, parameter.Type.Tip, wire.Tip), e);
								}
							}

							foreach (var sensor in wire.Sensors)
							{
								foreach (var parameter in sensor.Parameters)
								{
									try
									{
										parameter.Write(bytesWriter, deviceCapability);
									}
									catch (Exception e)
									{
										throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_SensorParameterWriteException, parameter.Type.Tip, sensor.DataType, wire.Tip), e);
									}
								}
							}
						}
						data = bytesWriter.ToArray();
					}
					break;
				case 4:
					return GetWireConfigTableForVersion4(wires, firmwareVersion, deviceCapability);
				case 5:
					return GetWireConfigTableForVersion5(wires, firmwareVersion, deviceCapability);
				// The legacy layout has no firmware field. Each wire stores its protocol, its
				// first sensor's type and that sensor's parameter count, and the values are
				// written afterwards.
				default:
					using (var bytesWriter = new BytesWriter())
					{
						foreach (var wire in wires)
						{
							bytesWriter.Write((byte)wire.ProtocolCapability.ProtocolType);
							// A wire without sensors writes a zero type and a zero count, since
							// the legacy reader always reads a type and a count.
							if (wire.Sensors.Count == 0)
							{
								bytesWriter.Write((UInt16)0);
								bytesWriter.Write((byte)0);
								continue;
							}
							bytesWriter.Write((UInt16)wire.Sensors[0].DataType);
							int parametersCount = 0;
							if (wire.Sensors[0].Parameters != null)
								parametersCount = wire.Sensors[0].Parameters.Count;

							bytesWriter.Write((byte)parametersCount);

						}

						// Only the first sensor's values are written, matching the legacy reader,
						// which gives each wire one sensor.
						foreach (var wire in wires)
						{
							if (wire.Sensors.Count == 0) continue;
							if (wire.Sensors[0].Parameters == null) continue;

							for (byte i = 0; i < wire.Sensors[0].Parameters.Count; i++)
							{
								wire.Sensors[0].Parameters[i].Write(bytesWriter, deviceCapability);
							}
						}
						data = bytesWriter.ToArray();
					}
					break;

			}

			return AddDataForStorage(data);

		}

		/// <summary>
		/// Prefixes the payload with a total length that includes the four prefix bytes, then its
		/// CRC16. Example: 20 payload bytes give a length of 24. In an unchecked context, payloads
		/// over 65531 bytes wrap the length.
		/// </summary>
		private static byte[] AddDataForStorage(byte[] data)
		{
			var i = new List<byte>();
			ushort length = (ushort) (data.Length + 4);
			ushort crc = (ushort) Crc16.Calculate(data);
			i.AddRange(ByteArrayConverter.ToByteArray(length));
			i.AddRange(ByteArrayConverter.ToByteArray(crc));
			i.AddRange(data);
			return i.ToArray();
		}

		/// <summary>
		/// Writes the layout the version 4 reader parses. The firmware byte comes first, then the
		/// UInt16-sized descriptor block keyed by NetNumber, then per wire its NetNumber, port
		/// block, protocol block and one block per sensor. Each block's length is cast to one byte,
		/// so a block must stay under 256 bytes for the reader to find the next one.
		/// </summary>
		public static byte[] GetWireConfigTableForVersion4(List<Wire> wires, byte firmwareVersion, DeviceCapability deviceCapability)
		{
			byte[] data;
			using (var bytesWriter = new BytesWriter())
			{
				//Версия прошивки устройства
				bytesWriter.Write((byte)firmwareVersion);
				// Built in a separate stream so its two-byte length can be written before it.
				byte[] supportedProfotols;
				using (var ms = new MemoryStream())
				{
					using (var supportedProfotolsWriter = new BinaryWriter(ms))
					{
						foreach (var wire in wires)
						{
							supportedProfotolsWriter.Write(wire.NetNumber);
							//выбранный протокол
							supportedProfotolsWriter.Write((byte)wire.Protocol);
							//количество данных для протокола
							supportedProfotolsWriter.Write((byte)wire.Sensors.Count);
							foreach (var sensor in wire.Sensors)
							{
								supportedProfotolsWriter.Write((UInt16)sensor.DataType);
							}
						}
					}
					supportedProfotols = ms.ToArray();
				}

				bytesWriter.Write((ushort)supportedProfotols.Length);
				bytesWriter.Write(supportedProfotols);

				foreach (var wire in wires)
				{
					bytesWriter.Write(wire.NetNumber);

					using (var ms = new MemoryStream())
					{
						using (var portParamsWriter = new BinaryWriter(ms))
						{

							foreach (var parameter in wire.PortParameters)
							{
								// Uses the same filter as the reader, which rebuilds port values
								// only for parameters matching the chosen protocol.
								if ((parameter.Type.SupportedProtocols.Count == 0) || parameter.Type.SupportedProtocols.Contains(wire.Protocol))
									try
									{
										parameter.Write(portParamsWriter, deviceCapability);
									}
									catch (Exception e)
									{
										throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_PortParameterWriteError, parameter.Type.Tip, wire.Tip), e);
									}
							}
						}
						var portParams = ms.ToArray();
						bytesWriter.Write((byte)portParams.Length);
						bytesWriter.Write(portParams);
					}

					using (var ms = new MemoryStream())
					{
						using (var protocolParamsMs = new BinaryWriter(ms))
						{
							foreach (var parameter in wire.ProtocolParameters)
							{
								try
								{
									parameter.Write(protocolParamsMs, deviceCapability);
								}
								catch (Exception e)
								{
									throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_PortParameterWriteError, parameter.Type.Tip, wire.Tip), e);
								}
							}
						}
						var protocolParams = ms.ToArray();
						bytesWriter.Write((byte)protocolParams.Length);
						bytesWriter.Write(protocolParams);
					}

					// One block per sensor, in sensor order, matching the reader's per-sensor
					// block loop.
					foreach (var sensor in wire.Sensors)
					{
						using (var ms = new MemoryStream())
						{
							using (var sensorParametersWriter = new BinaryWriter(ms))
							{
								foreach (var parameter in sensor.Parameters)
								{
									try
									{
										parameter.Write(sensorParametersWriter, deviceCapability);
									}
									catch (Exception e)
									{
										throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_SensorParameterWriteException, parameter.Type.Tip, sensor.DataType, wire.Tip), e);
									}
								}
							}

							var sensorParameters = ms.ToArray();
							bytesWriter.Write((byte)sensorParameters.Length);
							bytesWriter.Write(sensorParameters);
						}
					}
				}
				data = bytesWriter.ToArray();
			}
			return AddDataForStorage(data);

		}
		/// <summary>
		/// Same layout as version 4, except that the per-wire blocks come from GetWireParameters
		/// with two-byte length prefixes.
		/// </summary>
		public static byte[] GetWireConfigTableForVersion5(List<Wire> wires, byte firmwareVersion, DeviceCapability deviceCapability)
		{
			byte[] data;
			using (var bytesWriter = new BytesWriter())
			{
				//Версия прошивки устройства
				bytesWriter.Write((byte)firmwareVersion);
				using (var ms = new MemoryStream())
				{
					using (var supportedProfotolsWriter = new BinaryWriter(ms))
					{
						foreach (var wire in wires)
						{
							supportedProfotolsWriter.Write(wire.NetNumber);
							//выбранный протокол
							supportedProfotolsWriter.Write((byte)wire.Protocol);
							//количество данных для протокола
							supportedProfotolsWriter.Write((byte)wire.Sensors.Count);
							foreach (var sensor in wire.Sensors)
							{
								supportedProfotolsWriter.Write((UInt16)sensor.DataType);
							}
						}
					}
					byte[] supportedProfotols = ms.ToArray();
					bytesWriter.Write((ushort)supportedProfotols.Length);
					bytesWriter.Write(supportedProfotols);
				}

				foreach (var wire in wires)
				{
					bytesWriter.Write(wire.NetNumber);
					GetWireParameters(bytesWriter, wire, deviceCapability);
				}
				data = bytesWriter.ToArray();
			}
			return AddDataForStorage(data);
		}

		/// <summary>
		/// Produces a single-wire record without the length and CRC prefix. It holds device type,
		/// hardware version, a firmware byte, the NetNumber, the wire's descriptor and then the
		/// same sized blocks the version 5 table uses.
		/// </summary>
		public static byte[] GetOneWireParameters(Wire wire, byte firmwareVersion, DeviceCapability deviceCapability)
		{
			byte[] data;
			using (var bytesWriter = new BytesWriter())
			{

				bytesWriter.Write(deviceCapability.DeviceType);
				bytesWriter.Write(deviceCapability.HardwareVersion);
				//Версия прошивки устройства
				bytesWriter.Write((byte)firmwareVersion);

				bytesWriter.Write(wire.NetNumber);

				//выбранный протокол
				bytesWriter.Write((byte)wire.Protocol);
				//количество данных для протокола
				bytesWriter.Write((byte)wire.Sensors.Count);
				foreach (var sensor in wire.Sensors)
				{
					bytesWriter.Write((UInt16)sensor.DataType);
				}
				GetWireParameters(bytesWriter, wire, deviceCapability);
				data = bytesWriter.ToArray();
			}
			return data;
		}

		/// <summary>
		/// Writes the port block, the protocol block, then one block per sensor, each with a UInt16
		/// length prefix. This is the per-wire part the version 5 reader expects after a port id.
		/// </summary>
		private static void GetWireParameters(BytesWriter bytesWriter, Wire wire, DeviceCapability deviceCapability)
		{
			#region Параматры работы с портом
			byte[] data;
			using (var ms = new MemoryStream())
			{
				using (var portParamsWriter = new BinaryWriter(ms))
				{

					foreach (var parameter in wire.PortParameters)
					{
						// Port values are filtered by protocol as the readers expect; protocol and
						// sensor values are written without a filter.
						if ((parameter.Type.SupportedProtocols.Count == 0) || parameter.Type.SupportedProtocols.Contains(wire.Protocol))
							try
							{
								parameter.Write(portParamsWriter, deviceCapability);
							}
							catch (Exception e)
							{
								throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_PortParameterWriteError, parameter.Type.Tip, wire.Tip), e);
							}
					}
				}
				data = ms.ToArray();
			}
			bytesWriter.Write((ushort)data.Length);
			bytesWriter.Write(data);
			#endregion    	

			#region Параметры протоколе работы с датчиком
			byte[] protocolParams;
			using (var ms = new MemoryStream())
			{
				using (var protocolParamsMs = new BinaryWriter(ms))
				{
					foreach (var parameter in wire.ProtocolParameters)
					{
						try
						{
							parameter.Write(protocolParamsMs, deviceCapability);
						}
						catch (Exception e)
						{
							throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_PortParameterWriteError, parameter.Type.Tip, wire.Tip), e);
						}
					}
				}
				protocolParams = ms.ToArray();
			}
			bytesWriter.Write((ushort)protocolParams.Length);
			bytesWriter.Write(protocolParams);
			#endregion

			#region парамтеры для датчика

			foreach (var sensor in wire.Sensors)
			{
				using (var ms = new MemoryStream())
				{
					using (var sensorParametersWriter = new BinaryWriter(ms))
					{
						foreach (var parameter in sensor.Parameters)
						{
							try
							{
								parameter.Write(sensorParametersWriter, deviceCapability);
							}
							catch (Exception e)
							{
								throw new Exception(string.Format(LocalizedStrings.LOCSTRFRM_SensorParameterWriteException, parameter.Type.Tip, sensor.DataType, wire.Tip), e);
							}
						}
					}
					var sensorParameters = ms.ToArray();
					bytesWriter.Write((ushort)sensorParameters.Length);
					bytesWriter.Write(sensorParameters);
				}
			}
			#endregion
		}

		/// <summary>
		/// Gives each sensor the calibration item whose Port equals the wire's list index and whose
		/// Sensor equals the sensor's index, or null if there is none. Positions are used, not
		/// NetNumber, so wire and sensor order must match the exporting side.
		/// </summary>
		public static void FillWireFromCalibrationTable(List<Wire> wires, CalibrationTable calibrationTable)
		{
			for (int i = 0; i < wires.Count; i++)
			{
				var wire = wires[i];
				for (int j = 0; j < wire.Sensors.Count; j++)
				{
					wire.Sensors[j].SensorCalibrationTable = calibrationTable.PortItems.FirstOrDefault(x => x.Sensor == j && x.Port == i);
				}
			}
		}

		/// <summary>
		/// The inverse of FillWireFromCalibrationTable. It stamps each qualifying sensor's own
		/// calibration item with its wire and sensor indexes, then adds that same object to the new
		/// table. Sensors whose type has no calibration table, or whose table is null, are left
		/// out.
		/// </summary>
		public static CalibrationTable GetCalibrationTableWromWires(List<Wire> wires)
		{
			var calibrationTable = new CalibrationTable();
			for (var i = 0; i < wires.Count; i++)
			{
				for (var j = 0; j < wires[i].Sensors.Count; j++)
				{
					if (CalibrationDataTypeCheck.HaveCalibrationTable(wires[i].Sensors[j].DataType)
						&& wires[i].Sensors[j].SensorCalibrationTable != null)
					{
						wires[i].Sensors[j].SensorCalibrationTable.Port = (byte)i;
						wires[i].Sensors[j].SensorCalibrationTable.Sensor = (byte)j;
						calibrationTable.PortItems.Add(wires[i].Sensors[j].SensorCalibrationTable);
					}
				}
			}
			return calibrationTable;
		}
	}
}
