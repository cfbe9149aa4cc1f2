// Stand-in for an MT-600 terminal on a serial line. It opens one end of a pty pair, reads the
// local packs that the configurator (address 9) sends to its net number and answers them from what
// it holds in memory: what it was sent, and the log and memory a test gives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Scout.Common.Converting;
using Scout.Common.Converting.Bytes;
using Scout.MT600;
using Scout.MT600.Crc;
using Scout.MT600.EventLog;
using Scout.MT600.EventLog.DebugData;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;

namespace TerminalStandIn
{
    public partial class Mt600Terminal : LocalPackDevice
    {
        /// <summary>
        /// Debug data is answered in pieces of at most this many bytes; the transport asks for the
        /// rest.
        /// </summary>
        public const int DebugDataPiece = 256;

        private readonly MemoryStream _firmware = new MemoryStream();

        public Mt600Terminal(string portName, byte netNumber, uint id, string password = "")
            : base(portName, netNumber)
        {
            Id = id;
            Password = password;
            Mode = WorkModes.Default;
        }

        public uint Id { get; private set; }
        public string Password { get; private set; }
        public WorkModes Mode { get; private set; }
        public int Resets { get; private set; }
        public byte[] Settings { get; set; } = new byte[0];
        public byte[] WireSettings { get; set; } = new byte[0];
        public byte[] CalibrationTable { get; private set; } = new byte[0];

        /// <summary>
        /// The firmware image put together from the blocks received.
        /// </summary>
        public byte[] Firmware
        {
            get { lock (_firmware) return _firmware.ToArray(); }
        }

        /// <summary>
        /// The event log answered to EventsLog1 requests, and the memory read by DebugData ones.
        /// </summary>
        public List<EventInfo> EventsLog { get; } = new List<EventInfo>();
        public byte[] Memory { get; set; } = new byte[0];

        /// <summary>
        /// Live readings answered to a MultiPack poll, and the debug messages answered to
        /// DebugData1 (by date, in pieces, then an empty answer) and DebugInfo requests (by index).
        /// </summary>
        public List<DataPack> Values { get; } = new List<DataPack>();
        public List<DebugMessage> DebugMessages { get; } = new List<DebugMessage>();

        /// <summary>
        /// The addresses of the firmware blocks received (files sent by kind: Files).
        /// </summary>
        public List<uint> FirmwareBlocks { get; } = new List<uint>();
        private int _debugCursor;

