/*
 * Holds three one-byte snapshot settings, a camera mask, an image resolution and a compression
 * ratio. It reads and writes them as a fixed three-byte body in that order.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Scout.MT600.Packs
{
    public class SnapshotPack : BasePack
    {
        public byte CamMask { get; set; }
        public byte ImageResolution { get; set; }
        public byte CompressionRatio { get; set; }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The base reader is not called and size is ignored, so the body is exactly these
            // three bytes.
            CamMask = br.ReadByte();
            ImageResolution = br.ReadByte();
            CompressionRatio = br.ReadByte();
        }

        public override List<byte> GetDataBytes()
        {
            // Starts from an empty list instead of the base bytes, which matches the three-byte
            // body that the reader expects.
            var result = new List<byte>(3);
            result.Add(CamMask);
            result.Add(ImageResolution);
            result.Add(CompressionRatio);
            return result;
        }

        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            AddFieldToStringBuilder(sb, "⡙⢝ࠨग़蔬Ἶ䭲鼴", CamMask.ToString());
            AddFieldToStringBuilder(sb, "⡙⢝ࠨग़虨Ἶ䭲鼴", ImageResolution.ToString());
            AddFieldToStringBuilder(sb, "⡙⢝ࠨग़蜬Ἶ䭲鼴", CompressionRatio.ToString());
            return sb.ToString();
        }
    }
}
