/*
 * Abstract root of the task data types, holding the ServiceTaskType that identifies each task and
 * declaring the read and write steps that subclasses implement for binary serialization.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    public abstract class BaseConfiguratorTaskData
    {
        private ServiceTaskType _ServiceTaskType;

        public ServiceTaskType ServiceTaskType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ServiceTaskType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ServiceTaskType = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BaseConfiguratorTaskData()
        {
        }

        /// <summary>
        /// Each override reads fields in the same order its write counterpart writes them.
        /// </summary>
        protected abstract void ReadDataFromBinaryReader(BinaryReader br);
        protected abstract void WriteToBinaryWriter(BinaryWriter bw);
    }
}
