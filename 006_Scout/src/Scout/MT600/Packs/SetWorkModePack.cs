/*
 * Builds and parses the command that sets a device's work mode, whose whole payload is one byte
 * holding the WorkModes value. Reading casts that byte straight to the enum and writing casts it
 * back, so a value outside the defined modes passes through unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Scout.MT600.Packs.Enums;

namespace Scout.MT600.Packs
{
    public class SetWorkModePack : BasePack
    {
        private WorkModes workMode;
        /// <summary>
        /// Режим работы устройства
        /// </summary>
        public WorkModes WorkMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.workMode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.workMode = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // Only one byte is read, whatever size says.
            WorkMode = (WorkModes) br.ReadByte();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var dataPack = new List<byte>();
            dataPack.Add((byte) WorkMode);
            return dataPack;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var result = new System.Text.StringBuilder(base.ToString());
            // When the base reports IsClearPack, a fixed resource text replaces the localized name
            // of the mode.
            if (IsClearPack)
            {
                result.Append(Properties.Resources.SetWorkModePack_IsClearPack);
            }
            else
            {
                AddFieldToStringBuilder(result, Properties.Resources.WorkMode, WorkMode.ToLocalizationString() );
            }
           return result.ToString();
        }
    }
}
