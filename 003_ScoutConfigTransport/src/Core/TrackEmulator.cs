using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using ScoutConfig.Transport.ConfigurationService;

namespace ScoutConfig.Transport.Core
{
    /// <summary>
    /// Replays recorded device event batches to OnGetEventsQuene on a background thread, pausing
    /// between batches to imitate real timing.
    /// </summary>
    public class TrackEmulator : IDisposable
    {
        private readonly string _path;
        private bool _disposed;
        
        public event Transport.GetEventsQueueDelegate OnGetEventsQuene;

        public ConfigurationTerminalInfo Terminal { get; set; }

        public List<BaseEventWithDateTime> TrackEvents { get; set; }
        /// <summary>
        /// Multiplies each recorded pause, so 2 gives half-speed playback and 0.5 double speed;
        /// defaults to 1.
        /// </summary>
        public double Speed { get; set; }
        public int EventCount { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get { return TrackEvents.Count; } }

        /// <summary>
        /// Index of the next batch to replay; SendTerminalInfo resets it to 0.
        /// </summary>
        public int CurrentPosition { get; set; }
        
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public TrackEmulator(string fileName)
        {
            Speed = 1;
            _path = fileName;
            
            File.Exists(_path);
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
            // Blocks the calling thread for two seconds before replay begins.
            Thread.Sleep(2000);
            Transport.VoidDelegate invoker = ProcTrackEvents;
            // Runs replay on a thread-pool thread, so events arrive off the caller's thread.
            invoker.BeginInvoke(null, this);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        void ProcTrackEvents()
        {
            while (CurrentPosition < TrackEvents.Count)
            {
                BaseEventWithDateTime d = TrackEvents[CurrentPosition];
                var list = d.Event.ToList();
                var q = new Queue<DeviceEventInfo>();
                foreach (var deviceEventInfo in list)
                {
                    q.Enqueue(deviceEventInfo);
                }

                // Throws if no handler is subscribed, ending the replay.
                OnGetEventsQuene(q);
                
                if (d.Seconds != 0)
                {
                    // A 1.5-second recorded pause at Speed 2 sleeps 3000 ms; the cast truncates
                    // fractions of a millisecond.
                    Thread.Sleep((int) (Speed*d.Seconds*1000));
                }


                CurrentPosition++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void SendTerminalInfo()
        {
            // Without a terminal nothing is sent and replay does not start.
            if (Terminal == null)
                return;
            var q = new Queue<DeviceEventInfo>();

            // Sends an empty queue first, then restarts replay from the beginning.
            OnGetEventsQuene(q);
            CurrentPosition = 0;

            Start();
        }
    }

    /// <summary>
    /// One recorded batch of device events with the pause, in seconds, that follows it.
    /// </summary>
    public class BaseEventWithDateTime
    {
        public double Seconds { get; set; }
        public Queue<DeviceEventInfo> Event { get; set; }
    }
}
