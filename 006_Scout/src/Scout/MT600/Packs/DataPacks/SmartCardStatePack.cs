using System.Text;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Пакет состояния смарт-карты.
    /// </summary>
    public class SmartCardStatePack : StateBytePack
    {
        /// <summary>
        /// Получить состояние смарт-карты.
        /// </summary>
        public SmartCardStates SmartCardStateValue
        {
            // The state byte is cast directly; values above 3 give an unnamed SmartCardStates that
            // ToLocalizationString falls back on.
            get { return (SmartCardStates)State; }
            set { State = (byte)value; }
        }

        /// <summary>
        /// Returns a short <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A short <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToShortString()
        {
            // Returns only the localized state plus separator, with none of the base text, so
            // ToString output depends on what the base adds.
            var retVal = new StringBuilder();
            retVal.Append(SmartCardStateValue.ToLocalizationString());
            retVal.Append(Resources.PacksFieldsSeparator);
            return retVal.ToString();
        }

        /// <summary>
        /// Состояния смарт-карты.
        /// </summary>
        public enum SmartCardStates : byte
        {
            /// <summary>
            /// Статус неизвестен.
            /// </summary>
            NoData = 0x0,

            /// <summary>
            /// Карта отсутствует.
            /// </summary>
            NoCard = 0x1,

            /// <summary>
            /// Карта инициализирована но деактивирована.
            /// </summary>
            CardDeactivated = 0x2,

            /// <summary>
            /// Карта инициализирована.
            /// </summary>
            CardActivated = 0x3
        }
    }
}
