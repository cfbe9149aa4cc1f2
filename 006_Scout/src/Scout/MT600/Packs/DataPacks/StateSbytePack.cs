/*
 * Carries one signed-byte state reading, such as supply voltage or ambient temperature, on top of
 * the common data pack fields. Reading and writing both handle the base fields first and the state
 * byte last, so the byte always follows whatever the base part occupies. The text forms show the
 * raw value multiplied by the data type's factor, followed by its unit string.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Данные о состоянии: Напряжение питания, виброустойчивость, температура окружающей среды
    /// </summary>
    public class StateSBytePack : DataPack
    {
        private sbyte state;
        public sbyte State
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
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The base fields are read first so the reader is left on the state byte, in the same
            // order that GetDataBytes writes them.
            base.ReadFromBinaryReader(br, size);
            State = br.ReadSByte();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            // A BinaryWriter over this one-byte buffer stores the sbyte in two's complement, so a
            // state of -5 is added to the list as 0xFB (251).
            var buffer = new byte[1];
            using (var memoryStream = new MemoryStream(buffer, true))
            {
                var bw = new BinaryWriter(memoryStream);
                bw.Write(State);
                bw.Close();
            }
            result.Add(buffer[0]);
            return result;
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
            result.Append((State * DataType.Factor).ToString());
            result.Append(DataType.MeasureString);
            return result.ToString();
        }
    }

}
