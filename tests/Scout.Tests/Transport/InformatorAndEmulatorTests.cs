/*
 * Checks the transport layer under the stand manager without the pty terminal. TransportInformator
 * is handed one queue of raw DeviceEventInfo records and must raise one typed event per record.
 * EmulatorConnect replays a track file, written here in the pack logger's layout, and its packs
 * must arrive as data-pack events in order. LocalConnect, MySerialPort and HidAdapter must report
 * failure on a port that does not exist. The helpers build pack bytes with PackTransport's own
 * framing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using Scout.MT600.PackTransport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Core;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Informator;
using ScoutConfig.Transport.Transport;
using Xunit;

namespace Scout.Tests.Transport
{
    public class InformatorAndEmulatorTests
    {
        /// <summary>
        /// MT600 terminal at net number 8 with serial "7001"; its bytes head most event payloads
        /// below.
        /// </summary>
        private static readonly UniqueTerminalId Terminal = new UniqueTerminalId(ProtocolCode.MT600, 8, "7001");

        /// <summary>
        /// Frames the pack with local sender and receiver bytes, then drops the first and last
        /// bytes of the frame: a 20-byte frame gives the 18 bytes between them. The
        /// DataPackReceived payload carries this body after the terminal id.
        /// </summary>
        internal static byte[] LocalBody(BasePack pack, byte sender, byte receiver)
        {
            var framed = PackTransport.PackToByteArray(pack, new LocalPackTransportInfo(sender, receiver));
            return framed.Skip(1).Take(framed.Length - 2).ToArray();
        }

        /// <summary>
        /// A voltage state pack at net number 8, port 1, used both in the event queue and in the
        /// track.
        /// </summary>
        private static StateUShortPack Voltage(ushort value, DateTime time)
        {
            return new StateUShortPack { Type = PackType.VLT, NetNumber = 8, NetPort = 1, State = value, DateTime = time };
        }

        [Fact]
        public void InformatorTurnsAQueueIntoTypedEvents()
        {
            using (var informator = new TransportInformator())
            {
                // Five handlers signal once each, and the queue below holds one event of each of
                // the five types, so Wait returns only after every handler has run.
                var done = new CountdownEvent(5);
                byte mode = 0;
                ConfigurationTaskState state = null;
                ConfigurationTerminalInfo[] terminals = null;
                List<BasePack> packs = null;
                UniqueTerminalId connected = default(UniqueTerminalId);
                informator.OnWorkModeChanged += (id, m) => { mode = m; done.Signal(); };
                informator.OnDeviceConnect += id => { connected = id; done.Signal(); };
                informator.OnTaskStateChanged += (s, sig) => { state = s; done.Signal(); };
                informator.OnGetTerminalList += (sender, e) => { terminals = e.Terminals; done.Signal(); };
                informator.OnAddedDataPacks += (id, p) => { packs = p; done.Signal(); };

                var signature = new ConfigurationTasksSignature { UniqueID = Terminal, ConfigurationTasksType = ConfigurationTasksType.UpdateMainConfig, CreateDate = DateTime.Now };
                // The task-state event's payload is the state bytes followed by the signature
                // bytes.
                var stateBytes = new ConfigurationTaskState { TryCount = 1, ProcessState = 1, ConfigurationState = ConfigurationState.Finished }.ToByteArray();
                var list = new MemoryStream();
                // The terminal list is a BinaryFormatter-serialized array holding one entry.
                new BinaryFormatter().Serialize(list, new[] { new ConfigurationTerminalInfo { SerialId = "7001", ProtocolCode = (int)ProtocolCode.MT600 } });

                var queue = new Queue<DeviceEventInfo>();
                // The terminal id bytes followed by the mode byte 3, which the mode handler must
                // report.
                queue.Enqueue(new DeviceEventInfo { Type = DeviceEventInfoType.WorkModeChanged, Data = Terminal.ToByteArray().Concat(new byte[] { 3 }).ToArray() });
                queue.Enqueue(new DeviceEventInfo { Type = DeviceEventInfoType.DeviceConnected, Data = Terminal.ToByteArray() });
                queue.Enqueue(new DeviceEventInfo { Type = DeviceEventInfoType.ConfigurationTaskStateChanged, Data = stateBytes.Concat(signature.ToByteArray()).ToArray() });
                queue.Enqueue(new DeviceEventInfo { Type = DeviceEventInfoType.TerminalListReceived, Data = list.ToArray() });
                queue.Enqueue(new DeviceEventInfo { Type = DeviceEventInfoType.DataPackReceived, Data = Terminal.ToByteArray().Concat(LocalBody(Voltage(12000, DateTime.UtcNow), 8, 9)).ToArray() });
                // Events are raised from another thread, so the results are read only after the
                // countdown reaches zero.
                informator.GetDeviceEventInfoQueue(queue);

                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(3, mode);
                Assert.Equal(Terminal, connected);
                Assert.Equal(ConfigurationState.Finished, state.ConfigurationState);
                Assert.Equal("7001", Assert.Single(terminals).SerialId);
                Assert.Equal(12000, Assert.IsType<StateUShortPack>(Assert.Single(packs)).State);
            }
        }

        [Fact]
        public void EmulatorReplaysARecordedTrack()
        {
            // A track as the pack logger writes it: the terminal, then packs in server framing.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".SPack");
            // The track layout is an int length, the serialized terminal info, then the packs back
            // to back in unencrypted server framing.
            var terminalImage = new MemoryStream();
            new BinaryFormatter().Serialize(terminalImage, new ConfigurationTerminalInfo { SerialId = "7001", ProtocolCode = (int)ProtocolCode.MT600 });
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write((int)terminalImage.Length);
                writer.Write(terminalImage.ToArray());
                var start = new DateTime(2026, 1, 1, 12, 0, 0);
                foreach (var value in new ushort[] { 11000, 12000, 13000 })
                {
                    writer.Write(PackTransport.PackToByteArray(Voltage(value, start), new ServerPackTransportInfo(ExchangeModes.NotEncrypted, "")));
                    start = start.AddSeconds(0.2);
                }
            }

            using (var emulator = new EmulatorConnect(path))
            {
                var values = new List<ushort>();
                var done = new ManualResetEventSlim();
                // Packs arrive on another thread, possibly in several batches, so they are
                // gathered under a lock until three are in.
                emulator.TransportInformatorObj.OnAddedDataPacks += (id, packs) =>
                {
                    Assert.Equal("7001", id.SerialId);
                    lock (values)
                    {
                        values.AddRange(packs.OfType<StateUShortPack>().Select(p => p.State));
                        if (values.Count == 3) done.Set();
                    }
                };
                Assert.Equal("7001", emulator.SerialID);
                string error;
                // Login must succeed before the replay is waited for.
                Assert.True(emulator.Login(out error));
                Assert.True(done.Wait(TimeSpan.FromSeconds(15)));
                // The values must arrive in the order they were recorded.
                Assert.Equal(new ushort[] { 11000, 12000, 13000 }, values);
            }
            File.Delete(path);
        }

        [Fact]
        public void LocalConnectReportsAPortThatCannotBeOpened()
        {
            // The path does not exist, so Login must fail and leave the connection down.
            using (var connect = new LocalConnect("/dev/no-such-port", 0, false))
            {
                string error;
                Assert.False(connect.Login(out error));
                Assert.False(connect.IsConnected);
            }
            // The port itself is released after its failed open.
            var port = new MySerialPort("/dev/no-such-port", System.IO.Ports.Handshake.None);
            // ThrowsAny, because only the failure is checked and not its exception type.
            Assert.ThrowsAny<Exception>(() => port.Open());
            port.Dispose();
            Assert.False(port.IsOpen);
            // A write to a HID port that is not open fails instead of passing for sent.
            Assert.Throws<IOException>(() => new HidAdapter().Write(new byte[1], 0, 1));
        }
    }
}
