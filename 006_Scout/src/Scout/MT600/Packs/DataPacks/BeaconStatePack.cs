/*
 * Extends the data header with a beacon status block: four single-byte counters and levels, then a
 * four-byte NextConnect value, read and written in the same order. NextConnectDate views
 * NextConnect as seconds after the 1970 epoch. ToString places the header text before the short
 * text, and the static helper strips NUL characters from strings.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    public class BeaconStatePack : DataPack
    {
        public byte ChargeLevel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public byte ErrorCounterGSM { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public byte ErrocCounterTransmit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public byte ConnectCounter { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public uint NextConnect { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// NextConnect counts seconds from PosixNullDate. A tick is 100 ns, so 10000000 ticks make
        /// one second, and NextConnect 60 gives one minute past the epoch. The setter drops any
        /// fractional second.
        /// </summary>
        public System.DateTime NextConnectDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new System.DateTime(PosixNullDate + NextConnect*10000000); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { NextConnect = (uint) ((value.Ticks - PosixNullDate)/10000000); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The header, meaning the port word and the timestamp, must be read first so the
            // reader sits at the beacon fields. The four bytes then come in the same order
            // GetDataBytes appends them.
            base.ReadFromBinaryReader(br, size);

            ChargeLevel = br.ReadByte();
            ErrorCounterGSM = br.ReadByte();
            ErrocCounterTransmit = br.ReadByte();
            ConnectCounter = br.ReadByte();

            // Four bytes are read here, matching GetDataBytes, which writes NextConnect with the uint
            // overload, so a read followed by a write keeps the packet length.
            NextConnect = br.ReadUInt32();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            // Appends to the header bytes built by DataPack, so the field order here must stay in
            // step with ReadFromBinaryReader.
            var buffer = base.GetDataBytes();

            buffer.Add(ChargeLevel);
            buffer.Add(ErrorCounterGSM);
            buffer.Add(ErrocCounterTransmit);
            buffer.Add(ConnectCounter);

            buffer.AddRange(ByteArrayConverter.ToByteArray(NextConnect));

            return buffer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var buffer = new StringBuilder(base.ToString());

            buffer.Append(ToShortString());

            return buffer.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var buffer = new StringBuilder(base.ToShortString());

            AddFieldToStringBuilder(buffer, Resources.MainStrings_ChargeLevelVoltage, ChargeLevel.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(buffer, Resources.MainStrings_ErrorCounterGSM, ErrorCounterGSM.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(buffer, Resources.MainStrings_ErrorCounterTransmit, ErrocCounterTransmit.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(buffer, Resources.MainStrings_ConnectCounter, ConnectCounter.ToString(CultureInfo.InvariantCulture));
            // Formatted with the invariant culture, so the date text does not depend on machine
            // settings.
            AddFieldToStringBuilder(buffer, Resources.MainStrings_NextConnect, NextConnectDate.ToString(CultureInfo.InvariantCulture));

            return buffer.ToString();
        }

        /// <summary>
        /// Replaces every NUL character with a space and then trims, so padded "AB\0\0" becomes
        /// "AB", while a NUL inside the text becomes a space.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormStringWithoutNullSymbols(string packString)
        {
            packString = packString.Replace('\x00', ' ');
            packString = packString.Trim();

            return packString;
        }
    }
}
