/*
 * Subscribes one user to data events from one terminal. The layout is the service type byte, the
 * terminal id bytes and then the UserGuid as a length-prefixed string; the read and write
 * overrides follow this order, so the buffer GetTaskData produces is the one the byte-array
 * constructor parses.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Scout.Common.Libraries.Data;
using ScoutConfig.Transport.Transport.ScoutAppServer;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    public class SubscribeToTerminalEventsTaskData: ConfiguratorTaskData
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
        public SubscribeToTerminalEventsTaskData(UniqueTerminalId terminalId, string userGuid)
            : base(ServiceTaskType.SubscribeToTerminalDataEvents)
        {
            TerminalId = terminalId;
            UserGuid = userGuid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubscribeToTerminalEventsTaskData(byte[] data)
            : base(ServiceTaskType.SubscribeToTerminalDataEvents)
        {
            this.ReadFromData(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ReadDataFromBinaryReader(BinaryReader br)
        {
            base.ReadDataFromBinaryReader(br);
            TerminalId = UniqueTerminalId.ReadFromReader(br);
            // The string follows the terminal id, so it is read only after
            // UniqueTerminalId.ReadFromReader has consumed the id's bytes.
            UserGuid = br.ReadString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WriteToBinaryWriter(BinaryWriter bw)
        {
            base.WriteToBinaryWriter(bw);
            bw.Write(TerminalId.ToByteArray());
            bw.Write(UserGuid);
        }
    }
}
