/*
 * Presents the inherited state byte as a driver activity value and renders it as a localized name
 * followed by the pack separator.
 */
using System.Text;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
	public class DriverActivityPack : StateBytePack
	{
		public DriverActivityStates DriverActivityValue
		{
			// A plain cast, so any byte is accepted: values 4 to 255 become unnamed enum values
			// rather than errors.
			get { return (DriverActivityStates) State; }
			set { State = (byte)value; }
		}

		public enum DriverActivityStates : byte
		{
			/// <summary>
			/// Отдых
			/// </summary>
			Relax = 0,

			/// <summary>
			/// Готовность к работе
			/// </summary>
			ReadyToWork = 1,

			/// <summary>
			/// Работа без управления ТС
			/// </summary>
			WorkNoControlVehicle = 2,

			/// <summary>
			/// Работа с управлением ТС
			/// </summary>
			WorkControlVehicle = 3
		}

		public override string ToShortString()
		{
			// Starts from an empty builder, so the short text holds only the activity name and
			// separator, without the base short text.
			var temp = new StringBuilder();

			temp.Append(DriverActivityValue.ToLocalizationString());
			temp.Append(Resources.PacksFieldsSeparator);

			return temp.ToString();
		}
	}

	public static class DriverActivityStatesExtensions
	{
		public static string ToLocalizationString(this DriverActivityPack.DriverActivityStates type)
		{
			switch (type)
			{
				case DriverActivityPack.DriverActivityStates.Relax:
					return Resources.DriverActivityStates_Relax;

				case DriverActivityPack.DriverActivityStates.ReadyToWork:
					return Resources.DriverActivityStates_ReadyToWork;

				case DriverActivityPack.DriverActivityStates.WorkNoControlVehicle:
					return Resources.DriverActivityStates_WorkNoControlVehicle;

				case DriverActivityPack.DriverActivityStates.WorkControlVehicle:
					return Resources.DriverActivityStates_WorkControlVehicle;

				default:
					// Unnamed values fall back to Enum.ToString, which yields the number, e.g.
					// "7".
					return type.ToString();
			}
		}
	}
}
