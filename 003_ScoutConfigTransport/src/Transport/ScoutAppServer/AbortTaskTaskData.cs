/*
 * Carries an abort request that names one configuration task by its signature, serialized as the
 * base service type byte followed by the signature bytes. GetTaskData writes an instance in that
 * layout, and the byte-array constructor reads a buffer laid out the same way.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Scout.Common.Libraries.Data;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Transport.ScoutAppServer;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    public class AbortTaskTaskData:ConfiguratorTaskData
    {
        private ConfigurationTasksSignature _TaskSignature;

        public ConfigurationTasksSignature TaskSignature
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _TaskSignature; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _TaskSignature = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AbortTaskTaskData(ConfigurationTasksSignature taskSignature)
            : base(ServiceTaskType.AbortTask)
        {
            this.TaskSignature = taskSignature;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AbortTaskTaskData(byte[] data)
            : base(ServiceTaskType.AbortTask)
        {
            this.ReadFromData(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ReadDataFromBinaryReader(BinaryReader br)
        {
            base.ReadDataFromBinaryReader(br);
            // Runs after the base read has consumed the type byte, so the signature starts at the
            // second byte.
            this.TaskSignature = ConvertHelper.ReadTaskSignatureFromBinaryReader(br);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WriteToBinaryWriter(BinaryWriter bw)
        {
            base.WriteToBinaryWriter(bw);
            bw.Write(ConvertHelper.ToByteArray(TaskSignature));
        }
    }
}
