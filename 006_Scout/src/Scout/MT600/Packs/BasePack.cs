/*
 * Common base for the device protocol packs: it parses and rebuilds the two-byte type word that
 * starts every pack and leaves the data after it to subclasses. ReadPack reads the type word,
 * splits off the 0x8000 flag bit, asks the PacksFactory for a matching subclass, stores the flag
 * on it and hands the remaining bytes to its ReadFromBinaryReader. GetPackTypeAndDataList does the
 * reverse, putting the flag back ahead of GetDataBytes. CalculateCrc and ToByteArray need
 * TransportInfo set and pass the work to PackTransport.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.PackTransport;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{

    public abstract class BasePack
    {
        public const string PacksFieldValueSeparator = ":";
        public const string PacksFieldsSeparator = "; ";

        public PackType Type { get; set; }
        public virtual ushort Size { get; set; }

        public bool IsClearPack { get; set; }
        public PackTransportInfo TransportInfo { get; set; }

        /// <summary>
        /// Null unless TransportInfo is a LocalPackTransportInfo; LocalReceiver follows the same
        /// rule.
        /// </summary>
        public byte? LocalSender
        {
            get
            {
                if (TransportInfo != null && TransportInfo is LocalPackTransportInfo)
                    return (TransportInfo as LocalPackTransportInfo).Sender;
                return null;
            }
        }

        public byte? LocalReceiver
        {
            get
            {
                if (TransportInfo != null && TransportInfo is LocalPackTransportInfo)
                    return (TransportInfo as LocalPackTransportInfo).Receiver;
                return null;
            }
        }

        /// <summary>
        /// size is the count of data bytes after the type word, as worked out in ReadPack.
        /// </summary>
        public abstract void ReadFromBinaryReader(BinaryReader br, int size);
        public abstract List<byte> GetDataBytes();

        /// <summary>
        /// size covers the type word plus the data. Example: size 8 with type word 0x8005 gives the
        /// flag set, PackType 5 and six data bytes. If the factory has no pack for the type, null
        /// is returned with the type word consumed and the data still unread.
        /// </summary>
        public static BasePack ReadPack(BinaryReader br, ushort size, PacksFactory factory)
        {
            ushort packType = br.ReadUInt16();
            bool isSource = (packType & 0x8000) > 0;
            PackType type = (PackType)(ushort)(packType & 0x7fff);
            BasePack pack = factory.CreatePack(type);
            if (pack == null)
                return null;
            pack.Size = size;
            // The top bit means something different in each subclass; for classes not listed here
            // it is dropped, and GetPackTypeAndDataList later writes it back as zero.
            if (pack is DataPack)
                (pack as DataPack).IsSourceData = isSource;
            else if (pack is MultiPack)
                (pack as MultiPack).IsSnaphotPack = isSource;
            else if (pack is EventPack)
                (pack as EventPack).IsOnlineData = isSource;
            else if (pack is DebugData1Pack)
                (pack as DebugData1Pack).IsFirstRequest = isSource;
            else if (pack is DebugInfoPack)
                (pack as DebugInfoPack).IsFirstRequest = isSource;
            else if (pack is FileTransferPack)
                (pack as FileTransferPack).IsRequest = isSource;
            else if (pack is FileByNamePack)
                (pack as FileByNamePack).IsRequest = isSource;
            int dataSize = size - sizeof(ushort);
            // A size of exactly 2 is a type word with no data: the pack is marked clear and its
            // reader is never called.
            if (dataSize == 0)
                pack.IsClearPack = true;
            else
            {
                pack.IsClearPack = false;
                pack.ReadFromBinaryReader(br, dataSize);
            }
            return pack;
        }

        /// <summary>
        /// Throws ArgumentException when no transport is set, because PackTransport computes the
        /// CRC from both the pack and its transport info.
        /// </summary>
        public byte CalculateCrc()
        {
            if (TransportInfo == null)
                throw new System.ArgumentException(Resources.Pack_must_have_Transport_to_CalculateCrc);
            return PackTransport.PackTransport.CalculateCrc(this, TransportInfo);
        }

        public byte[] ToByteArray()
        {
            if (TransportInfo == null)
                throw new System.ArgumentException(Resources.BasePack_ToByteArray_Pack_must_have_Transport_to_get_byte_Arrray);
            // Hands the type word and data to PackTransport together with the transport info.
            return PackTransport.PackTransport.PackToByteArray(GetPackTypeAndDataList(), TransportInfo);
        }

        /// <summary>
        /// Builds the transport part first (exchange mode, or sender and receiver, then the CRC in
        /// hex), then the pack type caption, which DataPack instances leave out; each part ends
        /// with PacksFieldsSeparator so subclass overrides can keep appending.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            //Transport Info
            if (TransportInfo != null)
            {
                if (TransportInfo is ServerPackTransportInfo)
                {
                    ServerPackTransportInfo serverTransportInfo = TransportInfo as ServerPackTransportInfo;
                    sb.Append(serverTransportInfo.Mode.ToLocalizationString());
                    sb.Append(PacksFieldsSeparator);
                    AddFieldToStringBuilder(sb, Resources.PackCrc, serverTransportInfo.Crc.ToHexString());
                }
                else if (TransportInfo is LocalPackTransportInfo)
                {
                    LocalPackTransportInfo localTransportInfo = TransportInfo as LocalPackTransportInfo;
                    sb.Append(localTransportInfo.Sender);
                    sb.Append(Resources.LocalTransportSenderAndReceiverSeparator);
                    sb.Append(localTransportInfo.Receiver);
                    sb.Append(PacksFieldsSeparator);
                    AddFieldToStringBuilder(sb, Resources.PackCrc, localTransportInfo.Crc.ToHexString());
                }
            }

            //Pack Info
            if (!(this is DataPack))
                sb.Append(Type.ToLocalizationString() + PacksFieldsSeparator);

            return sb.ToString();
        }

        /// <summary>
        /// Appends name, colon, value and the "; " separator, so a run of fields reads "A:1; B:2; "
        /// with a trailing separator.
        /// </summary>
        protected static void AddFieldToStringBuilder(StringBuilder sb, string fieldName, string fieldValue)
        {
            sb.Append(fieldName);
            sb.Append(PacksFieldValueSeparator);
            sb.Append(fieldValue);
            sb.Append(PacksFieldsSeparator);
        }

        /// <summary>
        /// Reads a code page 1251 text up to its NUL; the NUL is consumed but not stored.
        /// </summary>
        protected static string ReadText(BinaryReader br)
        {
            var bytes = new List<byte>();
            byte b;
            // A stream that ends before the NUL makes ReadByte throw EndOfStreamException.
            while ((b = br.ReadByte()) != 0)
                bytes.Add(b);
            return Encoding.GetEncoding(1251).GetString(bytes.ToArray());
        }

        /// <summary>
        /// Writes a text in code page 1251 followed by the NUL that ReadText stops at.
        /// </summary>
        protected static void WriteString(List<byte> data, string text)
        {
            // A null text is written as an empty string, so only the NUL byte goes out.
            data.AddRange(Encoding.GetEncoding(1251).GetBytes(text ?? string.Empty));
            data.Add(0x00);
        }

        public List<byte> GetPackTypeAndDataList()
        {
            // A clear pack contributes no data bytes, and GetDataBytes is not called.
            List<byte> dataList = IsClearPack
                ? new List<byte>()
                : GetDataBytes();

            List<byte> packTypeAndData = new List<byte>();

            // Checks the same subclass list as ReadPack, so a pack that is read and written again
            // keeps its flag bit.
            bool isSource = this is DataPack && (this as DataPack).IsSourceData ||
                            this is MultiPack && (this as MultiPack).IsSnaphotPack ||
                            this is EventPack && (this as EventPack).IsOnlineData ||
                            this is DebugData1Pack && (this as DebugData1Pack).IsFirstRequest ||
                            this is DebugInfoPack && (this as DebugInfoPack).IsFirstRequest ||
                            this is FileTransferPack && (this as FileTransferPack).IsRequest ||
                            this is FileByNamePack && (this as FileByNamePack).IsRequest;

            // Example: Type 5 with the flag set goes out as type word 0x8005, followed by the data
            // bytes.
            packTypeAndData.AddRange(ByteArrayConverter.ToByteArray((ushort)(isSource ? (PackType)((ushort)Type | 0x8000) : Type)));
            packTypeAndData.AddRange(dataList.ToArray());

            return packTypeAndData;
        }
    }

}
