/*
 * Requests a service client worker for one user, serialized as the type byte followed by the
 * UserGuid string.
 */
using System.IO;
using System.Runtime.CompilerServices;
using ScoutConfig.Transport.Transport.ScoutAppServer;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    public class CreateServiceClientWorkerTaskData:ConfiguratorTaskData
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
        public CreateServiceClientWorkerTaskData(string userGuid):base(ServiceTaskType.CreateServiceClientWorker)
        {
            UserGuid = userGuid;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CreateServiceClientWorkerTaskData(byte[] data)
            : base(ServiceTaskType.CreateServiceClientWorker)
        {
            this.ReadFromData(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ReadDataFromBinaryReader(BinaryReader br)
        {
            base.ReadDataFromBinaryReader(br);
            // BinaryReader.ReadString reads a string prefixed by its 7-bit encoded byte count,
            // matching BinaryWriter.Write(string).
            this.UserGuid = br.ReadString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WriteToBinaryWriter(BinaryWriter bw)
        {
            base.WriteToBinaryWriter(bw);
            // Write throws ArgumentNullException if UserGuid is null.
            bw.Write(this.UserGuid);
        }
    }
}
