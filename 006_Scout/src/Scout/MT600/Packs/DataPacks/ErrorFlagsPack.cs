using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Пакет с флагами ошибок
    /// </summary>
    public class ErrorFlagsPack : DataPack
    {
        /// <summary>
        /// Внутренний тип, определяющий ошибки
        /// </summary>
        public enum ErrorType : byte
        {
            RealClockError = 0x00,

            MainMemoryError = 0x01,

            ReservMemoryError = 0x02,

            OutputVoltageError = 0x03,

            BattaryVoltageError = 0x04,

            NavigationError = 0x05,

            SystemModemError = 0x06,

            AccelgageError = 0x07,

            OpenCaseSensor = 0x08,

            PortInputOutputError = 0x09,

            CanError = 0x0A,

            Rs485Error = 0x0B,

            NavigationFixError = 0x0C,

            NavigationAntennaShort = 0x0D,

            ModemConnectError = 0x0E,

            ModemSimCheckError = 0x0F,

            ModemRegistrationError = 0x10,

            ModemSmsError = 0x11,

            ModemGprsError = 0x12,

            ModemServerConnectError = 0x13,

            ExtPwrShortError = 0x14,

            OnewWireShortError = 0x15,

            ModemInvalidStateError = 0x16,

            /// <summary>
            /// measurement buffer contains invalid logs
            /// </summary>
            MeashurelogError = 0x17,
            
            /// <summary>
            /// measurement buffer may be filled from the end assuming time backtime in lease one log
            /// after begun it process of filling
            /// </summary>
            MeashoreBacktimeError = 0x18
        }

        private List<ErrorType> errorFlags = new List<ErrorType>();

        /// <summary>
        /// Флаги ошибок
        /// </summary>
        public uint FlagsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Each error code n sets bit n of a 32-bit mask. For example RealClockError and
                // NavigationError give 1 | 32 = 33. Codes must stay below 32; there are 25 now.
                return this.ErrorFlags.Aggregate<ErrorType, uint>(0, (i, t) => i | (1u << (byte)t));
            }
        }

        /// <summary>
        /// Флаги ошибок
        /// </summary>
        public List<ErrorType> ErrorFlags { [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.errorFlags;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The list is stored by reference, so the caller and this pack share it.
                this.errorFlags = value;
            } }

        /// <summary>
        /// Получает бинарные данные для отправки
        /// </summary>
        /// <returns>
        /// бинарные данные
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            result.AddRange(ByteArrayConverter.ToByteArray(this.FlagsValue));
            return result;
        }

        /// <summary>
        /// Считывает данные из потока
        /// </summary>
        /// <param name="br">Поток</param>
        /// <param name="size">Длина данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            uint state = br.ReadUInt32();
            // Clearing here also affects any list set earlier through the ErrorFlags setter.
            ErrorFlags.Clear();
            
            var flagValues = Enum.GetValues(typeof(ErrorType)).Cast<ErrorType>();
            // Only bits that match a defined ErrorType are kept; set bits with no enum value are
            // dropped, so writing the pack again may give a different mask.
            foreach (var item in flagValues.Where(item => (state & (1u << (byte)item)) != 0))
            {
                ErrorFlags.Add(item);
            }
        }

        /// <summary>
        /// Возвращает краткую строку описывющую данные
        /// </summary>
        /// <returns>Строка</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var result = new StringBuilder(base.ToShortString());
            foreach (var errorType in ErrorFlags)
            {
                // Every present error is listed as YES; absent errors are not shown.
                result.Append(string.Format(
                    Resources.MainStrings_FormatAppendFieldToShortString,
                    errorType.ToLocalizationString(),
                    Resources.MainStrings_YES));
            }

            return result.ToString();
        }

        /// <summary>
        /// Возвращает строку, которая содержит информацию об объекте.
        /// </summary>
        /// <returns>
        /// Строка, которая содержит информацию об объекте.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var result = new StringBuilder(base.ToString());
            // The raw mask is printed as a decimal number before the list of errors.
            result.Append(this.FlagsValue);
            result.Append(this.ToShortString());
            return result.ToString();
        }
    }
}
