/*
 * Carries a request to create a configuration task of a given type for one terminal, with a
 * payload it does not interpret. The layout is the service type byte, the ConfigurationTasksType
 * byte, the terminal id bytes, a two-byte length and then the payload bytes. The read and write
 * overrides keep this same order.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Scout.Common.Libraries.Data;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Transport.ScoutAppServer;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    public class CreateTaskTaskData:ConfiguratorTaskData
    {
        /// <summary>
        /// Payload bytes; their count travels as a ushort.
        /// </summary>
        private byte[] _Data;

        public byte[] Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Data; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _Data = value; }
        }

        private ConfigurationTasksType _TaskType;

        public ConfigurationTasksType TaskType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _TaskType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _TaskType = value; }
        }

        private UniqueTerminalId _TerminalId;

        public UniqueTerminalId TerminalId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _TerminalId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _TerminalId = value;
            }
        }
       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CreateTaskTaskData(ConfigurationTasksType taskType, UniqueTerminalId terminalId, byte[] data)
            : base(ServiceTaskType.CreateConfigurationTask)
        {
            // The array is stored as given, not copied, so later changes to the caller's array
            // change what GetTaskData writes.
            this.TaskType = taskType;
            this.Data = data;
            this.TerminalId = terminalId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CreateTaskTaskData(byte[] data)
            : base(ServiceTaskType.CreateConfigurationTask)
        {
            this.ReadFromData(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ReadDataFromBinaryReader(BinaryReader br)
        {
            base.ReadDataFromBinaryReader(br);
            this.TaskType = (ConfigurationTasksType)br.ReadByte();
            TerminalId = UniqueTerminalId.ReadFromReader(br);
            // Little-endian two-byte count of the payload bytes that follow.
            var dataLength = br.ReadUInt16();
            // If the buffer ends early, ReadBytes returns only the bytes that remain rather than
            // throwing.
            this.Data = br.ReadBytes(dataLength);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WriteToBinaryWriter(BinaryWriter bw)
        {
            base.WriteToBinaryWriter(bw);
            bw.Write((byte)this.TaskType);
            bw.Write(TerminalId.ToByteArray());
            // For example, a 10-byte payload is written as 0x0A 0x00 followed by the 10 bytes.
            bw.Write((ushort)Data.Length);
            bw.Write(this.Data);
        }
    }

}
