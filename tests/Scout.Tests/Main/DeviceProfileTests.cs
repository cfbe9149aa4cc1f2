/*
 * Saves a changed device to a temporary file with SharedStaticClass.WriteProfile and reads the
 * bytes back into a fresh device the way RestoreProfile does. It then compares the settings
 * tables, a calibration table and their bytes. Both devices come from one shared capability, and
 * the read-back checks it by reference.
 */
using System;
using System.IO;
using System.Linq;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Configuration;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using Xunit;

namespace Scout.Tests.Main
{
    /// <summary>
    /// The device profile: SharedStaticClass.SaveDeviceProfile writes WriteProfile into the file
    /// its dialog names; MainWindowModel.RestoreDeviceProfile reads the file into RestoreProfile.
    /// The dialogs, the message boxes and the model (it holds WPF values) do not run here, so the
    /// restore makes RestoreProfile's calls.
    /// </summary>
    public class DeviceProfileTests
    {
        /// <summary>
        /// The arguments are type, firmware and hardware, the order RestoreProfile below also uses;
        /// every device here shares this one instance.
        /// </summary>
        private static readonly DeviceCapability Capability = CapabilityDevicesList.Instance.GetDevice(1, 1, 1);

        /// <summary>
        /// A device of the capabilities database as the main window's virtual list builds it.
        /// </summary>
        private static ScoutDevice Device()
        {
            var device = new ScoutDevice(Capability, "7001", 8);
            device.Wires.ForEach(wire => wire.ProtocolCapability = wire.SupportedProtocols.First());
            return device;
        }

        /// <summary>
        /// RestoreProfile, for a profile of the device's own type and versions.
        /// </summary>
        private static void RestoreProfile(byte[] profile, ScoutDevice device)
        {
            // The fields must come in the order WriteProfile writes them. First is an Int32 that
            // must be 1, then the type, hardware and firmware bytes. A UInt16-prefixed main
            // settings block, a UInt16-prefixed wire block and the calibration table follow.
            using (var reader = new BytesReader(profile))
            {
                Assert.Equal(1, reader.ReadInt32());
                var deviceType = reader.ReadByte();
                var hardwareVersion = reader.ReadByte();
                var firmwareVersion = reader.ReadByte();
                // The file holds hardware before firmware, but GetDevice takes firmware before
                // hardware.
                var capability = CapabilityDevicesList.Instance.GetDevice(deviceType, firmwareVersion, hardwareVersion);
                Assert.Same(device.Capability, capability);
                var main = reader.ReadBytes(reader.ReadUInt16());
                var wires = reader.ReadBytes(reader.ReadUInt16());
                Exception error;
                device.FillMainPreferences(DeviceSettings.ReadMainPreferences(main, capability, out error));
                Assert.Null(error);
                device.FillWiresValues(DeviceSettings.ReadDeviceWireParameters(wires, capability, out error));
                Assert.Null(error);
                var table = new CalibrationTable();
                table.ReadFromStream(reader);
                // The table is set only after the wire values are filled.
                device.SetCalibrationTableToDevice(table);
            }
        }

        [Fact]
        public void ProfileSavedToAFileRestoresTheSameDevice()
        {
            var saved = Device();
            saved.MainPreferences.Single(p => p.Type.Name == "APN").Value = "fleet.example";
            saved.MainPreferences.Single(p => p.Type.Name == "SERVER_PORT").Value = "40123";
            saved.Wires[0].Protocol = Protocols.FI;
            // Single also checks that this FI wire has exactly one port parameter.
            saved.Wires[0].PortParameters.Single().Value = true;
            saved.Wires[1].Protocol = Protocols.AI;
            var frequency = saved.Wires[0].Sensors.Single();
            // Two points, 0 to 120 and 50 to 980, typed with the sensor's data type.
            frequency.SensorCalibrationTable = new CalibrationTableItem { DataType = frequency.DataType };
            frequency.SensorCalibrationTable.CalibrationTable.Add(0, 120);
            frequency.SensorCalibrationTable.CalibrationTable.Add(50, 980);

            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".prf");
            var restored = Device();
            try
            {
                // Disposing the writer closes the file before its bytes are read.
                using (var writer = new BinaryWriter(File.Create(path)))
                {
                    SharedStaticClass.WriteProfile(writer, saved);
                }
                RestoreProfile(File.ReadAllBytes(path), restored);
            }
            finally
            {
                File.Delete(path);
            }

            Assert.Equal("fleet.example", restored.MainPreferences.Single(p => p.Type.Name == "APN").Value.ToString());
            // Beyond the APN check, the encoded tables must match in full.
            Assert.Equal(saved.GetConfigTable(), restored.GetConfigTable());
            Assert.Equal(saved.GetWireConfigTable(), restored.GetWireConfigTable());
            // The keys come back in ascending order, as they were added.
            Assert.Equal(new[] { 0, 50 }, restored.Wires[0].Sensors.Single().SensorCalibrationTable.CalibrationTable.Keys);
            Assert.Equal(saved.GetCalibrationTableFromWires().ToByteArray(), restored.GetCalibrationTableFromWires().ToByteArray());
        }
    }
}
