// The stand manager's part of the MT-600 stand-in: the wireless sensors and Bluetooth devices the
// terminal hears (given by a test) and the bindings it is sent, files written to it and read back,
// the SMS and beeps it is asked for, the camera snapshots it takes from the pictures a test gives,
// and the readings a test makes it report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using FileInfo = Scout.MT600.Packs.FileInfo;

namespace TerminalStandIn
{
    public partial class Mt600Terminal
    {
        /// <summary>
        /// A scan makes the next list request answer with what is heard; the one after it answers
        /// Ok, which ends the list.
        /// </summary>
        private bool _wirelessToList;
        private bool _bluetoothToList;

        public List<WirelessDescriptor> WirelessSensors { get; } = new List<WirelessDescriptor>();
        public List<BluetoothDescriptor> BluetoothDevices { get; } = new List<BluetoothDescriptor>();
        /// <summary>
        /// Added to under their own lock, as the tests read them.
        /// </summary>
        public List<BasePack> Bindings { get; } = new List<BasePack>();
        public Dictionary<TransferFileType, byte[]> Files { get; } = new Dictionary<TransferFileType, byte[]>();
        public List<SmsPack> SmsSent { get; } = new List<SmsPack>();
        public int Beeps { get; private set; }

        /// <summary>
        /// The picture each camera (by its mask bit) takes, and the files of the snapshots taken.
        /// </summary>
        public Dictionary<byte, byte[]> Cameras { get; } = new Dictionary<byte, byte[]>();
        public Dictionary<string, byte[]> CameraFiles { get; } = new Dictionary<string, byte[]>();

        private BasePack StandManagerAnswer(BasePack request)
        {
            switch (request)
            {
                case FileTransferPack file when file.IsRequest:
                    byte[] held;
                    Files.TryGetValue(file.FileType, out held);
                    return new FileTransferPack
                    {
                        Type = PackType.FileTransfer, FileType = file.FileType, Offset = file.Offset,
                        Dump = (held ?? new byte[0]).Skip((int)file.Offset).Take(file.RequestFileSize ?? 0).ToArray()
                    };
                case FileTransferPack file:
                    byte[] old;
                    var data = file.Offset == 0 || !Files.TryGetValue(file.FileType, out old) ? new byte[0] : old.Take((int)file.Offset).ToArray();
                    Files[file.FileType] = data.Concat(file.Dump ?? new byte[0]).ToArray();
                    return Reply(request, AnswerErrorCodes.Ok);
                case FileByNamePack asked when asked.IsRequest && CameraFiles.ContainsKey(asked.FileName):
                    var picture = CameraFiles[asked.FileName];
                    for (var offset = 0; offset < picture.Length; offset += 200)
                    {
                        var part = picture.Skip(offset).Take(200).ToArray();
                        Write(new FileByNamePack
                        {
                            Type = PackType.FileByNameRequestPack, FullSize = (uint)picture.Length, Offset = (uint)offset,
                            DataSize = (ushort)part.Length, FileName = asked.FileName, Data = part
                        }, request.LocalSender.Value);
                    }
                    return null;
                case SnapshotPack snapshot:
                    Write(Reply(request, AnswerErrorCodes.Ok), request.LocalSender.Value);
                    // The terminal takes the pictures and then tells which files it made.
                    Task.Delay(200).ContinueWith(t => Snapshot(snapshot.CamMask, request.LocalSender.Value));
                    return null;
                case SmsPack sms:
                    lock (SmsSent)
                    {
                        SmsSent.Add(sms);
                    }
                    return Reply(request, AnswerErrorCodes.Ok);
                case BeepPack _:
                    Beeps++;
                    return Reply(request, AnswerErrorCodes.Ok);
                case BindWirelessPack _:
                case BindBluetoothDevicePack _:
                    lock (Bindings)
                    {
                        Bindings.Add(request);
                    }
                    return Reply(request, AnswerErrorCodes.Ok);
            }
            switch (request.Type)
            {
                case PackType.ScanWireless:
                    _wirelessToList = _bluetoothToList = true;
                    return Reply(request, AnswerErrorCodes.Ok);
                case PackType.GetWireless when _wirelessToList:
                    _wirelessToList = false;
                    return List(PackType.GetWireless, WirelessSensors, (w, s) =>
                    {
                        w.Write(s.Protocol);
                        w.Write(s.Id);
                        w.Write(s.IdExt);
                        Text(w, s.UserId);
                        w.Write(s.Rssi);
                    });
                case PackType.GetBluetoothScan when _bluetoothToList:
                    _bluetoothToList = false;
                    return List(PackType.GetBluetoothScan, BluetoothDevices, (w, d) =>
                    {
                        Text(w, d.DeviceName);
                        w.Write((byte)d.MAC.Length);
                        w.Write(d.MAC);
                        Text(w, d.Tag);
                        w.Write(d.Rssi);
                    });
                case PackType.GetWireless:
                case PackType.GetBluetoothScan:
                    return Reply(request, AnswerErrorCodes.Ok);
                default:
                    return Reply(request, AnswerErrorCodes.Invalidparams);
            }
        }

        /// <summary>
        /// The terminal reports a reading of one of its sensors to the configurator.
        /// </summary>
        public void Report(DataPack reading)
        {
            lock (_received)
            {
                Write(reading, 9);
            }
        }

        private void Snapshot(byte camMask, byte to)
        {
            var taken = Cameras.Where(c => (c.Key & camMask) != 0).Select(c =>
            {
                var name = c.Key + "_" + (CameraFiles.Count + 1) + ".jpg";
                CameraFiles[name] = c.Value;
                return new FileInfo { RecordReason = RecordReason.OnRequest, FileName = name };
            }).ToArray();
            lock (_received)
            {
                Write(new FileInfoPack { Type = PackType.FileInfo, RecordsNumber = (byte)taken.Length, FileInfo = taken }, to);
            }
        }

        /// <summary>
        /// The list answers are only read by the configurator, so their classes write nothing;
        /// the stand-in lays the records out as those classes read them.
        /// </summary>
        private static BasePack List<T>(PackType type, List<T> items, Action<BinaryWriter, T> write)
        {
            using (var data = new MemoryStream())
            using (var writer = new BinaryWriter(data))
            {
                writer.Write((byte)items.Count);
                items.ForEach(item => write(writer, item));
                writer.Flush();
                return new RawPack { Type = type, Data = data.ToArray() };
            }
        }

        private static void Text(BinaryWriter writer, string text)
        {
            var bytes = Encoding.GetEncoding(1251).GetBytes(text ?? "");
            writer.Write((byte)bytes.Length);
            writer.Write(bytes);
        }

        private class RawPack : BasePack
        {
            public byte[] Data { get; set; }

            public override void ReadFromBinaryReader(BinaryReader br, int size)
            {
                Data = br.ReadBytes(size);
            }

            public override List<byte> GetDataBytes()
            {
                return Data.ToList();
            }
        }
    }
}
