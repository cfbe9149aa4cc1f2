/*
 * Converts a pack holding vehicle data and the state of two card slots to and from a fixed binary
 * layout, and renders it as readable text. ReadFromBinaryReader and GetDataBytes handle the same
 * fields in the same order, after the base DataPack part. The order is a vehicle header (country
 * byte, encoding byte, 13-byte registration number, 17-byte VIN, 32-bit mileage in tenths, 16-bit
 * flags) followed by two identical card-slot blocks. Text fields use Windows code page 1251, where
 * one character is one byte. The properties keep the raw 0x00 padding, and ToShortString strips it
 * only for display through FormStringWithoutNullSymbols.
 */
namespace Scout.MT600.Packs.DataPacks
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;

    using Scout.Common.Converting.Bytes;
    using Scout.Common.Libraries.Converting;

    /// <summary>
    /// The header takes 38 bytes. Each slot takes 164 bytes: 4 status bytes, a 16-byte card number,
    /// then four times a separator byte plus 35 text bytes. In total this class adds 366 bytes
    /// after the base part.
    /// </summary>
    public class TahoStatePack : DataPack
    {
        #region Поля и свойства

        #region Перечисления

        /// <summary>
        /// Values are set by casting a raw byte, so bytes outside 0–3 still produce a CardType
        /// value that has no name.
        /// </summary>
        public enum CardType : byte
        {
            [Description("Водитель")]
            Driver = 0,

            [Description("Мастер")]
            Master = 1,

            [Description("Контролер")]
            Controller = 2,

            [Description("Предприятие")]
            Company = 3
        }

        /// <summary>
        /// Filled by casting a raw byte, like the other slot enums; the cast does not check the
        /// range.
        /// </summary>
        public enum DriverState : byte
        {
            [Description("Отдых")]
            Rest = 0,

            [Description("Отсутствует")]
            Availability = 1,

            [Description("Отсутствует")]
            Work = 2,

            [Description("Отсутствует")]
            Control = 3
        }

        /// <summary>
        /// Filled by casting a raw byte; values outside 0–3 are kept as unnamed CardState values.
        /// </summary>
        public enum CardState : byte
        {
            [Description("Отсутствует")]
            None = 0,

            [Description("Не авторизована")]
            NotAuthorized = 1,

            [Description("Авторизована")]
            Authorized = 2,

            [Description("Не удалось извлечь")]
            Blocked = 3
        }
        #endregion

        /// <summary>
        /// Код страны регистранта ТС согласно 301/25-прил. 9.
        /// </summary>
        public byte RegistrationCountryCode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Байт кодировки регистрационного номера.
        /// </summary>
        public byte VrnEncoding { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Регистрационный номер ТС.
        /// Длина 13 символов. Недостающие символы заполняются символом 0x00.
        /// </summary>
        public string VehicleRegisterNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Идентификационный номер ТС на латинице.
        /// Длина 17 символов. Недостающие символы заполняются символом 0x00
        /// </summary>
        public string Vin { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Пробег ТС в км.
        /// В пакете значение передаётся в десятых долях км.
        /// Округление до 0.1.
        /// </summary>
        public double Mileage { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        
        /// <summary>
        /// Битовые флаги признаков
        /// </summary>
        public ushort InfoFlags { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Признак состояния карты: 0 – карта отсутствует, 1 – не авторизована, 2 - авторизована, 3 – заблокирована.
        /// </summary>
        public CardState CardStateSlot1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Тип карты: 0 – водительская, 1 – мастерская, 2 – контроллера, 3 – карта предприятия  
        /// </summary>
        public CardType CardTypeSlot1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Сменное состояние водителя 
        /// </summary>
        public DriverState DriverStateSlot1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Значение 0x40
        /// </summary>
        public byte Reserv1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Номер карты в 16-ричном коде.
        /// Длина 16 байт.
        /// </summary>
        public byte[] CardNumberSlot1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 35B – общая идентификационная строка - фамилия, имя.
        /// ASCII
        /// STRING[35]
        /// в дек цифрах
        /// 34 ASCII, [последние 16 	заполнены нулями – не критично]
        /// </summary>
        public string IdentityString1Slot1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 35B – общая идентификационная строка - фамилия, имя.
        /// ASCII
        /// STRING[35]
        /// в дек цифрах
        /// 34 ASCII, последние 
        /// 16 	заполнены нулями – не критично
        /// </summary>
        public string IdentityString2Slot1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Third 35-byte identity text of slot 1, read and written like the first two, with one
        /// separator byte before it.
        /// </summary>
        public string IdentityString3Slot1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Fourth and last 35-byte identity text of slot 1; slot 2 starts right after it in the
        /// stream.
        /// </summary>
        public string IdentityString4Slot1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Признак состояния карты: 0 – карта отсутствует, 1 – не авторизована, 2 - авторизована, 3 – заблокирована.
        /// </summary>
        public CardState CardStateSlot2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Тип карты: 0 – водительская, 1 – мастерская, 2 – контроллера, 3 – карта предприятия  
        /// </summary>
        public CardType CardTypeSlot2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Сменное состояние водителя 
        /// </summary>
        public DriverState DriverStateSlot2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Значение 0x40
        /// </summary>
        public byte Reserv2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Номер карты в 16-ричном коде.
        /// Длина 16 байт.
        /// </summary>
        public byte[] CardNumberSlot2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 35B – общая идентификационная строка - фамилия, имя.
        /// ASCII
        /// STRING[35]
        /// в дек цифрах
        /// 34 ASCII, [последние 16 	заполнены нулями – не критично]
        /// </summary>
        public string IdentityString1Slot2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 35B – общая идентификационная строка - фамилия, имя.
        /// ASCII
        /// STRING[35]
        /// в дек цифрах
        /// 34 ASCII, последние 
        /// 16 	заполнены нулями – не критично
        /// </summary>
        public string IdentityString2Slot2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Third 35-byte identity text of slot 2, handled the same way as in slot 1.
        /// </summary>
        public string IdentityString3Slot2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Fourth 35-byte identity text of slot 2 and the last field of this pack's layout.
        /// </summary>
        public string IdentityString4Slot2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        #endregion

        #region Методы и события
        /// <summary>
        /// Считывает свойства из BinaryReader
        /// ВНИМАНИЕ!!! Считывает только те свойства, которые были переопределены в самом классе!!!
        /// </summary>
        /// <param name="br">BinaryReader из которого необходимо считать свойства</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The base fields come first in the stream, so they must be read before this class's
            // fields. size is passed only to the base reader, because every field below has a
            // fixed width.
            base.ReadFromBinaryReader(br, size);
            RegistrationCountryCode = br.ReadByte();
            VrnEncoding = br.ReadByte();
            // The 13 decoded bytes keep their 0x00 padding as '\0' characters, so a fully read
            // number passes the 13-byte check in GetDataBytes. If the stream ends early, ReadBytes
            // returns fewer bytes and the string comes out shorter.
            VehicleRegisterNumber = Encoding.GetEncoding(1251).GetString(br.ReadBytes(13));
            // The VIN uses the same decoding: 17 bytes with the padding kept.
            Vin = Encoding.GetEncoding(1251).GetString(br.ReadBytes(17));
            // The raw value counts tenths of a km; for example, 123456 becomes about 12345.6 km.
            Mileage = br.ReadUInt32() * 0.1;

            // BinaryReader reads the two flag bytes little-endian.
            InfoFlags = br.ReadUInt16();
            
            // The cast does not validate, so a byte such as 7 becomes an unnamed CardState instead
            // of an error.
            CardStateSlot1 = (CardState) br.ReadByte();
            CardTypeSlot1 = (CardType) br.ReadByte();
            DriverStateSlot1 = (DriverState) br.ReadByte();
            Reserv1 = br.ReadByte();
            // The card number is kept as 16 raw bytes; it is decoded only in ToShortString.
            CardNumberSlot1 = br.ReadBytes(16);
            // One byte before each identity string is read and discarded. GetDataBytes always
            // writes 0x00 in its place, so the original value of this byte is not kept.
            br.ReadByte();
            IdentityString1Slot1 = Encoding.GetEncoding(1251).GetString(br.ReadBytes(35));
            br.ReadByte();
            IdentityString2Slot1 = Encoding.GetEncoding(1251).GetString(br.ReadBytes(35));
            br.ReadByte();
            IdentityString3Slot1 = Encoding.GetEncoding(1251).GetString(br.ReadBytes(35));
            br.ReadByte();
            IdentityString4Slot1 = Encoding.GetEncoding(1251).GetString(br.ReadBytes(35));
            
            // Slot 2 follows slot 1 directly, with the same 164-byte layout and order.
            CardStateSlot2 = (CardState)br.ReadByte();
            CardTypeSlot2 = (CardType)br.ReadByte();
            DriverStateSlot2 = (DriverState)br.ReadByte();
            Reserv2 = br.ReadByte();
            CardNumberSlot2 = br.ReadBytes(16);
            br.ReadByte();
            IdentityString1Slot2 = Encoding.GetEncoding(1251).GetString(br.ReadBytes(35));
            br.ReadByte();
            IdentityString2Slot2 = Encoding.GetEncoding(1251).GetString(br.ReadBytes(35));
            br.ReadByte();
            IdentityString3Slot2 = Encoding.GetEncoding(1251).GetString(br.ReadBytes(35));
            br.ReadByte();
            IdentityString4Slot2 = Encoding.GetEncoding(1251).GetString(br.ReadBytes(35));
        }

        /// <summary>
        /// Формирует список в формате "LittleEndian" для свойств из этого и родительских классов
        /// ВНИМАНИЕ!!! Формирует список только для тех свойств, которые были переопределены в самом классе!!!
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            // The base bytes go first, in the same order ReadFromBinaryReader consumes them.
            var dataBytes = base.GetDataBytes();
            dataBytes.Add(RegistrationCountryCode);
            dataBytes.Add(VrnEncoding);
            var vrnBytes = Encoding.GetEncoding(1251).GetBytes(VehicleRegisterNumber);
            // The registration number is not padded here, unlike the card number and the identity
            // strings. It must encode to exactly 13 bytes, so a caller setting a short number has
            // to pad it with '\0' up to 13 characters. A null string makes GetBytes throw
            // ArgumentNullException.
            if (vrnBytes.Length != 13)
                throw new ArgumentException(Properties.Resources.TahoStatePack_GetDataBytes_VrnNumberLenghtError);
            dataBytes.AddRange(vrnBytes);
            // Same rule for the VIN: exactly 17 encoded bytes, or ArgumentException.
            var vinBytes = Encoding.GetEncoding(1251).GetBytes(Vin);
            if (vinBytes.Length != 17)
                throw new ArgumentException(Properties.Resources.TahoStatePack_GetDataBytes_VinNumberLenghtError);
            dataBytes.AddRange(vinBytes);
            // Mileage is multiplied by 10 and then truncated toward zero by the int cast. For
            // example, 100.07 gives 1000.699…, which becomes 1000 and reads back as 100.0 km. It
            // is written as a signed int, while ReadFromBinaryReader reads it as UInt32.
            dataBytes.AddRange(ByteArrayConverter.ToByteArray((int) (Mileage*10)));

            // Two bytes of flags, matching the ReadUInt16 on the read side.
            dataBytes.AddRange(ByteArrayConverter.ToByteArray(InfoFlags));

            dataBytes.Add((byte)CardStateSlot1);
            dataBytes.Add((byte)CardTypeSlot1);
            dataBytes.Add((byte)DriverStateSlot1);
            dataBytes.Add(Reserv1);
            // The card number is zero-padded or cut to exactly 16 bytes. A null array throws in
            // FillArray16.
            FillArray16(dataBytes, CardNumberSlot1, 16);
            // Separator byte that takes the place of the byte ReadFromBinaryReader discards.
            dataBytes.Add(0x00);
            // Each identity string is encoded in code page 1251 and fitted to exactly 35 bytes.
            FillStringArray(dataBytes, IdentityString1Slot1, 35);
            dataBytes.Add(0x00);
            FillStringArray(dataBytes, IdentityString2Slot1, 35);
            dataBytes.Add(0x00);
            FillStringArray(dataBytes, IdentityString3Slot1, 35);
            dataBytes.Add(0x00);
            FillStringArray(dataBytes, IdentityString4Slot1, 35);

            // Slot 2 is written with the same sequence as slot 1, keeping both blocks 164 bytes
            // long.
            dataBytes.Add((byte)CardStateSlot2);
            dataBytes.Add((byte)CardTypeSlot2);
            dataBytes.Add((byte)DriverStateSlot2);
            dataBytes.Add(Reserv2);
            FillArray16(dataBytes, CardNumberSlot2, 16);
            dataBytes.Add(0x00);
            FillStringArray(dataBytes, IdentityString1Slot2, 35);
            dataBytes.Add(0x00);
            FillStringArray(dataBytes, IdentityString2Slot2, 35);
            dataBytes.Add(0x00);
            FillStringArray(dataBytes, IdentityString3Slot2, 35);
            dataBytes.Add(0x00);
            FillStringArray(dataBytes, IdentityString4Slot2, 35);

            // The list now holds the base bytes plus 366 bytes from this class, as long as the VRN
            // and VIN checks passed.
            return dataBytes;
        }

        /// <summary>
        /// Appends exactly length bytes to dataBytes. Input of that length is added as is. Shorter
        /// input is followed by zeros: 10 bytes with length 16 gives those 10 bytes plus 6 zeros.
        /// Longer input is cut: 20 bytes gives the first 16. FillStringArray also calls it with
        /// length 35. A null array throws NullReferenceException at bytes.Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FillArray16(List<byte> dataBytes, byte[] bytes, int length)
        {
            if (bytes.Length == length)
            {
                dataBytes.AddRange(bytes);
            }
            else
            {
                // A new byte array starts out all zeros, so any tail the input does not cover
                // becomes 0x00 padding.
                var tmpArray = new byte[length];
                if (bytes.Length < length)
                {
                    bytes.CopyTo(tmpArray, 0);
                }
                else
                {
                    // Only the first length bytes are kept; the rest of the input is dropped
                    // silently.
                    bytes.Take(length).ToArray().CopyTo(tmpArray, 0);
                }
                dataBytes.AddRange(tmpArray);
            }
        }

        /// <summary>
        /// Encodes the string with code page 1251, then pads or truncates it through FillArray16. A
        /// 40-character name keeps only its first 35 characters, and an empty string becomes 35
        /// zero bytes. A null string makes GetBytes throw ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FillStringArray(List<byte> dataBytes, string @string, int length)
        {
            FillArray16(dataBytes, Encoding.GetEncoding(1251).GetBytes(@string), length);
        }

        /// <summary>
        /// Формирует строку со значениями свойств
        /// ВНИМАНИЕ!!! Формирует строку только для тех свойств, которые были переопределены в самом классе!!!
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The result starts with base.ToString(), then adds ToShortString(), which itself
            // begins with base.ToShortString().
            var stringBuilder = new StringBuilder(base.ToString());
            stringBuilder.Append(ToShortString());
            return stringBuilder.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var stringBuilder = new StringBuilder(base.ToShortString());
            // Each line gets its label from the resources. Numbers are formatted with the
            // invariant culture, so Mileage always uses '.' as its decimal separator.
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_CountryCode, RegistrationCountryCode.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_VrnEncoding, VrnEncoding.ToString(CultureInfo.InvariantCulture));
            // The padded VRN and VIN are cleaned of '\0' before display; the properties themselves
            // are left unchanged.
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_Vrn, FormStringWithoutNullSymbols(VehicleRegisterNumber));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_Vin, FormStringWithoutNullSymbols(Vin));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_Mileage, Mileage.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_InfoFlags, InfoFlags.ToString(CultureInfo.InvariantCulture));

            // A slot heading line comes first, then the same field list is repeated for each slot.
            stringBuilder.AppendLine(Properties.Resources.TahoStatePack_ToShortString_Slot1);
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_CardState, CardStateSlot1.GetEnumName());
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_CardType, CardTypeSlot1.GetEnumName());
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_DriverState, DriverStateSlot1.GetEnumName());
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_Reserv, Reserv1.ToString(CultureInfo.InvariantCulture));
            // The raw 16 card bytes go to DriverTokenConverter.ConvertToRud00TokenOrDefault
            // instead of being shown as bytes.
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_CardNumber, DriverTokenConverter.ConvertToRud00TokenOrDefault(CardNumberSlot1));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_IdentityString1, FormStringWithoutNullSymbols(IdentityString1Slot1));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_IdentityString2, FormStringWithoutNullSymbols(IdentityString2Slot1));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_IdentityString3, FormStringWithoutNullSymbols(IdentityString3Slot1));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_IdentityString4, FormStringWithoutNullSymbols(IdentityString4Slot1));

            // Slot 2 lines mirror slot 1 exactly, with the same labels under their own heading.
            stringBuilder.AppendLine(Properties.Resources.TahoStatePack_ToShortString_Slot2);
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_CardState, CardStateSlot2.GetEnumName());
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_CardType, CardTypeSlot2.GetEnumName());
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_DriverState, DriverStateSlot2.GetEnumName());
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_Reserv, Reserv2.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_CardNumber, DriverTokenConverter.ConvertToRud00TokenOrDefault(CardNumberSlot2));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_IdentityString1, FormStringWithoutNullSymbols(IdentityString1Slot2));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_IdentityString2, FormStringWithoutNullSymbols(IdentityString2Slot2));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_IdentityString3, FormStringWithoutNullSymbols(IdentityString3Slot2));
            AddFieldToStringBuilder(stringBuilder, Properties.Resources.TahoStatePack_ToShortString_IdentityString4, FormStringWithoutNullSymbols(IdentityString4Slot2));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Turns padded pack text into display text. Every '\0' becomes a space, then Trim removes
        /// whitespace at both ends. "AB\0\0\0" becomes "AB", while an inner null in "A\0B" becomes
        /// "A B". Real leading or trailing spaces are removed as well. A null argument throws
        /// NullReferenceException at Replace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormStringWithoutNullSymbols(string packString)
        {
            var tmpString = packString.Replace('\0', ' '); //Заменяем на пробелы нуль-символы
            return tmpString.Trim(); //Удаляем пробелы в начале и конце строки.
        }
        #endregion
    }
}
