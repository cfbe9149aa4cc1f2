using System;
using System.IO;
using System.Runtime.CompilerServices;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using ScoutConfig.Transport.ConfigurationService;

namespace ScoutConfig.Transport.Helpers
{
    /// <summary>
    /// Binary helpers for configuration task signatures and states. Every reader must consume
    /// fields in exactly the order and width its matching writer emits them, since nothing in the
    /// stream marks field boundaries.
    /// </summary>
    public static class ConvertHelper
    {
        #region public methods

        /// <summary>
        /// Deserialisation of task signature
        /// </summary>
        /// <param name="br"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ConfigurationTasksSignature ReadConfigurationTasksSignatureFromStream(this BinaryReader br)
        {
            // Layout is one type byte, then the terminal id as read by
            // UniqueTerminalId.ReadFromReader, then an 8-byte DateTime.ToBinary value; FromBinary
            // restores the DateTimeKind along with the ticks.
            var taskSignature = new ConfigurationTasksSignature
            { ConfigurationTasksType = (ConfigurationTasksType)br.ReadByte(), UniqueID = UniqueTerminalId.ReadFromReader(br), CreateDate = DateTime.FromBinary(br.ReadInt64()) };

            return taskSignature;
        }

        /// <summary>
        /// Deserialisation of task state
        /// </summary>
        /// <param name="br"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ConfigurationTaskState ReadConfigurationTaskStateFromStream(this BinaryReader br)
        {
            // Layout is 1 + 4 + 8 + 1 = 14 bytes: try count, last frame number, progress as a
            // double, then the state byte. Any change must also be made in ToByteArray for
            // ConfigurationTaskState and in ReadFromBinaryReader.
            var taskState = new ConfigurationTaskState
            { TryCount = br.ReadByte(), LastFrameNumber = br.ReadInt32(), ProcessState = br.ReadDouble(), ConfigurationState = (ConfigurationState)br.ReadByte() };

            return taskState;
        }

        /// <summary>
        /// Deserialisation of id
        /// </summary>
        /// <param name="br"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UniqueTerminalId ReadUniqueTerminalIdFromStream(this BinaryReader br)
        {
            // Reads an Int32 protocol code, one net-number byte, then a length-prefixed string, so
            // the serial id costs its encoded bytes plus a 7-bit-encoded length.
            return new UniqueTerminalId { ProtocolId = (ProtocolCode)br.ReadInt32(), NetNumber = br.ReadByte(), SerialId = br.ReadString() };
        }

        /// <summary>
        /// Serialisation of task signature
        /// </summary>
        /// <param name="taskSignature"></param>
        /// <returns>byte[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ToByteArray(this ConfigurationTasksSignature taskSignature)
        {
            // The signature bytes are read back by ReadConfigurationTasksSignatureFromStream and
            // ReadTaskSignatureFromBinaryReader, so the field order here must stay in step with
            // both.
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write((byte)taskSignature.ConfigurationTasksType);
            bw.Write(taskSignature.UniqueID.ToByteArray());
            bw.Write(taskSignature.CreateDate.ToBinary());

            // ToArray copies the written bytes before the writer is closed, because closing the
            // writer also closes the stream underneath it.
            var res = ms.ToArray();
            bw.Close();
            ms.Close();
            return res;
        }

        /// <summary>
        /// Deserialisation of task signature
        /// </summary>
        /// <param name="br"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ConfigurationTasksSignature ReadTaskSignatureFromBinaryReader(BinaryReader br)
        {
            // Same layout as ReadConfigurationTasksSignatureFromStream; the two must change
            // together.
            var taskSignature = new ConfigurationTasksSignature
            { ConfigurationTasksType = (ConfigurationTasksType)br.ReadByte(), UniqueID = UniqueTerminalId.ReadFromReader(br), CreateDate = DateTime.FromBinary(br.ReadInt64()) };

            return taskSignature;
        }

        /// <summary>
        /// Deserialisation of task state
        /// </summary>
        /// <param name="state"></param>
        /// <param name="br"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReadFromBinaryReader(this ConfigurationTaskState state, BinaryReader br)
        {
            // Fills an existing state in place, reading the same 14-byte layout that ToByteArray
            // writes.
            state.TryCount = br.ReadByte();
            state.LastFrameNumber = br.ReadInt32();
            state.ProcessState = br.ReadDouble();
            state.ConfigurationState = (ConfigurationState)br.ReadByte();
        }

        /// <summary>
        /// Deserialisation of task
        /// </summary>
        /// <param name="task"></param>
        /// <param name="br"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReadFromBinaryReader(this ConfigurationTask task, BinaryReader br)
        {
            // A fresh state is made first so the state fields are read before the comment string
            // and the data block.
            task.State = new ConfigurationTaskState();
            task.State.ReadFromBinaryReader(br);
            task.Comment = br.ReadString();
            // A length of zero leaves Data untouched instead of setting an empty array. A length
            // larger than the bytes left makes ReadBytes return a shorter array without throwing.
            var datalen = br.ReadInt32();
            if (datalen != 0)
            {
                task.Data = br.ReadBytes(datalen);
            }
        }

        /// <summary>
        /// Serialisation of task state
        /// </summary>
        /// <param name="taskState"></param>
        /// <returns>byte[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ToByteArray(this ConfigurationTaskState taskState)
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            // TryCount is written as one byte to match the ReadByte on the read side, and the
            // state is cast to byte for the same reason.
            bw.Write(taskState.TryCount);
            bw.Write(taskState.LastFrameNumber);
            bw.Write(taskState.ProcessState);
            bw.Write((byte)taskState.ConfigurationState);
            var res = ms.ToArray();
            bw.Close();
            ms.Close();
            return res;
        }

        /// <summary>
        /// Hash of task signature
        /// </summary>
        /// <param name="taskSignature"></param>
        /// <returns>int</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetSpecificHashCode(ConfigurationTasksSignature taskSignature)
        {
            // Built only from the fields ToByteArray writes, so a signature read back from an
            // event hashes like the one it was written from. The struct's own GetHashCode is not
            // used because it also covers the extension data and the event field. The terminal
            // id hash treats a null serial id as empty, as the id's serialisation does.
            unchecked
            {
                var hash = (int)taskSignature.ConfigurationTasksType;
                hash = (hash * 397) ^ taskSignature.UniqueID.GetHashCode();
                hash = (hash * 397) ^ taskSignature.CreateDate.Ticks.GetHashCode();
                return hash;
            }
        }

        #endregion
    }
}
