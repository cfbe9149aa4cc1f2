/*
 * Replays a recorded terminal track as a stream of received-pack events. The constructor reads the
 * file once, turning each decodable pack into a one-event batch and storing how long to wait after
 * it. SendTerminalInfo or Start then runs ProcTrackEvents on a background task. That loop hands
 * each batch to OnGetEventsQuene and sleeps between them. CurrentPosition is shared by the loop
 * and by SendTerminalInfo, which resets it to zero before each replay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.PackTransport;
using ScoutConfig.Transport.ConfigurationService;

namespace ScoutConfig.Transport.Core
{
    public class TrackEmulator : IDisposable
    {
        private readonly string _path;
        private bool _disposed;
        
        public event Transport.GetEventsQueueDelegate OnGetEventsQuene;

        /// <summary>
        /// Stays null when the file is missing, which makes SendTerminalInfo do nothing.
        /// </summary>
        public ConfigurationTerminalInfo Terminal { get; set; }

        public List<BaseEventWithDateTime> TrackEvents { get; set; }
        /// <summary>
        /// Multiplies every pause, so larger values slow the replay: with Speed 2, a 1.5 second gap
        /// sleeps 3000 ms.
        /// </summary>
        public double Speed { get; set; }
        public int EventCount { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get { return TrackEvents.Count; } }

        /// <summary>
        /// Index of the next batch ProcTrackEvents will dispatch; the loop advances it after each
        /// batch's pause.
        /// </summary>
        public int CurrentPosition { get; set; }
        
        /// <summary>
        /// Loads a track recorded by the pack logger: an Int32 length and the BinaryFormatter image
        /// of the terminal, then the packs in server framing. Each pack becomes one batch, paused by
        /// the time to the next data pack; a missing file leaves no terminal and no events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public TrackEmulator(string fileName)
        {
            Speed = 1;
            _path = fileName;
            TrackEvents = new List<BaseEventWithDateTime>();

            if (!File.Exists(_path))
                return;

            using (var stream = File.OpenRead(_path))
            using (var reader = new BinaryReader(stream))
            {
                var length = reader.ReadInt32();
                using (var terminalStream = new MemoryStream(reader.ReadBytes(length)))
                    Terminal = (ConfigurationTerminalInfo) new BinaryFormatter().Deserialize(terminalStream);

                var terminalId = new UniqueTerminalId(Terminal.ProtocolCode, 8, Terminal.SerialId).ToByteArray();
                var transportInfo = new ServerPackTransportInfo(ExchangeModes.NotEncrypted, "");
                DateTime? lastDate = null;
                // Reads packs until the end of the file, so a trailing partial pack is left to
                // ReadServerPack to handle.
                while (stream.Position < stream.Length)
                {
                    byte[] packData;
                    // The next byte of the stream is passed to the reader together with a zero
                    // byte; the remainder of the pack is read from the stream itself.
                    var pack = PackTransport.ReadServerPack(new[] { reader.ReadByte(), (byte) 0 }, stream, PacksFactory.Instance, transportInfo, out packData);
                    // An undecodable pack adds no event and does not move lastDate.
                    if (pack == null)
                        continue;

                    var dataPack = pack as DataPack;
                    // The gap is stored on the previous event, and only when time moves forward:
                    // packs at 10:00:00 and 10:00:05 give that event Seconds 5. Non-data packs
                    // keep Seconds 0, so they cause no pause.
                    if (dataPack != null && lastDate.HasValue && TrackEvents.Count > 0 && dataPack.DateTime > lastDate.Value)
                        TrackEvents[TrackEvents.Count - 1].Seconds = (dataPack.DateTime - lastDate.Value).TotalSeconds;
                    if (dataPack != null)
                        lastDate = dataPack.DateTime;

                    // The recorded pack is handed on as the terminal (net number 8) sent it to the
                    // configurator (address 9): a local frame without its markers.
                    var local = PackTransport.PackToByteArray(pack, new LocalPackTransportInfo(8, 9));
                    var @event = new DeviceEventInfo
                    {
                        Type = DeviceEventInfoType.DataPackReceived,
                        Data = terminalId.Concat(local.Skip(1).Take(local.Length - 2)).ToArray()
                    };
                    TrackEvents.Add(new BaseEventWithDateTime { Event = new Queue<DeviceEventInfo>(new[] { @event }) });
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        ~TrackEmulator()
        {
            if (!_disposed)
                Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void Dispose()
        {
            try
            {
                if (!_disposed)
                {
                    _disposed = true;
                }
            }
            catch (Exception)
            {

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void Start()
        {
            // Blocks the caller for two seconds before the replay task is started.
            Thread.Sleep(2000);
            Transport.VoidDelegate invoker = ProcTrackEvents;
            // Replay runs on a thread-pool task, so OnGetEventsQuene handlers are called off the
            // caller's thread.
            System.Threading.Tasks.Task.Run(() => invoker());
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        void ProcTrackEvents()
        {
            while (CurrentPosition < TrackEvents.Count)
            {
                BaseEventWithDateTime d = TrackEvents[CurrentPosition];
                // Each dispatch gets a new queue, so handlers that dequeue it leave the stored
                // batch intact for later replays.
                var list = d.Event.ToList();
                var q = new Queue<DeviceEventInfo>();
                foreach (var deviceEventInfo in list)
                {
                    q.Enqueue(deviceEventInfo);
                }

                OnGetEventsQuene(q);
                
                // Zero means no pause before the next batch.
                if (d.Seconds != 0)
                {
                    Thread.Sleep((int) (Speed*d.Seconds*1000));
                }


                CurrentPosition++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void SendTerminalInfo()
        {
            if (Terminal == null)
                return;
            var q = new Queue<DeviceEventInfo>();

            // An empty batch is raised before the replay restarts from the first event.
            OnGetEventsQuene(q);
            CurrentPosition = 0;

            Start();
        }
    }

    public class BaseEventWithDateTime
    {
        /// <summary>
        /// Seconds to wait after this batch is dispatched before the next one.
        /// </summary>
        public double Seconds { get; set; }
        public Queue<DeviceEventInfo> Event { get; set; }
    }
}
