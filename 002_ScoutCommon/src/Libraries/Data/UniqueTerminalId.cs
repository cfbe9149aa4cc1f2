/*
 * Identifies a terminal by protocol, net number and serial id, and turns it into bytes and back.
 * ToByteArray and ReadFromReader use the same field order, so bytes from one read back through the
 * other. The writer, equality and the hash all treat a null serial id as empty, so an id stays
 * equal to itself after a round trip.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Scout.Common.Protocols.Enums;

namespace Scout.Common.Libraries.Data
{
    /// <summary>
    /// A terminal's identity: protocol, net number and serial id. Bytes: Int32 protocol, one
    /// net-number byte, then the serial id as BinaryWriter writes a string.
    /// </summary>
    [Serializable]
    [DataContract]
    public struct UniqueTerminalId : IEquatable<UniqueTerminalId>
    {
        /// <summary>
        /// The int is cast to ProtocolCode without checking that it names a member.
        /// </summary>
        public UniqueTerminalId(int protocolId, byte netNumber, string serialId)
            : this((ProtocolCode)protocolId, netNumber, serialId)
        {
        }

        public UniqueTerminalId(ProtocolCode protocolId, byte netNumber, string serialId)
            : this()
        {
            ProtocolId = protocolId;
            NetNumber = netNumber;
            SerialId = serialId;
        }

        [DataMember]
        public ProtocolCode ProtocolId { get; set; }

        [DataMember]
        public byte NetNumber { get; set; }

        [DataMember]
        public string SerialId { get; set; }

        public byte[] ToByteArray()
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                // Protocol 14, net number 3 and serial "AB" give 0E 00 00 00 03 02 41 42, with the
                // string preceded by its length.
                bw.Write((int)ProtocolId);
                bw.Write(NetNumber);
                bw.Write(SerialId ?? string.Empty);
                bw.Flush();
                return ms.ToArray();
            }
        }

        public static UniqueTerminalId ReadFromReader(BinaryReader br)
        {
            // C# evaluates arguments left to right, so these reads follow the order ToByteArray
            // wrote.
            return new UniqueTerminalId(br.ReadInt32(), br.ReadByte(), br.ReadString());
        }

        public bool Equals(UniqueTerminalId other)
        {
            return ProtocolId == other.ProtocolId && NetNumber == other.NetNumber &&
                   string.Equals(SerialId ?? string.Empty, other.SerialId ?? string.Empty, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return obj is UniqueTerminalId && Equals((UniqueTerminalId)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Overflow wraps silently here. String hashes can differ between processes, so the
                // result should not be stored.
                return ((int)ProtocolId * 397 ^ NetNumber) * 397 ^ (SerialId ?? string.Empty).GetHashCode();
            }
        }

        public static bool operator ==(UniqueTerminalId a, UniqueTerminalId b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(UniqueTerminalId a, UniqueTerminalId b)
        {
            return !a.Equals(b);
        }
    }
}
