/*
 * Builds the channel list for one device. It looks up the device's capability by type, firmware
 * and hardware version, decodes the wire settings into wires with their sensors, and adds one
 * ChannelDescriptor per sensor. A device with no capability entry gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Common.Enums;

namespace Scout.MT600.Configuration
{
    public static class DeviceChannelConfigurationHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ChannelDescriptor> GetDeviceChannelDescriptors(byte deviceNetNumber, byte deviceType, byte deviceFirmwareVersion, byte deviceHardwareVersion, byte[] wireSettings)
        {
            List<ChannelDescriptor> result = new List<ChannelDescriptor>();

            DeviceCapability device = CapabilityDevicesList.Instance.GetDevice(deviceType, deviceFirmwareVersion, deviceHardwareVersion);
            if (device == null)
                return result;

            Exception exception;
            List<Wire> wires = DeviceSettings.ReadDeviceWireParameters(wireSettings, device, out exception);

            for (Int32 i = 0; i < wires.Count; i++)
            {
                Wire wire = wires[i];
                foreach (Sensor sensor in wire.Sensors)
                {
                    // переходим от номера выводов + номер устройства к номеру канала
                    UInt16 port = (ushort)((deviceNetNumber << 12) | (i << 4) | sensor.Number);
                    // The device net number takes the top 4 bits of the port, the wire index i
                    // takes bits 4 to 11, and the sensor number takes the low 4 bits; for example,
                    // net 1, wire 2 and sensor 3 give 0x1023.
                    result.Add(new ChannelDescriptor(port, sensor.DataType));
                }
            }

            return result;
        }
    }
}
