/*
 * Carries a single test number byte as the whole pack body: reading takes one byte, writing emits
 * one, and the text form appends the number after the base text.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Scout.MT600.Packs
{
    public class StartTestPack : BasePack
    {
        public byte TestNumber { get; set; }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            TestNumber = br.ReadByte();
        }

        public override List<byte> GetDataBytes()
        {
            var result = new List<byte>();
            result.Add(TestNumber);
            return result;
        }

        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.TestId, TestNumber.ToString());
            return sb.ToString();
        }
    }
}
