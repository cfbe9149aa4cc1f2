/*
 * Sends a list of terminal ids, serialized as the service type byte, a four-byte signed count and
 * then each id's bytes in array order. The reader checks the count against the bytes still in the
 * buffer before allocating the array.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Scout.Common.Libraries.Data;
using ScoutConfig.Transport.Transport.ScoutAppServer;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    public class GetValidTerminalsTaskData:ConfiguratorTaskData
    {

        private UniqueTerminalId[] _TerminalIds;

        public UniqueTerminalId[] TerminalIds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _TerminalIds; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _TerminalIds = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GetValidTerminalsTaskData(UniqueTerminalId[] terminalIds):base(ServiceTaskType.GetValidTerminals)
        {
            TerminalIds = terminalIds;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GetValidTerminalsTaskData(byte[] data)
            : base(ServiceTaskType.GetValidTerminals)
        {
            this.ReadFromData(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ReadDataFromBinaryReader(BinaryReader br)
        {
            base.ReadDataFromBinaryReader(br);
            int length = br.ReadInt32();
            // Rejects a negative count, or one larger than the bytes left in the stream, before
            // the array is allocated; for example, a count of 10 with 4 bytes remaining throws
            // InvalidDataException. A count of 0 yields an empty array.
            if (length < 0 || length > br.BaseStream.Length - br.BaseStream.Position)
            {
                throw new InvalidDataException("Invalid terminal id count.");
            }
            TerminalIds=new UniqueTerminalId[length];
                  for (int i = 0; i < length; i++)
                  {
                      TerminalIds[i] = UniqueTerminalId.ReadFromReader(br);
                  }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WriteToBinaryWriter(BinaryWriter bw)
        {
            base.WriteToBinaryWriter(bw);
            // The Int32 count goes first so the reader knows how many ids follow.
            bw.Write(TerminalIds.Length);
            foreach (UniqueTerminalId uniqueTerminalId in TerminalIds)
            {
                bw.Write(uniqueTerminalId.ToByteArray());
            }
     
        }


    }
}
