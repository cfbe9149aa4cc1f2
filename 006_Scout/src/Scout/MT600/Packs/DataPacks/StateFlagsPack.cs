/*
 * Holds device state flags as a list of StatusType values and maps them to one 32-bit word in
 * which each flag sets the bit numbered by its enum value. FlagsValue folds the list into that
 * word for GetDataBytes and ToString. ReadFromBinaryReader clears the list and refills it from the
 * word read after the base fields.
 */
namespace Scout.MT600.Packs.DataPacks
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    using Scout.Common.Converting.Bytes;

    using DataType = Scout.Common.Enums.DataType;

    public class StateFlagsPack : DataPack
    {
        /// <summary>
        /// The member values are bit positions in FlagsValue, so renumbering members changes the
        /// wire format.
        /// </summary>
        public enum StatusType : byte
        {
            ReservPower = 0,

            Ignition,

            Vibration,

            Moving,

            HasGpsTime,

            Rouming,

            EngineWork,

            SafePower,

            PowerDown,

            Alarm
        }

        private List<StatusType> statusFlags;

        public StateFlagsPack()
        {
            statusFlags = new List<StatusType>();
        }

        public uint FlagsValue
        {
            get
            {
                // Ignition (1) and Moving (3) give 2 | 8 = 10; an empty list gives 0, and
                // duplicates change nothing.
                return StatusFlags.Aggregate(0U, (i, item) => i | (1U << (byte)item));
            }
        }

        public List<StatusType> StatusFlags
        {
            get { return statusFlags; }
            set { statusFlags = value; }
        }

        public override List<byte> GetDataBytes()
        {
            var dataPack = base.GetDataBytes();

            dataPack.AddRange(this.FlagsValue.ToByteArray());
            return dataPack;
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);

            uint flags = br.ReadUInt32();

            this.StatusFlags.Clear();
            // Only defined members are tested, so bits 10 to 31 are dropped and the list comes
            // back in ascending enum order.
            foreach (StatusType item in System.Enum.GetValues(typeof(StatusType)).Cast<StatusType>().Where(item => ((flags & (1 << (byte)item)) != 0)))
            {
                this.StatusFlags.Add(item);
            }
        }

        public override string ToShortString()
        {
            StringBuilder str = new StringBuilder(base.ToShortString());

            foreach (StatusType item in StatusFlags)
            {
                // A divider follows every name, including the last.
                str.Append(string.Format("{0}{1}", item.ToLocalizationString(),
                    Properties.Resources.StatusFlags_TypesDivider));
            }

            return str.ToString();
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(base.ToString());
            str.Append(this.FlagsValue);
            str.Append(this.ToShortString());
            return str.ToString();
        }
    }
}
