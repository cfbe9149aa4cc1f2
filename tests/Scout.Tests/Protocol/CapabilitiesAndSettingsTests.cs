/*
 * Checks the capabilities database and the binary settings codecs by building settings from device
 * capability records, writing them with DeviceSettings or a parameter's own writer, and reading
 * them back to compare. Tests that need the database build their own CapabilityDevicesList, so no
 * state is shared and the tests can run in any order.
 */
using System;
using System.IO;
using System.Linq;
using Scout.MT600.Configuration;
using Scout.MT600.Configuration.CustomParameterTypes;
using Xunit;

namespace Scout.Tests.Protocol
{
    public class CapabilitiesAndSettingsTests
    {
        [Fact]
        public void CapabilitiesDatabaseFindsTheDevices()
        {
            var list = new CapabilityDevicesList();
            var main = list.GetDevice(1, 1, 1);
            Assert.Equal("MT600", main.Name);
            Assert.Contains(main.MainPreferences, p => p.Name == "APN");
            Assert.Equal(3, main.Wires.Count);
            Assert.NotNull(list.GetDevice(2, 1, 1));
            // A triple the database does not hold yields null rather than an exception.
            Assert.Null(list.GetDevice(1, 9, 1));
        }

        [Theory]
        [InlineData(1, 5)] // the main unit, framed settings
        [InlineData(2, 3)] // the extension node, flat settings
        public void SettingsWrittenInBinaryReadBack(byte deviceType, byte parserVersion)
        {
            var device = new CapabilityDevicesList().GetDevice(deviceType, 1, 1);
            Assert.Equal(parserVersion, device.ParserVersion);

            var preferences = device.MainPreferences.Select(t => new MainPreference(t)).ToList();
            // First throws if no preference name ends in PERIOD, so both device types in the
            // inline data must carry one.
            var changed = preferences.First(p => p.Type.Name.EndsWith("PERIOD"));
            changed.Value = "120";
            Exception error;
            // GetConfigTable and ReadMainPreferences take the same device, so "120" must survive
            // both that device's framed (parser 5) and flat (parser 3) layouts.
            var read = DeviceSettings.ReadMainPreferences(DeviceSettings.GetConfigTable(preferences, device), device, out error);
            Assert.Null(error);
            Assert.Equal("120", read.First(p => p.Type.Name == changed.Type.Name).Value.ToString());

            var wires = device.Wires.Select(w => new Wire(w)).ToList();
            wires[0].Protocol = Protocols.AI;
            // The threshold is only set and checked when the first sensor of the first wire has
            // parameters; otherwise only the protocol and data type are compared.
            var hasThreshold = wires[0].Sensors[0].Parameters.Count > 0;
            if (hasThreshold)
                wires[0].Sensors[0].Parameters[0].Value = "7500";
            // The wire table is written with the device's parser and firmware versions and read
            // back against the same device.
            var wireBytes = DeviceSettings.GetWireConfigTable(wires, device.ParserVersion, device.FirmwareVersion, device);
            var wiresBack = DeviceSettings.ReadDeviceWireParameters(wireBytes, device, out error);
            Assert.Null(error);
            Assert.Equal(Protocols.AI, wiresBack[0].Protocol);
            Assert.Equal(wires[0].Sensors[0].DataType, wiresBack[0].Sensors[0].DataType);
            if (hasThreshold)
                Assert.Equal("7500", wiresBack[0].Sensors[0].Parameters[0].Value.ToString());
        }

        [Fact]
        public void CanBaseAndCanFrameModelsRoundTrip()
        {
            var canBase = new CanBaseParameter(5);
            Assert.Equal(2, canBase.AllowableModelDatas.Count);
            foreach (var model in canBase.AllowableModelDatas)
            {
                canBase.SelectedModel = model;
                var text = canBase.SelectedModelValue;
                // The text form must parse back to the same text for every allowed model, not just
                // the first.
                Assert.Equal(text, CanBaseParameter.ParseFromString(text, 5).SelectedModelValue);

                var stream = new MemoryStream();
                var writer = new BinaryWriter(stream);
                canBase.WriteToStream(writer);
                // A value that follows in the same stream is read from where the record ends.
                writer.Write((byte)0x5A);
                var reader = new BinaryReader(new MemoryStream(stream.ToArray()));
                var read = CanBaseParameter.GetFromStream(reader, 5);
                Assert.Equal(text, read.SelectedModelValue);
                Assert.Equal(0x5A, reader.ReadByte());
            }

            // A formula constant past 127 has no code, so writing it fails rather than wrap.
            var bigConstant = CanBaseParameter.ParseFromString("3;" + Guid.NewGuid() + ";M;1;0;1;1;T;1;2024;X1 * 200;1000;1;0;", 3);
            Assert.Throws<ArgumentOutOfRangeException>(() => bigConstant.WriteToStream(new BinaryWriter(new MemoryStream())));

            var frames = new CanFrameParameter();
            frames.SelectedModel = frames.AllowableModelDatas.First();
            var frameText = frames.SelectedModelValue;
            Assert.Equal(frameText, CanFrameParameter.ParseFromString(frameText).SelectedModelValue);
        }

        [Fact]
        public void WireSettingsSkipAPortTheDeviceLacks()
        {
            var device = new CapabilityDevicesList().GetDevice(1, 1, 1);
            var wires = device.Wires.Select(w => new Wire(w)).ToList();
            // Each wire gets the last protocol in its supported list.
            wires.ForEach(w => w.Protocol = w.SupportedProtocols.Last().ProtocolType);
            wires[0].Sensors[0].Parameters[0].Value = "7500";
            wires[1].NetNumber = 9;
            // After the swap, the wire moved to net number 9 is written first and the original
            // first wire, holding 7500, is written second.
            wires.Reverse(0, 2); // the unknown port comes first
            Exception error;
            var bytes = DeviceSettings.GetWireConfigTable(wires, device.ParserVersion, device.FirmwareVersion, device);
            var back = DeviceSettings.ReadDeviceWireParameters(bytes, device, out error);
            // Reading reports an error for the record of net number 9 yet still returns the other
            // two wires, so the 7500 threshold lands at index 0.
            Assert.NotNull(error);
            Assert.Equal(new[] { "IN1", "OUT1" }, back.Select(w => w.Name));
            Assert.Equal("7500", back[0].Sensors[0].Parameters[0].Value.ToString());
        }

        [Fact]
        public void FixedWidthStringKeepsItsWidth()
        {
            var type = new ParameterType("NAME", "", "", 4, 4, "", typeof(string), "", 1, 0);
            var stream = new MemoryStream();
            ParameterType.WriteValueToWriter(new BinaryWriter(stream), type, "ёжик", null);
            // The stream holds exactly the declared width of 4 bytes, even though the value is
            // made of non-ASCII characters.
            Assert.Equal(4, stream.Length);
        }
    }
}
