/*
 * Removes one user's subscription to data events from one terminal, using the same layout as the
 * subscribe request: the service type byte, the terminal id bytes, then the UserGuid string. The
 * type byte written is UnsubscribeToTerminalDataEvents, which TaskDataFactory maps back to this
 * class.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Scout.Common.Libraries.Data;
using ScoutConfig.Transport.Transport.ScoutAppServer;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    public class UnsubscribeTerminalEventsTaskData:ConfiguratorTaskData
    {
        private UniqueTerminalId _TerminalId;

        public UniqueTerminalId TerminalId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _TerminalId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _TerminalId = value; }
        }

        private string _UserGuid;

        public string UserGuid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _UserGuid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _UserGuid = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnsubscribeTerminalEventsTaskData(UniqueTerminalId terminalId, string userGuid) : base(ServiceTaskType.UnsubscribeToTerminalDataEvents)
        {
            TerminalId = terminalId;
            UserGuid = userGuid;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnsubscribeTerminalEventsTaskData(byte[] data)
            : base(ServiceTaskType.UnsubscribeToTerminalDataEvents)
        {
            this.ReadFromData(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ReadDataFromBinaryReader(BinaryReader br)
        {
            base.ReadDataFromBinaryReader(br);
            TerminalId = UniqueTerminalId.ReadFromReader(br);
            UserGuid = br.ReadString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WriteToBinaryWriter(BinaryWriter bw)
        {
            base.WriteToBinaryWriter(bw);
            // Terminal id bytes come before the string, the same order the reader above expects;
            // changing the order on one side only makes the other misread the buffer.
            bw.Write(TerminalId.ToByteArray());
            bw.Write(UserGuid);
        }
    }
}
