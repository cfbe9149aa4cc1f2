/*
 * Tests the terminal's binary formats by building a value, serialising it with the library,
 * reading it back and comparing: the CRC-16, the calibration table, the identity file, compressed
 * configuration, AES data with the password hash, the event log and the server configuration.
 * Several containers start with a four-byte header, a little-endian ushort length of the whole
 * array and then the CRC-16 of everything after the header, and the tests check it directly. Each
 * test builds its own data, so they share no state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Scout.Common.Enums;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Crc;
using Scout.MT600.EventLog;
using Scout.MT600.ServerAdditionals;
using Xunit;

namespace Scout.Tests.Protocol
{
    public class ConfigurationDataTests
    {
        [Fact]
        public void Crc16OfTheCheckString()
        {
            // "123456789" is the usual check input for CRC variants, so this one value fixes the
            // polynomial, start value and bit order the library uses.
            Assert.Equal(0x4B37, Crc16.Calculate(Encoding.ASCII.GetBytes("123456789")));
        }

        [Fact]
        public void CalibrationTableRoundTrip()
        {
            var table = new CalibrationTable();
            var item = new CalibrationTableItem { Port = 3, Sensor = 1, DataType = DataType.Frequency };
            // Two points, raw 0 to 0 and raw 4095 to 600; the read-back looks up 4095 to prove the
            // pairs survive the round trip.
            item.CalibrationTable.Add(0, 0);
            item.CalibrationTable.Add(4095, 600);
            table.PortItems.Add(item);

            var bytes = table.ToByteArray();
            // The header's first ushort counts the whole array, header included.
            Assert.Equal(bytes.Length, BitConverter.ToUInt16(bytes, 0));
            // The CRC covers only the body from offset 4, so the header does not checksum itself.
            Assert.Equal(Crc16.Calculate(bytes.Skip(4).ToArray()), BitConverter.ToUInt16(bytes, 2));

            var read = new CalibrationTable();
            read.ReadFromStream(bytes);
            var readItem = Assert.Single(read.PortItems);
            Assert.Equal(DataType.Frequency, readItem.DataType);
            Assert.Equal(600, readItem.CalibrationTable[4095]);
            Assert.True(DataType.Frequency.HaveCalibrationTable());
            Assert.False(DataType.Voltage.HaveCalibrationTable());
        }

        [Fact]
        public void IdentityFileRoundTrip()
        {
            var ids = new List<Identificator>
            {
                new Identificator((byte)Identificator.DriverPermissions.Fueler, new byte[] { 1, 2, 3, 4, 5, 6 }),
                new Identificator((byte)Identificator.DriverPermissions.Driver, new byte[] { 9, 8, 7, 6, 5, 4, 3, 2 })
            };
            var file = IdentityFile.GetFileData(ids);
            // The identity file's header is decoded by hand, low byte first, to pin its
            // little-endian layout independently of BitConverter.
            Assert.Equal(file.Length, file[0] | file[1] << 8);
            Assert.Equal(Crc16.Calculate(file.Skip(4).ToArray()), file[2] | file[3] << 8);

            var read = IdentityFile.ReadFromData(file);
            Assert.Equal(2, read.Count);
            Assert.Contains(read, i => i.Id.SequenceEqual(new byte[] { 1, 2, 3, 4, 5, 6 }) && i.Permissions == (byte)Identificator.DriverPermissions.Fueler);
        }

        [Fact]
        public void CompressedConfigurationRoundTripsAndRejectsACorruptFile()
        {
            // Only seven distinct values repeating, so the compressed form must come out shorter
            // than the 500 input bytes.
            var settings = Enumerable.Range(0, 500).Select(i => (byte)(i % 7)).ToArray();
            var compressed = ConfigurationCompressHelper.CompressFile(settings);
            Assert.True(compressed.Length < settings.Length);
            Assert.Equal(settings, ConfigurationCompressHelper.GetDecompressFile(compressed));

            // Flipping the last byte must make decompression fail, and Assert.Throws demands
            // exactly Exception, not a subclass.
            compressed[compressed.Length - 1] ^= 0xFF;
            Assert.Throws<Exception>(() => ConfigurationCompressHelper.GetDecompressFile(compressed));
            // Three zero bytes are a second failing input the reader has to refuse.
            Assert.Throws<Exception>(() => ConfigurationCompressHelper.GetDecompressFile(new byte[3]));
        }

        [Fact]
        public void CryptoRoundTripAndPasswordHash()
        {
            var key = Encoding.ASCII.GetBytes("pass");
            var data = Enumerable.Range(0, 200).Select(i => (byte)i).ToArray();
            var encrypted = CryptoHelper.EncryptBytesWithAesForScoutData(new byte[16], key, data);
            Assert.Equal(0, encrypted.Length % 16);
            Assert.Equal(data, CryptoHelper.DecryptorBytesWithAesForScoutData(new byte[16], key, encrypted));
            // 15 bytes plus the length byte fill one block exactly.
            var fifteen = data.Take(15).ToArray();
            Assert.Equal(fifteen, CryptoHelper.DecryptorBytesWithAesForScoutData(new byte[16], key,
                CryptoHelper.EncryptBytesWithAesForScoutData(new byte[16], key, fifteen)));

            // The hash depends on both the password and the number: the same pair gives the same
            // 16 bytes, and changing one digit of the password changes them.
            var hash = CryptoHelper.CreateDevicePasswordHash("1234", 100500);
            Assert.Equal(16, hash.Length);
            Assert.Equal(hash, CryptoHelper.CreateDevicePasswordHash("1234", 100500));
            Assert.NotEqual(hash, CryptoHelper.CreateDevicePasswordHash("1235", 100500));
        }

        [Fact]
        public void EventLogIndexAndTextDecode()
        {
            var when = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Local);
            var stream = new MemoryStream();
            var bw = new BinaryWriter(stream);
            new EventInfo((EventType)1, when, 0x100, 0x1FF, 7).WriteToStream(bw);
            new EventInfo((EventType)2, when.AddHours(1), 0x200, 0x2FF, 8).WriteToStream(bw);
            var events = EventInfo.ReadEvents(stream.ToArray());
            Assert.Equal(2, events.Count);
            Assert.Equal(when, events[0].EventDate);
            Assert.Equal(0x2FFu, events[1].EndAddress);

            // The dump is code page 1251 text, one event per line ending in \r with fields split
            // by |; the second line's "bad date" must yield an event in the Error state rather
            // than a failed parse.
            var dump = Encoding.GetEncoding(1251).GetBytes("0|12|GSM|2026-03-04 05:06:07|Связь есть\r1|3|PWR|bad date|x\r");
            // 0x100 is passed in and comes back as each event's LogAddress.
            var data = EventData.EventDataFromDump(dump, 0x100);
            Assert.Equal(2, data.Count);
            Assert.Equal("Связь есть", data[0].Text);
            Assert.Equal("GSM", data[0].Sender);
            Assert.Equal(0x100u, data[0].LogAddress);
            Assert.Equal(EventErrorState.Error, data[1].State);

            var saved = new MemoryStream();
            data[0].WriteToStream(new BinaryWriter(saved));
            var restored = EventData.ReadFromBytes(saved.ToArray());
            Assert.Equal(data[0].Text, restored.Text);
            Assert.Equal(data[0].Protocol, restored.Protocol);
        }

        [Fact]
        public void ServerConfigurationKeepsOnlyBlobsWithAValidCrc()
        {
            var body = new byte[] { 5, 6, 7, 8 };
            // The length field is 8 (header plus four body bytes); the CRC of the body is written
            // into bytes 2 and 3 on the next line.
            var good = new byte[] { 8, 0, 0, 0 }.Concat(body).ToArray();
            BitConverter.GetBytes(Crc16.Calculate(body)).CopyTo(good, 2);
            var configuration = new TerminalServerConfiguration();
            // WireSettings has length 9 in its header but only five bytes and no matching CRC, so
            // the read drops it and leaves it empty, while the valid Settings blob is kept.
            configuration.Nodes.Add(new Node { SerialId = "7001", NetNumber = 8, DeviceType = 45, Settings = good, WireSettings = new byte[] { 9, 0, 1, 2, 3 } });

            var read = TerminalServerConfiguration.ReadFromByteArray(configuration.ToByteArray());
            var node = read.GetNode(8);
            Assert.Equal("7001", node.SerialId);
            Assert.Equal(good, node.Settings);
            Assert.Empty(node.WireSettings);
            // Nodes are looked up by net number; net 1 was never added, so the lookup gives null.
            Assert.Null(read.GetNode(1));
        }
    }
}
