/*
 * Carries one unsigned 16-bit state reading, such as supply voltage or ambient temperature, after
 * the common data pack fields. Serialization appends the two state bytes after the base bytes, and
 * parsing reads the base part before the state, so both keep the same order. The text forms scale
 * the raw value by the data type's factor and append its unit string.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Данные о состоянии: Напряжение питания, виброустойчивость, температура окружающей среды
    /// </summary>
    public class StateUShortPack : DataPack
    {
        private ushort state;
        public ushort State
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.state;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.state = value;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            result.AddRange(this.State.ToByteArray());
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            // BinaryReader reads the two bytes little-endian, so the bytes 0x2C 0x01 give a state
            // of 300.
            State = br.ReadUInt16();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var result = new System.Text.StringBuilder(base.ToString());
            result.Append(ToShortString());
            return result.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var result = new System.Text.StringBuilder(base.ToShortString());
            // The raw value is multiplied by the factor before printing, so the unit text that
            // follows applies to the scaled number.
            result.Append((State * DataType.Factor).ToString());
            result.Append(DataType.MeasureString);
            return result.ToString();
        }
    }
    
}