        /// <summary>
        /// A clear pack (type word only) asks for what the terminal holds; a pack with data sets it.
        /// </summary>
        protected override BasePack Answer(BasePack request)
        {
            switch (request.Type)
            {
                case PackType.Node:
                    return new NodePack
                    {
                        Type = PackType.Node, NetNumber = NetNumber, DeviceType = 1, HardwareVersion = 1,
                        BootloaderVersion = 1, FirmwareVersion = 1, SettingsCrc = Crc16.Calculate(Settings),
                        WireSettingsCrc = Crc16.Calculate(WireSettings), CalibrationTableCrc = Crc16.Calculate(CalibrationTable)
                    };
                case PackType.SetWorkMode:
                    if (!request.IsClearPack)
                    {
                        Mode = ((SetWorkModePack)request).WorkMode;
                    }
                    return new SetWorkModePack { Type = PackType.SetWorkMode, WorkMode = Mode };
                case PackType.SetID:
                    var setId = (SetIdPack)request;
                    return request.IsClearPack
                        ? new SetIdPack { Type = PackType.SetID, PasswordHash = new byte[16], NewId = Id }
                        : Command(request, setId.PasswordHash, () => Id = setId.NewId);
                case PackType.SetPassword:
                    var password = (SetPasswordPack)request;
                    // The new password comes encrypted with the old one as the key.
                    return Command(request, password.PasswordHash, () => Password = Encoding.ASCII.GetString(
                        CryptoHelper.DecryptorBytesWithAes(new byte[16], Password.PadRight(16, '\0').ToByteArray(), password.NewPassword)).TrimEnd('\0'));
                case PackType.Settings:
                    var settings = (MainSettingsDataPack)request;
                    return request.IsClearPack
                        ? new MainSettingsDataPack { Type = PackType.Settings, PasswordHash = new byte[16], Dump = Settings }
                        : Command(request, settings.PasswordHash, () => Settings = settings.Dump);
                case PackType.WiresSettings:
                    var wires = (WireSettingsDataPack)request;
                    return request.IsClearPack
                        ? new WireSettingsDataPack { Type = PackType.WiresSettings, Dump = WireSettings }
                        : Command(request, null, () => WireSettings = wires.Dump);
                case PackType.CalibrationTable:
                    var table = (CalibrationTablePack)request;
                    if (request.IsClearPack)
                    {
                        return new CalibrationTablePack { Type = PackType.CalibrationTable, Dump = CalibrationTable };
                    }
                    CalibrationTable = table.Dump;
                    return Reply(request, AnswerErrorCodes.Ok);
                case PackType.FWBlock:
                    var block = (FwBlockPack)request;
                    return Command(request, null, () =>
                    {
                        lock (_firmware)
                        {
                            if (block.Address == 0)
                            {
                                _firmware.SetLength(0);
                            }
                            FirmwareBlocks.Add(block.Address);
                            _firmware.Position = block.Address;
                            _firmware.Write(block.Dump, 0, block.Dump.Length);
                        }
                    });
                case PackType.FwUpdate:
                    return Command(request, null, null);
                case PackType.Reset:
                    // A reset is not answered; the terminal starts again in normal work.
                    Resets++;
                    Mode = WorkModes.Default;
                    return null;
                case PackType.EventsLog1:
                    return EventsLogAnswer(request);
                case PackType.DebugData:
                    var asked = (EventPack)request;
                    if (asked.Address + asked.DumpSize > Memory.Length)
                    {
                        return Reply(request, AnswerErrorCodes.Invalidparams);
                    }
                    var size = Math.Min((int)asked.DumpSize, DebugDataPiece);
                    return new DebugDataPack
                    {
                        Type = PackType.DebugData, Address = asked.Address, DumpSize = (ushort)size,
                        Dump = Memory.Skip((int)asked.Address).Take(size).ToArray()
                    };
                case PackType.MultiPack:
                    var values = new MultiPack { Type = PackType.MultiPack };
                    Values.ForEach(values.Add);
                    return values;
                case PackType.DebugData1:
                    return DebugMessagesAnswer((DebugData1Pack)request);
                case PackType.DebugInfo:
                    var info = (DebugInfoPack)request;
                    var next = DebugMessages.Where(m => m.Index >= info.OffsetIndex).Take(2).ToList();
                    if (next.Count == 0)
                    {
                        return Reply(request, AnswerErrorCodes.NoData);
                    }
                    var infoAnswer = new DebugInfoPack { Type = PackType.DebugInfo, DateFrom = info.DateFrom, DateTo = info.DateTo, OffsetIndex = next.Last().Index + 1 };
                    infoAnswer.DebugMessages.AddRange(next);
                    return infoAnswer;
                case PackType.ScanWireless:
                case PackType.GetWireless:
                case PackType.GetBluetoothScan:
                case PackType.BindWirelessSensor:
                case PackType.BindBluetoothDevice:
                case PackType.FileTransfer:
                case PackType.Sms:
                case PackType.Beep:
                case PackType.CreateSnapshot:
                case PackType.FileByNameRequestPack:
                    return StandManagerAnswer(request);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The messages of the range go two to an answer; the request that follows the last piece
        /// gets an answer without messages, and a new range starts from the first again.
        /// </summary>
        private BasePack DebugMessagesAnswer(DebugData1Pack asked)
        {
            var range = DebugMessages.Where(m => m.Date >= asked.DateFrom && m.Date <= asked.DateTo).ToList();
            var answer = new DebugData1Pack { Type = PackType.DebugData1, DateFrom = asked.DateFrom, DateTo = asked.DateTo };
            answer.DebugMessages.AddRange(range.Skip(_debugCursor).Take(2));
            _debugCursor = answer.DebugMessages.Count == 0 ? 0 : _debugCursor + answer.DebugMessages.Count;
            return answer;
        }

        /// <summary>
        /// The request holds the date range; the answer carries the records that fall in it.
        /// </summary>
        private BasePack EventsLogAnswer(BasePack request)
        {
            if (request.IsClearPack)
            {
                return Reply(request, AnswerErrorCodes.Invalidparams);
            }
            var asked = (EventsLog1Pack)request;
            var from = asked.DateFrom.ConvertToUnixTimestamp();
            var to = asked.DateTo.ConvertToUnixTimestamp();
            using (var dump = new MemoryStream())
            using (var writer = new BinaryWriter(dump))
            {
                foreach (var info in EventsLog.Where(e => e.EventDate.ConvertToUnixTimestamp() >= from && e.EventDate.ConvertToUnixTimestamp() <= to))
                {
                    info.WriteToStream(writer);
                }
                writer.Flush();
                return new EventsLog1Pack { Type = PackType.EventsLog1, DateFrom = asked.DateFrom, DateTo = asked.DateTo, Dump = dump.ToArray() };
            }
        }

        /// <summary>
        /// Writes are taken only in command mode, which the transport sets first, and where the
        /// pack carries a password hash, only with the hash of the current password and id.
        /// </summary>
        private AnswerPack Command(BasePack request, byte[] passwordHash, Action apply)
        {
            if (Mode != WorkModes.PackTransportMode)
            {
                return Reply(request, AnswerErrorCodes.UnknownState);
            }
            if (passwordHash != null && !passwordHash.SequenceEqual(CryptoHelper.CreateDevicePasswordHash(Password, Id)))
            {
                return Reply(request, AnswerErrorCodes.WrongPassword);
            }
            if (apply != null)
            {
                apply();
            }
            return Reply(request, AnswerErrorCodes.Ok);
        }
    }
}
