/*
 * Encodes a start-test command as a test identifier byte, a parameter count byte and that many
 * parameter bytes, and decodes the same layout. The reader ignores its size argument because the
 * count byte sets how much is read.
 */
#region Using Directives

using System.Collections.Generic;
using System.IO;
using System.Text;

using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Properties;

#endregion Using Directives

namespace Scout.MT600.Packs
{
    public class StartTestPackV2 : BasePack
    {
        #region Non-Public fields

        #endregion Non-Public fields

        #region Properties

        public byte TestId { get; set; }

        public byte[] Parameters { get; set; }

        #endregion Properties

        #region Protected methods

        #endregion Non-Public methods

        #region Public methods

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            TestId = br.ReadByte();

            byte dataCount = br.ReadByte();

            // A zero count yields an empty array, so Parameters is never null after a read.
            if (dataCount == 0)
            {
                Parameters = new byte[0];
            }
            else
            {
                Parameters = br.ReadBytes(dataCount);
            }
        }

        public override List<byte> GetDataBytes()
        {
            // A null Parameters is written as a count of 0 with no bytes after it.
            int length = Parameters == null ? 0 : Parameters.Length;

            var data = new List<byte>
            {
                TestId,
                (byte) length,
            };

            if (length > 0)
                data.AddRange(Parameters);

            return data;
        }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder(base.ToString());

            AddFieldToStringBuilder(stringBuilder, Resources.TestId, TestId.ToString());

            // The hex parameters appear only when there is at least one.
            if (Parameters != null && Parameters.Length > 0)
            {
                AddFieldToStringBuilder(stringBuilder, Resources.TestParameters, HexStringConverter.ToHexString(Parameters));
            }

            return stringBuilder.ToString();
        }

        #endregion Public methods
    }
}
