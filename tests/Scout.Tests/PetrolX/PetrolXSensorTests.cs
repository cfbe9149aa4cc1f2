using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Scout.MT600.Configuration;
using Scout.MT600.Crc;
using Scout.MT600.Packs;
using Scout.Tests.Transport;
using ScoutConfig.Common;
using ScoutConfig.PetrolX.Frimware;
using ScoutConfig.PetrolX.Model;
using ScoutConfig.PetrolX.Properties;
using ScoutConfig.PetrolX.Views;
using ScoutConfig.Transport.Transport;
using TerminalStandIn;
using Xunit;

namespace Scout.Tests.PetrolX
{
    /// <summary>
    /// socat joins two ptys; the PetrolX stand-in runs on one end at net number 1 and PetrolXConnect,
    /// as the PetrolX activator makes it, on the other. The sensor is found once here, as the main
    /// view model's search does; before each test the transport polls the sensor (it is idle and
    /// subscribed), or the sensor is found again.
    /// </summary>
    public sealed class PetrolXFixture : IDisposable
    {
        public const byte Net = 1;
        public const uint SensorId = 26001;
        public readonly PetrolXSensor Sensor;
        public readonly PetrolXConnect Connect;
        public PetrolXDevice Device;
        private readonly PtyPair _pty = new PtyPair("petrolx");

        public PetrolXFixture()
        {
            try
            {
                Sensor = new PetrolXSensor(_pty.A, Net, SensorId);
                Sensor.Readings["IntensityFuelLevel"] = 2345;
                Sensor.Readings["Frequency"] = 812;
                Sensor.Readings["Temperature"] = -7;
                Sensor.Readings["IntensityLLS"] = 1234;
                Sensor.Readings["Source"] = 3456;
                Sensor.Readings["ErrorFlags"] = 0;
                Sensor.Open();
                Connect = new PetrolXConnect(_pty.B);
                Find();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// A search gives node info and the id 2 s each; a search that missed is run again.
        /// </summary>
        public void Find()
        {
            for (var attempt = 0; attempt < 3 && (Device = Connect.FindPetrolXDevice(Net)) == null; attempt++)
            {
            }
            Assert.NotNull(Device);
        }

        /// <summary>
        /// A subscription asks the terminal (net number 8, absent here) to scan, three tries of up
        /// to 2 s each, after at most two polls; the third poll comes when the transport is idle.
        /// </summary>
        public void Ready()
        {
            var polls = Sensor.Polls;
            if (!SerialTerminalTests.Wait(() => Sensor.Polls >= polls + 3, 20))
            {
                Find();
            }
        }

        public void Dispose()
        {
            Connect?.Dispose();
            Sensor?.Dispose();
            _pty.Dispose();
        }
    }

    public class PetrolXSensorTests : IClassFixture<PetrolXFixture>
    {
        private readonly PetrolXFixture _f;

        public PetrolXSensorTests(PetrolXFixture fixture)
        {
            _f = fixture;
            _f.Ready();
        }

        [Fact]
        public void FindReadsTheSensorSettingsIntoTheModel()
        {
            _f.Find();
            var model = new PetrolXModel(_f.Device);
            Assert.Equal(PetrolXFixture.SensorId.ToString(), model.DeviceId);
            Assert.Equal(new Version(1, 1, 5, 25), model.DeviceVersion);
            Assert.Equal(PetrolXFixture.Net, model.PrivaDorSettings.NetNumber);
            Assert.Equal(_f.Sensor.WireSettings, model.GetDevice().GetWireSettingsData());
        }

        /// <summary>
        /// The view model writes with a 5 s wait.
        /// </summary>
        [Fact]
        public void EditedSettingsAreValidatedAndWritten()
        {
            var model = new PetrolXModel(_f.Device.Clone());
            var filtration = model.FiltrationValue;
            var refused = Assert.ThrowsAny<Exception>(() => model.FiltrationValue = 25);
            Assert.Contains("20 - 25 - Filtering factor", refused.Message);
            Assert.Equal(filtration, model.FiltrationValue);
            model.EmptyValue = 150;
            model.FullValue = 3900;
            model.FullTemperatureValue = -5;
            model.FiltrationValue = 2.5f;
            Assert.True(_f.Connect.WriteSettings(model.GetDevice(), TimeSpan.FromSeconds(5)));
            var held = Held();
            Assert.Equal(new object[] { 150L, 3900L, -5, 2.5f }, new object[] { held.EmptyValue, held.FullValue, held.FullTemperatureValue, held.FiltrationValue });
        }

        /// <summary>
        /// As MainViewModel.UpdateData reads them once a second.
        /// </summary>
        [Fact]
        public void LiveValuesReachThePortValues()
        {
            _f.Sensor.Readings["IntensityFuelLevel"] = 2222;
            _f.Sensor.Readings["Frequency"] = 777;
            _f.Sensor.Readings["Temperature"] = -12;
            SerialTerminalTests.Until(() => Value(PetrolXWireType.IntensityFuelLevel) == 2222 && Value(PetrolXWireType.Frequency) == 777
                                            && Value(PetrolXWireType.Temperature) == -12);
            Assert.InRange(_f.Connect.GetPortValue(PetrolXWireType.Temperature).Time, DateTime.Now.AddSeconds(-30), DateTime.Now.AddSeconds(1));
        }

        /// <summary>
        /// SetEmptyExecute sends the calibration command; the sensor calibrates on what it reads
        /// then. (The table's export, SaveExcelExecute, begins with a WPF file dialog.)
        /// </summary>
        [Fact]
        public void CalibrationCommandReachesTheSensor()
        {
            _f.Sensor.Readings["Source"] = 1111;
            SerialTerminalTests.Until(() => Value(PetrolXWireType.Source) == 1111);
            Assert.True(_f.Connect.CalibrateParameter(_f.Device, (byte)CalibrateParameterPack.CalibrationParameterType.EmptyFuelLever));
            SerialTerminalTests.Until(() => _f.Sensor.Calibrations.ContainsKey(0));
            Assert.Equal(1111, _f.Sensor.Calibrations[0]);
        }

        /// <summary>
        /// The main window checks a PetrolX file with DutFirmware; the settings view model puts the
        /// register 0x100 before it and reads the device again afterwards.
        /// </summary>
        [Fact]
        public void FirmwareFileIsCheckedAndUploadedWithProgress()
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, FirmwareFile(16 * 1024, 5, 26));
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                Assert.True(DutFirmware.Check(stream));
            }
            Assert.Equal("5.26", DutFirmware.GetVersion(path));
            Assert.True(DutFirmware.UpdateAllowed(5.25f, 5.26f));
            var firmware = File.ReadAllBytes(path);
            File.Delete(path);
            // A settings write first: the port server turns its bus scan after an upload on again
            // after each one, and a scan after the update would hide the sensor from the search.
            Assert.True(_f.Connect.WriteSettings(_f.Device, TimeSpan.FromSeconds(5)));
            _f.Ready();
            var progress = new List<double>();
            Assert.True(_f.Connect.UpdateFirmware(ExtensionsClass.ToByteArray((ushort)0x100).Concat(firmware).ToArray(), TimeSpan.FromSeconds(120),
                                                  state => { lock (progress) progress.Add(state); }));
            Assert.Equal(firmware, _f.Sensor.Firmware);
            Assert.NotEmpty(progress);
            Assert.All(progress, state => Assert.InRange(state, 0.0, 1.0));
            _f.Find();
        }

