/*
 * Asks for the notifications of one user, serialized as the service type byte followed by the
 * UserGuid string; the byte-array constructor parses a buffer in that layout.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Scout.Common.Libraries.Data;
using ScoutConfig.Transport.Transport.ScoutAppServer;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    public class GetNotificationsTaskData:ConfiguratorTaskData
    {
        private string _UserGuid;

        public string UserGuid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _UserGuid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _UserGuid = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GetNotificationsTaskData(string userGuid):base(ServiceTaskType.GetNotifications)
        {
            UserGuid = userGuid;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GetNotificationsTaskData(byte[] data):base(ServiceTaskType.GetNotifications)
        {
            this.ReadFromData(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ReadDataFromBinaryReader(BinaryReader br)
        {
            base.ReadDataFromBinaryReader(br);
            // Length-prefixed string read by BinaryReader, matching the BinaryWriter.Write(string)
            // call below; a null UserGuid makes that write throw ArgumentNullException.
            UserGuid = br.ReadString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WriteToBinaryWriter(BinaryWriter bw)
        {
            base.WriteToBinaryWriter(bw);
            bw.Write(UserGuid);
        }
    }
}
