/*
 * Carries a two-byte answer made of a frame identifier followed by an error code.
 * ReadFromBinaryReader and GetDataBytes handle the fields in the same order, so serializing what
 * was read yields the same two bytes. ToString adds both fields to the base text, with the frame
 * id shown in hex.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Packs.Enums;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{
    public class AnswerPack : BasePack
    {
        public byte FrameId { get; set; }
        public AnswerErrorCodes ErrCode { get; set; }

        /// <summary>
        /// The size argument is ignored, and exactly two bytes are consumed whatever it says.
        /// </summary>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            FrameId = br.ReadByte();
            ErrCode = (AnswerErrorCodes)br.ReadByte();
        }

        public override List<byte> GetDataBytes()
        {
            var result = new List<byte>();
            result.Add(FrameId);
            result.Add((byte)ErrCode);
            return result;
        }

        public override string ToString()
        {
            var result = new System.Text.StringBuilder(base.ToString());
            AddFieldToStringBuilder(result, Resources.FrameId,
                HexStringConverter.ToHexString(FrameId));
            AddFieldToStringBuilder(result, Resources.Answer, ErrCode.ToLocalizationString());
            return result.ToString();
        }
    }
}
