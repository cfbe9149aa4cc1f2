/*
 * Carries a single calibration-parameter byte as a pack payload. ReadFromBinaryReader takes
 * exactly one byte whatever size says, GetDataBytes returns that same byte as a one-element list,
 * and ToString appends it after the base text.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs
{
    public class CalibrateParameterPack : BasePack
    {
        /// <summary>
        /// Тип калибруемого параметра.
        /// </summary>
        public enum CalibrationParameterType
        {
            /// <summary>
            /// With no explicit values, the members number 0 through 4 in declaration order.
            /// </summary>
            EmptyFuelLever,
            FullFuelLever,
            MinTemperature,
            NormalTemperature,
            MaxTemperature
        }

        /// <summary>
        /// Stored as a raw byte rather than as CalibrationParameterType, so any value from 0 to 255
        /// is kept, and ToString prints the number, not a member name.
        /// </summary>
        public byte CalibrationParameter { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            CalibrationParameter = br.ReadByte();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            List<byte> result;

            var buffer = new List<byte> { CalibrationParameter };

            result = buffer;

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var buffer = new StringBuilder(base.ToString());

            AddFieldToStringBuilder(buffer, Properties.Resources.CalibrationParameter,
                                    CalibrationParameter.ToString());

            return buffer.ToString();
        }
    }
}
