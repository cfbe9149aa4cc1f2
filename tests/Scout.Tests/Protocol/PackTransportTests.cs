/*
 * Exercises PackTransport by writing packs with local or server transport info and parsing them
 * back through PacksFactory.Instance to compare fields. Local frames are checked for their 0xFD
 * start and 0xFE end bytes, then parsed from the bytes between them. Server packs carry a length
 * prefix of one or two bytes, a body and a trailing crc byte, and are read from a buffer and from
 * streams, including one that yields a byte per call.
 */
using System;
using System.IO;
using System.Linq;
using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using Scout.MT600.PackTransport;
using Xunit;

namespace Scout.Tests.Protocol
{
    public class PackTransportTests
    {
        /// <summary>
        /// ReadLocalPack is given the bytes between the 0xFD start and 0xFE end, so both markers
        /// are checked and cut off here.
        /// </summary>
        private static byte[] Unframe(byte[] framed)
        {
            Assert.Equal(0xFD, framed[0]);
            Assert.Equal(0xFE, framed[framed.Length - 1]);
            return framed.Skip(1).Take(framed.Length - 2).ToArray();
        }

        [Fact]
        public void LocalAckAndNackRoundTripWithMaskingAndCrc()
        {
            // The same checks run for an Ack and a NAck, so the type must come back unchanged.
            foreach (var type in new[] { PackType.Ack, PackType.NAck })
            {
                // Frame id 0xFE must be masked inside the frame.
                var ack = new AnswerPack { Type = type, FrameId = 0xFE, ErrCode = AnswerErrorCodes.Nask };
                var framed = PackTransport.PackToByteArray(ack, new LocalPackTransportInfo(1, 2));
                var body = Unframe(framed);
                Assert.DoesNotContain((byte)0xFE, body);

                var read = Assert.IsType<AnswerPack>(PackTransport.ReadLocalPack(body, PacksFactory.Instance));
                Assert.Equal(type == PackType.NAck ? PackType.NAck : PackType.Ack, read.Type);
                Assert.Equal(0xFE, read.FrameId);
                Assert.Equal(AnswerErrorCodes.Nask, read.ErrCode);
                Assert.Equal((byte)1, read.LocalSender);
                Assert.Equal((byte)2, read.LocalReceiver);
                // The crc carried in the frame is the one the pack computes for itself.
                Assert.Equal(read.CalculateCrc(), read.TransportInfo.Crc);
                Assert.Contains(":", read.ToString());
            }
        }

        [Fact]
        public void NaviPackRoundTripsSouthWestAndBelowSeaLevel()
        {
            var pack = new NaviPack { Type = PackType.NVD, NetNumber = 8, NetPort = 2, SensorNumber = 1, Latitude = -33.86, Longitude = -70.65, Altitude = -15, DateTime = new DateTime(2026, 5, 1, 10, 0, 0) };
            var body = Unframe(PackTransport.PackToByteArray(pack, new LocalPackTransportInfo(8, 9)));
            var read = Assert.IsType<NaviPack>(PackTransport.ReadLocalPack(body, PacksFactory.Instance));
            // Coordinates are compared after rounding to four decimals, so only that precision
            // must survive; the negative values check the signs.
            Assert.Equal(Tuple.Create(-33.86, -70.65, (short)-15), Tuple.Create(Math.Round(read.Latitude, 4), Math.Round(read.Longitude, 4), read.Altitude));
        }

        [Fact]
        public void ServerDataPackRoundTripsEncryptedAndRejectsBadCrcAndShortPacks()
        {
            var pack = new StateUShortPack { Type = PackType.VLT, NetNumber = 1, NetPort = 2, SensorNumber = 3, State = 12345, DateTime = new DateTime(2026, 5, 1, 10, 0, 0), IsSourceData = true };
            var transport = new ServerPackTransportInfo(ExchangeModes.Encrypted, "secret");
            var bytes = PackTransport.PackToByteArray(pack, transport);

            var twoBytes = (bytes[0] & 0x80) != 0;
            // If bytes[0] is 0x90 and bytes[1] is 0x01, the top bit is set and length is 0x10 + (1
            // << 7) = 144, with the body starting at index 2.
            var length = twoBytes ? (bytes[0] & 0x7F) + (bytes[1] << 7) : bytes[0];
            // The length counts the trailing crc byte as well, hence length - 1 bytes of body.
            var data = bytes.Skip(twoBytes ? 2 : 1).Take(length - 1).ToArray();
            var crc = bytes[bytes.Length - 1];
            // Encrypted, the body comes out as a multiple of 16 bytes.
            Assert.Equal(0, data.Length % 16);

            var read = Assert.IsType<StateUShortPack>(PackTransport.ReadServerPack(data, PacksFactory.Instance, transport, crc));
            Assert.Equal(12345, read.State);
            // Net number 1, net port 2 and sensor number 3 read back as the port 0x1023.
            Assert.Equal(0x1023, read.Port);
            Assert.True(read.IsSourceData);
            Assert.Equal(pack.DateTime, read.DateTime);
            // The short text shows the state scaled by 0.001, formatted with the current culture
            // as the expected string is.
            Assert.Contains((12345 * 0.001).ToString(), read.ToShortString());

            // A crc one off, or a body too short to hold a pack, gives null rather than an
            // exception.
            Assert.Null(PackTransport.ReadServerPack(data, PacksFactory.Instance, transport, (byte)(crc + 1)));
            Assert.Null(PackTransport.ReadServerPack(new byte[] { 1 }, PacksFactory.Instance, transport, 0));

            // Read from a stream, as a server session does.
            var stream = new MemoryStream(bytes.Skip(1).ToArray());
            byte[] outData;
            // Only the first length byte is handed in the buffer; the stream supplies everything
            // after it.
            var first = new byte[2] { bytes[0], 0 };
            var fromStream = PackTransport.ReadServerPack(first, stream, PacksFactory.Instance, transport, out outData);
            Assert.Equal(12345, Assert.IsType<StateUShortPack>(fromStream).State);

            // A network stream may hand the body over a byte at a time.
            fromStream = PackTransport.ReadServerPack(first, new ByteAtATimeStream(bytes.Skip(1).ToArray()), PacksFactory.Instance, transport, out outData);
            Assert.Equal(12345, Assert.IsType<StateUShortPack>(fromStream).State);
        }

        private sealed class ByteAtATimeStream : MemoryStream
        {
            public ByteAtATimeStream(byte[] data) : base(data) { }
            /// <summary>
            /// Both Read overloads are capped at one byte, so whichever one ReadServerPack calls,
            /// it must keep reading until the body is complete.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1));
            public override int Read(Span<byte> buffer) => base.Read(buffer.Slice(0, Math.Min(buffer.Length, 1)));
        }

        [Fact]
        public void UnknownPackTypeReadsAsNull()
        {
            using (var br = new BinaryReader(new MemoryStream(new byte[] { 0x7E, 0x12, 1, 2 })))
            {
                // These bytes name no pack the factory knows, so ReadPack returns null instead of
                // throwing.
                Assert.Null(BasePack.ReadPack(br, 4, PacksFactory.Instance));
            }
        }
    }
}
