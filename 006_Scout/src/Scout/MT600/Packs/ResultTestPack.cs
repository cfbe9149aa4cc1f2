/*
 * Reads and writes one test result: a test id byte, a result code byte, a length byte, then that
 * many bytes of extra data. GetDataBytes writes the fields in the same order ReadFromBinaryReader
 * reads them. ToString shows the code as localized text and any extra data as hex.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Packs.Enums;

namespace Scout.MT600.Packs
{
    /// <summary>
    /// пакет результата выполнения<br />
    /// включен во все пакеты результатов тестирования
    /// </summary>
    public class ResultTestPack: BasePack
    {
        public byte TestId { get; set; }
        public AnswerErrorCodes TestResultCode { get; set; }

        /// <summary>
        /// After a read this is never null; it is empty when the length byte is zero.
        /// </summary>
        public byte[] AdditionalData { get; set; }
        /// <summary>
        /// Считывание пака из потока
        /// </summary>
        /// <param name="br"></param>
        /// <param name="size"></param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            TestId = br.ReadByte();
            TestResultCode = (AnswerErrorCodes)br.ReadByte();
            // The length is a single byte, so a read takes at most 255 extra bytes.
            var length = br.ReadByte();
            if (length == 0)
                AdditionalData = new byte[0];
            else
                AdditionalData = br.ReadBytes(length);
        }

        /// <summary>
        /// Возвращает байты самого пака без заголовка
        /// </summary>
        /// <returns></returns>
        public override List<byte> GetDataBytes()
        {
            // A null AdditionalData is written as length zero, and nothing follows the header.
            var size = AdditionalData == null ? 0 : AdditionalData.Length;
            var result = new List<byte>() { TestId, (byte)TestResultCode, (byte)size };
            if (size > 0)
            {
                result.AddRange(AdditionalData);
            }
            return result;
        }

        /// <summary>
        /// вывод строки
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.TestId, TestId.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.TestResult, TestResultCode.ToLocalizationString());
            // The hex field is shown only when there is data, so a pack with a null or empty array
            // prints just its id and result.
            if (AdditionalData != null && AdditionalData.Length > 0)
            {
                AddFieldToStringBuilder(sb, Properties.Resources.TestParameters,
                                        HexStringConverter.ToHexString(AdditionalData));
            }
            return sb.ToString();
        }
    }
}
