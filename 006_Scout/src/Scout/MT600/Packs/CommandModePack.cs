/*
 * Describes a pack with no payload: reading consumes nothing and writing yields an empty list.
 */
using System.Collections.Generic;
using System.IO;

namespace Scout.MT600.Packs
{
    public class CommandModePack : BasePack
    {
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
        }

        public override List<byte> GetDataBytes()
        {
            return new List<byte>();
        }
    }
}