        /// <summary>
        /// The frequency, level-bus and sensor-bus pages edit the model's own wires.
        /// </summary>
        [Fact]
        public void SettingsPagesEditTheirWires()
        {
            var model = new PetrolXModel(_f.Device.Clone());
            var frq = new FrqSettingsViewModel(model.FrqSettings);
            var lls = new OmnicommViewModel(model.OmnicommSettings);
            var bus = new PrivaDorViewModel(model.PrivaDorSettings);
            Assert.ThrowsAny<Exception>(() => frq.EmptyValue = 10);
            Assert.False(frq.IsValid);
            frq.EmptyValue = 600;
            Assert.True(frq.IsValid);
            frq.PullUp = frq.PullUps.Single(p => p.Id == PullUpType.On);
            frq.Filtering = false;
            lls.NetNumber = 3;
            lls.FullValue = 4000;
            bus.FullValue = 9000;
            bus.NetNumber = 7;
            Assert.False(bus.UpNetNumberCommand.CanExecute());
            bus.NetNumber = 0;
            Assert.False(bus.DownNetNumberCommand.CanExecute());
            bus.UpNetNumberCommand.Execute();
            Assert.True(_f.Connect.WriteSettings(model.GetDevice(), TimeSpan.FromSeconds(5)));
            var held = Held();
            Assert.Equal(new object[] { 600, true, false, (byte)3, 4000, 9000, PetrolXFixture.Net },
                         new object[] { held.FrqSettings.EmptyValue, held.FrqSettings.PullUp, held.FrqSettings.Filtering, held.OmnicommSettings.NetNumber,
                                        held.OmnicommSettings.FullValue, held.PrivaDorSettings.FullValue, held.PrivaDorSettings.NetNumber });
        }

        private double? Value(PetrolXWireType wire)
        {
            var value = _f.Connect.GetPortValue(wire);
            return value == null ? (double?)null : value.GetFiltererOrSourceValue();
        }

        /// <summary>
        /// A row of the readings as the calibration window takes them from the fuel view model.
        /// </summary>
        /// <summary>
        /// The model of the wire settings the sensor holds.
        /// </summary>
        private PetrolXModel Held()
        {
            var device = new PetrolXDevice(PetrolXFixture.Net, PetrolXSensor.DeviceType, 1, 1, 5, 25);
            Exception error;
            device.Wires = DeviceSettings.ReadDeviceWireParameters(_f.Sensor.WireSettings, device.DeviceCapability, out error);
            Assert.Null(error);
            return new PetrolXModel(device);
        }

        /// <summary>
        /// A sensor firmware file: its length with the top bit set, the image with the version block
        /// (AES, zero key) at 132 behind its IV at 116, and the CRC-16 of the image xor 0x1a.
        /// </summary>
        private static byte[] FirmwareFile(int length, int major, int minor)
        {
            var file = new byte[length];
            new Random(length).NextBytes(file);
            BitConverter.GetBytes((uint)length | 0x80000000).CopyTo(file, 0);
            var version = BitConverter.GetBytes(0xaabbccdd).Concat(BitConverter.GetBytes(major)).Concat(BitConverter.GetBytes(minor)).Concat(new byte[4]).ToArray();
            using (var aes = Aes.Create())
            {
                aes.Key = new byte[16];
                aes.EncryptCbc(version, file.Skip(116).Take(16).ToArray(), PaddingMode.None).CopyTo(file, 132);
            }
            BitConverter.GetBytes((ushort)(Crc16.Calculate(file.Skip(4).Take(length - 6).ToArray()) ^ 0x1a)).CopyTo(file, length - 2);
            return file;
        }
    }
}
