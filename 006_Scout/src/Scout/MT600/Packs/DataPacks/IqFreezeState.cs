/*
 * Carries a fixed 8-byte payload after the base DataPack fields: a 16-bit type code, two single
 * bytes, a 16-bit word that packs a 14-bit speed with two flags, and a 16-bit reserved word.
 * GetDataBytes appends these fields to the base bytes. ReadFromBinaryReader lets the base read its
 * part first, then reads the fields back in the same order, so the two methods must be changed
 * together. ToString and ToShortString show each field with a localized label after the base text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
    public class IqFreezeState : DataPack
    {
        #region Поля

        public ushort TypeCode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public byte SystemState { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public byte CompressorConfiguration { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Not written as its own field: it shares two bytes with DoorState and DicreteState, and
        /// it is read back with ReadUInt16.
        /// </summary>
        public ushort CompressorSpeed { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool DoorState { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool DicreteState { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }


        public ushort Reserv { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        #endregion

        #region Работа с байтами

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var field = base.GetDataBytes();
            field.AddRange(ByteArrayConverter.ToByteArray(TypeCode));
            field.Add(SystemState);
            field.Add(CompressorConfiguration);
            ushort configState = CompressorSpeed;
            // Bit 14 carries DoorState and bit 15 carries DicreteState on top of the speed.
            // CompressorSpeed must stay within 0..0x3FFF (16383), or its high bits mix with the
            // flags. For example, speed 100 with the door flag set gives 100 + 16384 = 16484
            // (0x4064).
            if (DoorState) configState += (1 << 14);
            if (DicreteState) configState += (1 << 15);
            field.AddRange(ByteArrayConverter.ToByteArray(configState));
            field.AddRange(ByteArrayConverter.ToByteArray(Reserv));

            return field;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            TypeCode = br.ReadUInt16();
            SystemState = br.ReadByte();
            CompressorConfiguration = br.ReadByte();
            ushort configState = br.ReadUInt16();
            // Reverses the packing: the low 14 bits give the speed and bits 14 and 15 give the
            // flags, so 0x4064 reads as speed 100, DoorState true, DicreteState false.
            CompressorSpeed = (ushort) (configState & 0x3FFF);
            DoorState = (configState & 0x4000) > 0;
            DicreteState = (configState & 0x8000) > 0;
            Reserv = br.ReadUInt16();
        }

        #endregion

        #region Output

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The full form is the base ToString text followed by this pack's labelled field list.
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());

            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            StringBuilder sb = new StringBuilder(base.ToShortString());

            AddFieldToStringBuilder(sb, Properties.Resources.IqFreezeState_TypeCode, TypeCode.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.IqFreezeState_SystemState, SystemState.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.IqFreezeState_CompressorConfiguration, CompressorConfiguration.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.IqFreezeState_CompressorSpeed, CompressorSpeed.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.IqFreezeState_DoorState, DoorState.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.IqFreezeState_DicreteState, DicreteState.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.IqFreezeState_Reserv, Reserv.ToString());
            return sb.ToString();
        }

        #endregion
    }
}
