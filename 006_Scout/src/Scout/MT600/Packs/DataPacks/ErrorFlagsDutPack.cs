/*
 * Maps a 32-bit error-flag word to and from a list of error kinds, where each enum value is a bit
 * position. The word is placed after the base fields in both GetDataBytes and
 * ReadFromBinaryReader. FlagsValue builds the word from the list, and reading rebuilds the list
 * from the word. The text forms list the localized names of the set flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
	public class ErrorFlagsDutPack : DataPack
	{
		/// <summary>
		/// Типы ошибок
		/// </summary>
		public enum ErrorTypeDut : byte
		{
			/// <summary>
			/// Значение датчика выходит за диапазон измерений
			/// </summary>
			OutOfBoundsError = 0,

			/// <summary>
			/// Ошибка аналоговой части измерения
			/// </summary>
			AnalogMeasuringPartError = 1,

			/// <summary>
			/// Ошибка выдачи частоты
			/// </summary>
			FrequencyOutputError = 2,

			/// <summary>
			/// Ошибка встроенного датчика температуры
			/// </summary>
			InternalTemperatureSensorError = 3,

			/// <summary>
			/// Произошло изменение конфигурации портов, рекалибровка невозможна
			/// </summary>
			PortsConfigurationChangedError = 4,

			/// <summary>
			/// Разница между полный и пустым уровнями топлива больше чем максимальное значение в резервуаре
			/// </summary>
			DifferenceBetweenFullAndEmptyMoreThanMaxError = 5,

			/// <summary>
			/// Показания датчика ниже чем значение нижнего уровня
			/// </summary>
			IndicationLowerThanLowestError = 6,

			/// <summary>
			/// Ошибка верхней границы. Верхняя граница отрицательна, устанавливаем ее в 0
			/// </summary>
			IncorrectUpperBound = 7
		}

		public uint FlagsValue
		{
			get
			{
				// Starts from 0 and sets bit n for each listed value n; e.g.
				// [AnalogMeasuringPartError (1), PortsConfigurationChangedError (4)] gives 0x02 |
				// 0x10 = 0x12. A repeated entry sets the same bit again, so duplicates do not
				// change the word.
				return ErrorFlags.Aggregate<ErrorTypeDut, uint>(0, (current, item) => current | ((uint)1 << (byte)item));
			}
		}

		public List<ErrorTypeDut> ErrorFlags
		{
			get { return _errorFlags; }
			set { _errorFlags = value; }
		}
		/// <summary>
		/// Starts as an empty list, so FlagsValue is 0 until flags are added or read.
		/// </summary>
		private List<ErrorTypeDut> _errorFlags = new List<ErrorTypeDut>();

		public override List<byte> GetDataBytes()
		{
			var result = base.GetDataBytes();
			result.AddRange(ByteArrayConverter.ToByteArray(FlagsValue));
			return result;
		}

		public override void ReadFromBinaryReader(System.IO.BinaryReader br, int size)
		{
			base.ReadFromBinaryReader(br, size);

			var state = br.ReadUInt32();

			// The list is cleared first so that a reused pack does not keep flags from an earlier
			// read.
			ErrorFlags.Clear();
			// Only bits 0 to 7, the defined enum values, become flags, added in ascending order;
			// higher bits in the word are dropped and so are not written back by GetDataBytes.
			foreach (ErrorTypeDut value in
				Enum.GetValues(typeof(ErrorTypeDut))
				.Cast<ErrorTypeDut>()
				.Where(item => ((state & ((uint)1 << (byte)item))) != 0))
			{
				ErrorFlags.Add(value);
			}
		}

		public override string ToShortString()
		{
			var tempStr = new StringBuilder(base.ToShortString());

			foreach (ErrorTypeDut value in ErrorFlags)
			{
				// Each flag adds its localized name, the separator and a space after the base
				// short text.
				tempStr.Append(String.Format("{0}{1} ", value.ToLocalizationString(), PacksFieldsSeparator));
			}

			return tempStr.ToString();
		}

		public override string ToString()
		{
			var temp = new StringBuilder(base.ToString());

			// The raw numeric word comes right before the per-flag names.
			temp.Append(FlagsValue);

			temp.Append(ToShortString());

			return temp.ToString();
		}
	}

	public static class ErrorFlagsDutTypeExtensions
	{
		public static string ToLocalizationString(this ErrorFlagsDutPack.ErrorTypeDut type)
		{
			switch (type)
			{
				case ErrorFlagsDutPack.ErrorTypeDut.OutOfBoundsError:
					return Resources.ErrorFlagsDutTypeExtensions_OutOfBoundsError;

				case ErrorFlagsDutPack.ErrorTypeDut.AnalogMeasuringPartError:
					return Resources.ErrorFlagsDutTypeExtensions_AnalogMeasuringPartError;

				case ErrorFlagsDutPack.ErrorTypeDut.FrequencyOutputError:
					return Resources.ErrorFlagsDutTypeExtensions_FrequencyOutputError;

				case ErrorFlagsDutPack.ErrorTypeDut.InternalTemperatureSensorError:
					return Resources.ErrorFlagsDutTypeExtensions_InternalTemperatureSensorError;

				case ErrorFlagsDutPack.ErrorTypeDut.PortsConfigurationChangedError:
					return Resources.ErrorFlagsDutTypeExtensions_PortsConfigurationChangedError;

				case ErrorFlagsDutPack.ErrorTypeDut.DifferenceBetweenFullAndEmptyMoreThanMaxError:
					return Resources.ErrorFlagsDutTypeExtensions_DifferenceBetweenFullAndEmptyMoreThanMaxError;

				case ErrorFlagsDutPack.ErrorTypeDut.IndicationLowerThanLowestError:
					return Resources.ErrorFlagsDutTypeExtensions_IndicationLowerThanLowestError;

				case ErrorFlagsDutPack.ErrorTypeDut.IncorrectUpperBound:
					return Resources.ErrorFlagsDutTypeExtensions_IncorrectUpperBound;

				default:
					// Values outside the eight named ones fall back to the enum's numeric text.
					return type.ToString();
			}
		}
	}
}
