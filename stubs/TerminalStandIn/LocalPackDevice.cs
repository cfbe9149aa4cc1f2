// Part of the terminal stand-in: a device on a serial line (one end of a pty pair) that reads the
// local packs sent to its net number and writes back the answer its subclass gives.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using Scout.MT600;
using Scout.MT600.PackTransport;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;

namespace TerminalStandIn
{
    public abstract class LocalPackDevice : IDisposable
    {
        protected readonly PacksFactory _factory = PacksFactory.Instance;
        protected readonly List<byte> _received = new List<byte>();
        private readonly SerialPort _port;

        protected LocalPackDevice(string portName, byte netNumber)
        {
            NetNumber = netNumber;
            _port = new SerialPort(portName, 115200);
            _port.DataReceived += (sender, e) => Receive();
        }

        public byte NetNumber { get; private set; }

        public void Open()
        {
            _port.Open();
        }

        /// <summary>
        /// Closes under the receive lock, so a read that the port's thread has already started ends
        /// first, and a later one sees the port closed.
        /// </summary>
        public void Dispose()
        {
            lock (_received)
            {
                _port.Dispose();
            }
        }

        /// <summary>
        /// The answer to a request with a good checksum; null for none.
        /// </summary>
        protected abstract BasePack Answer(BasePack request);

        /// <summary>
        /// Local packs stand between 0xFD and 0xFE; the bytes of an unfinished pack wait for the
        /// next read.
        /// </summary>
        private void Receive()
        {
            lock (_received)
            {
                if (!_port.IsOpen)
                {
                    return;
                }
                var data = new byte[_port.BytesToRead];
                if (data.Length == 0)
                {
                    return;
                }
                _received.AddRange(data.Take(_port.Read(data, 0, data.Length)));
                int end;
                while ((end = _received.IndexOf(0xFE)) >= 0)
                {
                    var start = _received.LastIndexOf(0xFD, end);
                    var frame = start < 0 ? null : _received.GetRange(start + 1, end - start - 1).ToArray();
                    _received.RemoveRange(0, end + 1);
                    if (frame != null)
                    {
                        Handle(frame);
                    }
                }
            }
        }

        private void Handle(byte[] frame)
        {
            try
            {
                var request = PackTransport.ReadLocalPack(frame, _factory);
                if (request == null || request.LocalReceiver != NetNumber)
                {
                    return;
                }
                var answer = request.CalculateCrc() == request.TransportInfo.Crc
                    ? Answer(request)
                    : Reply(request, AnswerErrorCodes.BadChecksum);
                if (answer != null)
                {
                    Write(answer, request.LocalSender.Value);
                }
            }
            catch (Exception ex)
            {
                // A pack type unknown to the factory, or one too short to read: no answer.
                Console.Error.WriteLine(GetType().Name + " stand-in: " + ex.Message);
            }
        }

        protected void Write(BasePack pack, byte to)
        {
            pack.TransportInfo = new LocalPackTransportInfo(NetNumber, to);
            var bytes = pack.ToByteArray();
            _port.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// The answer names the request by its CRC (FrameId).
        /// </summary>
        protected AnswerPack Reply(BasePack request, AnswerErrorCodes code)
        {
            var answer = _factory.CreateAnswer(request);
            answer.ErrCode = code;
            if (code != AnswerErrorCodes.Ok)
            {
                answer.Type = PackType.NAck;
            }
            return answer;
        }
    }
}
