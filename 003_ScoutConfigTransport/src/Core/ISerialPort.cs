/*
 * Contract for a disposable serial link that gets opened, takes byte writes and raises an event
 * for incoming data.
 */
using System;

namespace ScoutConfig.Transport.Core
{
    public interface ISerialPort : IDisposable
    {
        event Action<HidAdapterEventArgs> DataReceived;
        void Open();
        bool IsOpen { get; }
        void Write(byte[] packData, int i, int length);
    }
}
