/*
 * Defines the base binary form of a task: one byte for ServiceTaskType, with subclasses appending
 * their own fields after it. GetTaskData serializes and ReadFromData parses, each through the
 * overridable step, so derived fields follow the type byte.
 */
using System.IO;
using System.Runtime.CompilerServices;
using ScoutConfig.Transport.Transport.ScoutAppServer;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    public  class ConfiguratorTaskData:BaseConfiguratorTaskData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfiguratorTaskData(ServiceTaskType serviceTaskType)
        {
            ServiceTaskType = serviceTaskType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfiguratorTaskData(byte[] data)
        {
            // Reads only the type byte; TaskDataFactory uses this to pick the derived type.
            ReadFromData(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFromData(byte[] taskData)
        {
            using (var ms = new MemoryStream(taskData))
            {
                using (var br = new BinaryReader(ms))
                {
                    // Virtual call, so a derived instance parses its own fields too; bytes left
                    // after the last field are ignored, and an empty buffer raises
                    // EndOfStreamException.
                    ReadDataFromBinaryReader(br);
                }
            }

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ReadDataFromBinaryReader(BinaryReader br)
        {
            ServiceTaskType = (ServiceTaskType)br.ReadByte();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetTaskData()
        {

            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            WriteToBinaryWriter(bw);
            var result = ms.ToArray();
            bw.Close();
            ms.Close();
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WriteToBinaryWriter(BinaryWriter bw)
        {
            bw.Write((byte)ServiceTaskType);
        }
    }
}
