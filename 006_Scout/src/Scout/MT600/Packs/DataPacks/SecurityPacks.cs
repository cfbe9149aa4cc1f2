namespace Scout.MT600.Packs.DataPacks
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using Scout.Common.Converting.Bytes;
	using Scout.MT600.Properties;

	/// <summary>
	/// Класс состояния электронной пломбы.
	/// </summary>
	public class ElectronicSealState
	{
		/// <summary>
		/// Состояние(стоит/сорвана).
		/// </summary>
		private byte _plombState;

		/// <summary>
		/// Угол открытия крепления.
		/// </summary>
		private byte _openAngle;

		/// <summary>
		/// Температура.
		/// </summary>
		private byte _temperature;

		/// <summary>
		/// Состояние батареи.
		/// </summary>
		private byte _battaryPower;

		/// <summary>
		/// Номер пломбы.
		/// </summary>
		private byte _number;

        /// <summary>
        /// Возвращает или задает состояние(стоит/сорвана).
        /// </summary>
        public byte PlombState
        {
            get { return this._plombState; }
            set { this._plombState = value; }
        }

        /// <summary>
        /// Возвращает или задает угол открытия крепления.
        /// </summary>
        public byte OpenAngle
        {
            get { return this._openAngle; }
            set { this._openAngle = value; }
        }

        /// <summary>
        /// Возвращает или задает температуру.
        /// </summary>
        public byte Temperature
        {
            get { return this._temperature; }
            set { this._temperature = value; }
        }

        /// <summary>
        /// Возвращает или задает состояние батареи.
        /// </summary>
        public byte BattaryPower
        {
            get { return this._battaryPower; }
            set { this._battaryPower = value; }
        }

		/// <summary>
		/// Возвращает или задает номер пломбы.
		/// </summary>
		public byte Number
		{
			get { return this._number; }
			set { this._number = value; }
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ElectronicSealState"/>.
		/// </summary>
		public ElectronicSealState()
		{
		}

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ElectronicSealState"/>.
        /// </summary>
        /// <param name="br">Бинарный ридер.</param>
        /// <param name="number">Номер пломбы.</param>
        public ElectronicSealState(BinaryReader br, byte number)
        {
            // Number must be set here because ReadFromBinaryReader reads only the four state
            // bytes.
            Number = number;
            ReadFromBinaryReader(br);
        }

        /// <summary>
        /// Чтение данных из бинарного ридера.
        /// </summary>
        /// <param name="br">Бинарный ридер.</param>
        public void ReadFromBinaryReader(BinaryReader br)
        {
            // These four bytes are read in the same order that GetDataBytes writes them.
            PlombState = br.ReadByte();
            OpenAngle = br.ReadByte();
            Temperature = br.ReadByte();
            BattaryPower = br.ReadByte();
        }

        /// <summary>
        /// Получить массив байтов значений.
        /// </summary>
        /// <returns>Массив байтов значений.</returns>
        public List<byte> GetDataBytes()
        {
            // Number is not part of the four bytes. It is carried by the position of the flag bit
            // in ElectronicSealStatePack.
            var ret = new List<byte>();
            ret.Add(PlombState);
            ret.Add(OpenAngle);
            ret.Add(Temperature);
            ret.Add(BattaryPower);

            return ret;
        }

        /// <summary>
        /// Возвращает строку, отображющую данные.
        /// </summary>
        /// <returns>Строка, отображющая данные.</returns>
        public override string ToString()
        {
            // Number is not shown. The four values appear in wire order as plain decimal bytes.
            return string.Format(
                "[{0}; {1}; {2}; {3}]",
                new object[]
                    {
                        this.PlombState,
                        this.OpenAngle,
                        this.Temperature,
                        this.BattaryPower
                    });
        }
	}

	/// <summary>
	/// Пакет состояния электронных пломб.
	/// </summary>
	public class ElectronicSealStatePack : DataPack
	{
		/// <summary>
		/// Номер устройства.
		/// </summary>
		private byte _deviceNumber;

		/// <summary>
		/// Флаги пломб.
		/// </summary>
		private byte _flags;

		/// <summary>
		/// Состояния пломб.
		/// </summary>
		private ElectronicSealState[] _states;

		/// <summary>
		/// Возвращает или задает номер устройства.
		/// </summary>
		public byte DeviceNumber
		{
			get
			{
				return this._deviceNumber;
			}

			set
			{
				this._deviceNumber = value;
			}
		}

		/// <summary>
		/// Возвращает или задает флаги пломб.
		/// </summary>
		public byte Flags
		{
			get
			{
				return this._flags;
			}

			private set
			{
				this._flags = value;
			}
		}

		/// <summary>
		/// Проверить состояние флага с указанным номеров.
		/// </summary>
		/// <param name="flagNumber">Номер флага. Начинается с 0.</param>
		/// <returns>Флаг задан или нет.</returns>
		private bool IsFlagSet(byte flagNumber)
		{
			// Flag 0 is the most significant bit, so flagNumber 0 tests mask 0x80 and flagNumber 7
			// tests mask 0x01. The lower bound never triggers for a byte; only values above 7
			// throw.
			if (flagNumber < 0 || flagNumber > 7)
			{
				throw new ArgumentOutOfRangeException();
			}

			// Bits are numbered from the high end. For example, flagNumber 2 gives shift 5 and
			// mask 0x20.
			var byteNumber = 7 - flagNumber;
			var test = 1 << byteNumber;
			var ret = (byte)(this._flags & test);
			
			return ret != 0;
		}

		/// <summary>
		/// Устанавливает или сбрасывает флаг с указанным номером.
		/// </summary>
		/// <param name="value">Значение флага. Истина - установлен, ложь - сброшен.</param>
		/// <param name="flagNumber">Номер флага. Начинается с 0.</param>
		private void SetFlag(bool value, byte flagNumber)
		{
			if (flagNumber < 0 || flagNumber > 7)
			{
				throw new ArgumentOutOfRangeException();
			}

			// This uses the same high-bit-first numbering as IsFlagSet, so a seal number and its
			// bit always agree between reading and writing.
			var byteNumber = 7 - flagNumber; 

			if (value)
			{
				this._flags = (byte)(this._flags | (1 << (byteNumber)));

				return;
			}

			// Clearing leaves every other flag bit untouched. The result is cast back to byte
			// because the complement is computed as an int.
			this._flags = (byte)(this._flags & (~(1 << (byteNumber))));
		}

		/// <summary>
		/// Возвращает или задает состояния пломб.
		/// </summary>
		public ElectronicSealState[] States
		{
			get
			{
				return this._states;
			}

			set
			{
				this._states = value;
			}
		}

		/// <summary>
		/// Чтение данных из бинарного ридера.
		/// </summary>
		/// <param name="br">Бинарный ридер.</param>
		/// <param name="size">Размер пакета.</param>
		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			// The base part is read first because it comes before the seal data in the stream, and
			// GetDataBytes writes it first in the same way.
			base.ReadFromBinaryReader(br, size);

            // The device number comes before the flags byte, and GetDataBytes writes them in the
            // same order.
            this.DeviceNumber = br.ReadByte();
			this.Flags = br.ReadByte();
			var list = new List<ElectronicSealState>();

			// Seals are read in ascending flag order, and each set flag pulls four bytes from the
			// stream. For example, flags 0xA0 mean seals 0 and 2 follow, which is 8 bytes in
			// total. A zero flags byte gives an empty, non-null States array.
			for (byte i = 0; i < 8; ++i)
			{
				if (this.IsFlagSet(i))
				{
					// The seal number is not stored in the stream. It is taken from the bit
					// position, so it always lies in 0..7 after a read.
					list.Add(new ElectronicSealState(br, i));
				}
			}

			this.States = list.ToArray();
		}

		/// <summary>
		/// Получить массив байтов значений.
		/// </summary>
		/// <returns>Массив байтов значений.</returns>
		public override List<byte> GetDataBytes()
		{
			// The base bytes lead the packet, which mirrors the read order.
			var ret = base.GetDataBytes();
            ret.Add(this.DeviceNumber);

			// Перегенерация флагов
			this.Flags = 0;

			if (this.States != null)
			{
				foreach (var state in this.States)
				{
					// A state whose Number is above 7 makes SetFlag throw. Two states with the
					// same number set a single bit, but both are still written below.
					this.SetFlag(true, state.Number);
				}
			}

			ret.Add(this.Flags);

			if (this.States != null)
			{
				// States are written in array order. The reader assigns them in ascending bit
				// order, so a round trip only reproduces the states when the array is sorted by
				// Number and has no duplicates.
				foreach (var state in this.States)
				{
					ret.AddRange(state.GetDataBytes());
				}
			}

			return ret;
		}

		/// <summary>
		/// Возвращает строку отображющую содержимое пакета.
		/// </summary>
		/// <returns>Строка отображющая содержимое пакета.</returns>
		public override string ToString()
		{
			var sb = new StringBuilder(base.ToString());
			sb.Append(this.ToShortString());

			return sb.ToString();
		}

		/// <summary>
		/// Возвращает короткую строку отображющую содержимое пакета.
		/// Главный компонент пакетов.
		/// </summary>
		/// <returns>Строка отображющая содержимое пакета.</returns>
		public override string ToShortString()
		{
			StringBuilder sb = new StringBuilder(base.ToString());

            AddFieldToStringBuilder(sb, "Номер устройства", this.DeviceNumber.ToString());
			AddFieldToStringBuilder(sb, "Флаги пломб", this.Flags.ToString());

			if (this.States != null)
			{
				foreach (var state in this.States)
				{
					sb.Append(state);
					sb.Append(Resources.PacksFieldsSeparator);
				}
			}

			return sb.ToString();
		}
	}

	/// <summary>
	/// Пакет координат геозоны.
	/// </summary>
	public class GeofenceLocationPack : DataPack
	{
		/// <summary>
		/// Широта.
		/// </summary>
		private float _latitude;

		/// <summary>
		/// Долгота.
		/// </summary>
		private float _longtitude;

		/// <summary>
		/// Идентификатор объекта.
		/// </summary>
		private uint _uid;

		/// <summary>
		/// Состояние ТС.
		/// </summary>
		private byte _state;

		/// <summary>
		/// Секунды обработки данных.
		/// </summary>
		private uint _processingTime;

		/// <summary>
		/// Возвращает или задает широту.
		/// </summary>
		public float Latitude
		{
			get
			{
				return this._latitude;
			}

			set
			{
				this._latitude = value;
			}
		}

		/// <summary>
		/// Возвращает или задает долготу.
		/// </summary>
		public float Longtitude
		{
			get
			{
				return this._longtitude;
			}

			set
			{
				this._longtitude = value;
			}
		}

		/// <summary>
		/// Возвращает или задает идентификатор объекта.
		/// </summary>
		public uint Uid
		{
			get
			{
				return this._uid;
			}

			set
			{
				this._uid = value;
			}
		}

		/// <summary>
		/// Возвращает или задает состояние ТС.
		/// <c>0</c> - ТС не в геозоне, <c>1</c> - ТС в геозоне, <c>2</c> - ТС движется из геозоны.
		/// </summary>
		public byte State
		{
			get
			{
				return this._state;
			}

			set
			{
				this._state = value;
			}
		}

		/// <summary>
		/// Возвращает или задает секунды обработки данных.
		/// </summary>
        public uint ProcessingTime
        {
            get
            {
                return this._processingTime;
            }

            set
            {
                this._processingTime = value;
            }
        }

		/// <summary>
		/// Получить массив байтов значений.
		/// </summary>
		/// <returns>Массив байтов значений.</returns>
		public override List<byte> GetDataBytes()
		{
			var ret = base.GetDataBytes();

			// Layout after the base data is latitude (4), longitude (4), uid (4), state (1) and
			// processing time (4), which is 17 bytes. The write order must stay the same as the
			// read order in ReadFromBinaryReader.
			ret.AddRange(ByteArrayConverter.ToByteArray(this.Latitude));
			ret.AddRange(ByteArrayConverter.ToByteArray(this.Longtitude));
			ret.AddRange(ByteArrayConverter.ToByteArray(this.Uid));
			ret.Add(this.State);
			ret.AddRange(ByteArrayConverter.ToByteArray(this.ProcessingTime));

			return ret;
		}

		/// <summary>
		/// Чтение данных из бинарного ридера.
		/// </summary>
		/// <param name="br">Бинарный ридер.</param>
		/// <param name="size">Размер пакета.</param>
		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			base.ReadFromBinaryReader(br, size);

			// BinaryReader reads these values in little-endian order, so the bytes produced by
			// ByteArrayConverter have to use the same order for a packet to round-trip.
			this.Latitude = br.ReadSingle();
			this.Longtitude = br.ReadSingle();
			this.Uid = br.ReadUInt32();
			this.State = br.ReadByte();
            this.ProcessingTime = br.ReadUInt32();
		}

		/// <summary>
		/// Возвращает строку отображющую содержимое пакета.
		/// </summary>
		/// <returns>Строка отображющая содержимое пакета.</returns>
		public override string ToString()
		{
			var sb = new StringBuilder(base.ToString());
			sb.Append(this.ToShortString());

			return sb.ToString();
		}

		/// <summary>
		/// Возвращает короткую строку отображющую содержимое пакета.
		/// Главный компонент пакетов.
		/// </summary>
		/// <returns>Строка отображющая содержимое пакета.</returns>
		public override string ToShortString()
		{
			StringBuilder sb = new StringBuilder(base.ToShortString());

			// These values use the current culture, so the decimal separator in the text depends
			// on the machine's settings.
			AddFieldToStringBuilder(sb, "Широта", this.Latitude.ToString(CultureInfo.CurrentCulture));
			AddFieldToStringBuilder(sb, "Долгота", this.Longtitude.ToString(CultureInfo.CurrentCulture));
			AddFieldToStringBuilder(sb, "Идентификатор объекта", this.Uid.ToString());

			// Values 0, 1 and 2 are shown as localized text. Any other byte is shown as its
			// number, so unexpected device values still appear in the output.
			switch (State)
			{
				case 0:
					AddFieldToStringBuilder(
						sb,
						"Состояние ТС",
						Resources.GeofenceLocationPack_StateOutOfGeofence);
					break;
				case 1:
					AddFieldToStringBuilder(
						sb,
						"Состояние ТС",
						Resources.GeofenceLocationPack_StateInsideGeofence);
					break;
				case 2:
					AddFieldToStringBuilder(
						sb,
						"Состояние ТС",
						Resources.GeofenceLocationPack_StateMovingOutOfGeofence);
					break;
				default:
					AddFieldToStringBuilder(sb, "Состояние ТС", this.State.ToString());
					break;
			}

			AddFieldToStringBuilder(sb, "Секунд обработки", this.ProcessingTime + " мсек");

			return sb.ToString();
		}
	}

	/// <summary>
	/// Пакет состояния ЛПВО(HMW).
	/// </summary>
    public class HMWPack : StateBytePack
    {
        /// <summary>
        /// Состояния ЛПВО(HMW).
        /// </summary>
		public enum HMWStates : byte
		{
            /// <summary>
            /// Поблизости нет транспортного средства.
            /// </summary>
            NoNearbyVehicle = 0,

            /// <summary>
            /// Дистанция больше дистанции предупреждения.
            /// </summary>
            DistanceMoreHW = 1,

            /// <summary>
		    /// Дистанция меньше или равна дистанции предупреждения.
            /// </summary>
            DistanceLessOrEqualHW = 2
        }

        /// <summary>
        /// Возвращает или задает состояние HMW.
        /// </summary>
        public HMWStates HMWValue
        {
            // The cast does not check the value, so a State byte above 2 gives an HMWStates value
            // with no named member.
            get { return (HMWStates)this.State; }
            set { this.State = (byte)value; }
        }

        /// <summary>
        /// Возвращает короткую строку отображющую содержимое пакета.
        /// Главный компонент пакетов.
        /// </summary>
        /// <returns>Строка отображающая содержимое пакета.</returns>
        public override string ToShortString()
        {
            var sb = new StringBuilder();

            // Unknown values reach the fallback in ToLocalizationString and are printed as their
            // numeric value.
            sb.Append(this.HMWValue.ToLocalizationString());
            sb.Append(Resources.PacksFieldsSeparator);

            return sb.ToString();
        }
    }

	/// <summary>
	/// Расширения для перечисления HMWPack.HMWStates.
	/// </summary>
    public static class HMWStatesExtensions
    {
        /// <summary>
        /// Возвращает локализованное название значения перечисления.
        /// </summary>
        /// <param name="type">Значение перечисления.</param>
        /// <returns>Локализованное название значения перечисления.</returns>
        public static string ToLocalizationString(this HMWPack.HMWStates type)
        {
            switch (type)
            {
                case HMWPack.HMWStates.NoNearbyVehicle:
                    return Resources.HMW_HMWStates_NoNearbyVehicle;
                case HMWPack.HMWStates.DistanceMoreHW:
                    return Resources.HMW_HMWStates_DistanceMoreHW;
                case HMWPack.HMWStates.DistanceLessOrEqualHW:
                    return Resources.HMW_HMWStates_DistanceLessOrEqualHW;
            }

            // Enum.ToString returns the number as digits for a value with no named member. For
            // example, a raw 5 becomes "5".
            return type.ToString();
        }
    }

	/// <summary>
	/// Данные присоединенных устройств.
	/// </summary>
    public class IdAttachmentsPack : DataPack
    {
        /// <summary>
        /// Серийников.
        /// </summary>
        private byte[] _id;

        /// <summary>
	    /// Возвращает или задает серийники.
        /// </summary>
        public byte[] Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Чтение данных из бинарного ридера.
        /// </summary>
        /// <param name="br">Бинарный ридер.</param>
        /// <param name="size">Размер пакета.</param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The base part is read before the count byte so that the stream position lines up
            // with the layout GetDataBytes produces.
            base.ReadFromBinaryReader(br, size);
            // The byte count comes first and is followed by that many raw bytes, so at most 255
            // bytes can be described. ReadBytes returns fewer bytes if the stream ends early.
            byte idCount = br.ReadByte();
            this.Id = br.ReadBytes(idCount);
        }

        /// <summary>
        /// Получить массив байтов значений.
        /// </summary>
        /// <returns>Массив байтов значений.</returns>
        public override List<byte> GetDataBytes()
        {
            var ret = base.GetDataBytes();

            // A null Id is written as a count of zero with no data, so after reading it back Id
            // becomes an empty array rather than null.
            int idCount = 0;
            if (this.Id != null)
            {
                idCount = this.Id.Length;
            }

            // The count takes exactly one byte on the wire, which matches the single ReadByte on
            // the read side.
            ret.Add((byte)idCount);

            if (idCount == 0)
            {
                return ret;
            }

            if (this.Id != null)
            {
                ret.AddRange(this.Id);
            }

            return ret;
        }

        /// <summary>
        /// Возвращает строку отображющую содержимое пакета.
        /// </summary>
        /// <returns>Строка отображющая содержимое пакета.</returns>
        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            sb.Append(this.ToShortString());

            return sb.ToString();
        }

        /// <summary>
	    /// Возвращает короткую строку отображющую содержимое пакета.
        /// Главный компонент пакетов.
        /// </summary>
        /// <returns>Строка отображающая содержимое пакета.</returns>
        public override string ToShortString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());

            string id = this.CreateIdString();
			AddFieldToStringBuilder(sb, "Id присоединенных устройств", id);

            return sb.ToString();
        }

        /// <summary>
	    /// Формирует строку данных о присоединенных устройствах.
        /// </summary>
        /// <returns>Получившаяся строка.</returns>
        public string CreateIdString()
        {
            var id = new StringBuilder();
            if (this.Id != null)
            {
                foreach (byte idElement in this.Id)
                {
                    // Each byte becomes two uppercase hex digits with no separator. For example,
                    // {0x0A, 0xFF} gives "0AFF", and a null or empty Id gives an empty string.
                    id.Append(idElement.ToString("X2"));
                }
            }

            return id.ToString();
        }
    }

	/// <summary>
	/// Данные IQ заморозки.
	/// </summary>
    public class IqFreezePack : DataPack
    {
        /// <summary>
        /// Состояние.
        /// </summary>
        private uint _state;

        /// <summary>
        /// Количество ошибок.
        /// </summary>
        private byte _errorsQuantity;

        /// <summary>
        /// Код ошибки 1.
        /// </summary>
        private byte _code1;

        /// <summary>
        /// Код ошибки 2.
        /// </summary>
        private byte _code2;

        /// <summary>
        /// Код ошибки 3.
        /// </summary>
        private byte _code3;

        /// <summary>
        /// Возвращает или задает состояние.
        /// </summary>
        public uint State
        {
            get { return this._state; }
            set { this._state = value; }
        }

        /// <summary>
        /// Возвращает или задает количество ошибок.
        /// </summary>
        public byte ErrorsQuantity
        {
            get { return this._errorsQuantity; }
            set { this._errorsQuantity = value; }
        }

        /// <summary>
        /// Возвращает или задает код ошибки 1.
        /// </summary>
        public byte Code1
        {
            get { return this._code1; }
            set { this._code1 = value; }
        }

        /// <summary>
        /// Возвращает или задает код ошибки 2.
        /// </summary>
        public byte Code2
        {
            get { return this._code2; }
            set { this._code2 = value; }
        }

        /// <summary>
        /// Возвращает или задает код ошибки 3.
        /// </summary>
        public byte Code3
        {
            get { return this._code3; }
            set { this._code3 = value; }
        }

        /// <summary>
        /// Получить массив байтов значений.
        /// </summary>
        /// <returns>Массив байтов значений.</returns>
        public override List<byte> GetDataBytes()
        {
            var ret = base.GetDataBytes();

            // Layout after the base data is state (4), error count (1) and three code bytes, which
            // is 8 bytes. All three codes are always written whatever ErrorsQuantity says.
            ret.AddRange(ByteArrayConverter.ToByteArray(this.State));
            ret.Add(this.ErrorsQuantity);
            ret.Add(this.Code1);
            ret.Add(this.Code2);
            ret.Add(this.Code3);

            return ret;
        }

        /// <summary>
        /// Чтение данных из бинарного ридера.
        /// </summary>
        /// <param name="br">Бинарный ридер.</param>
        /// <param name="size">Размер пакета.</param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);

            // All three code bytes are always read, whatever the error count, so the packet size
            // does not depend on ErrorsQuantity.
            this.State = br.ReadUInt32();
            this.ErrorsQuantity = br.ReadByte();
            this.Code1 = br.ReadByte();
            this.Code2 = br.ReadByte();
            this.Code3 = br.ReadByte();
        }

        /// <summary>
        /// Возвращает строку отображющую содержимое пакета.
        /// </summary>
        /// <returns>Строка отображющая содержимое пакета.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append(this.ToShortString());

            return sb.ToString();
        }

        /// <summary>
        /// Возвращает короткую строку отображющую содержимое пакета.
        /// Главный компонент пакетов.
        /// </summary>
        /// <returns>Строка отображающая содержимое пакета.</returns>
        public override string ToShortString()
        {
            StringBuilder sb = new StringBuilder(base.ToShortString());

			// Every value is printed as a plain decimal number. Codes are not interpreted or
			// matched against ErrorsQuantity.
			AddFieldToStringBuilder(sb, "Состояние", this.State.ToString());
			AddFieldToStringBuilder(sb, "Количество ошибок", this.ErrorsQuantity.ToString());
			AddFieldToStringBuilder(sb, "Код ошибки 1", this.Code1.ToString());
			AddFieldToStringBuilder(sb, "Код ошибки 2", this.Code2.ToString());
			AddFieldToStringBuilder(sb, "Код ошибки 3", this.Code3.ToString());

            return sb.ToString();
        }
    }
}
