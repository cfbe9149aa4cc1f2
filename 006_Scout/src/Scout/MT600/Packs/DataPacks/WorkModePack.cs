/*
 * Exposes the low three bits of the inherited State byte as named mode flags and prints them;
 * other bits of State are ignored here.
 */
using System;
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    public class WorkModePack : StateBytePack
    {
        #region Свойства

        /// <summary>
        /// Активный режим
        /// </summary>
        public bool ActiveMode
        {
            // Bit 0; for example, State 5 gives ActiveMode true, EnergySaving false and Mayak
            // true.
            get { return (State & 1) != 0; }
        }

        /// <summary>
        /// Режим энергосбережения
        /// </summary>
        public bool EnergySaving
        {
            get { return (State & 2) != 0; }
        }

        /// <summary>
        /// Режим маяка
        /// </summary>
        public bool Mayak
        {
            get { return (State & 4) != 0; }
        }

        #endregion

        #region Конструкторы

        #endregion

        #region Общедоступные методы

        #endregion

        /// <summary>
        /// Base description followed by the three flags.
        /// </summary>
        public override String ToString()
        {
            var sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());
            return sb.ToString();
        }

        /// <summary>
        /// Starts from an empty builder rather than base.ToShortString(), so the short form holds
        /// only the flags, e.g. "ActiveMode: True; EnergySaving: False; Mayak: True".
        /// </summary>
        public override string ToShortString()
        {
            var sb = new StringBuilder();

            sb.Append(String.Format("ActiveMode: {0}; ", ActiveMode));
            sb.Append(String.Format("EnergySaving: {0}; ", EnergySaving));
            sb.Append(String.Format("Mayak: {0}", Mayak));

            return sb.ToString();
        }

        #region Приватные методы

        #endregion
    }
}
