/*
 * Presents the inherited state byte of StateBytePack as a movement state and renders it as text.
 * MoveState casts State to MoveStates and back without any check, so every byte value is accepted.
 * ToShortString passes the value through ToLocalizationString. That method maps the five named
 * states to resource strings and falls back to the enum's own ToString for anything else.
 */
using System.Runtime.CompilerServices;
using System.Text;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Состояние объекта перемещения
    /// </summary>
    public class MvsState : StateBytePack
    {
        /// <summary>
        /// Member values are the raw byte values held in State, so renumbering them changes what is
        /// read from and written to that byte.
        /// </summary>
        public enum MoveStates : byte
        {
            /// <summary>
            /// Остановка транспорта
            /// </summary>
            Stoped = 0,
            /// <summary>
            /// "Приближное торможение"
            /// </summary>
            Stopping = 1,
            /// <summary>
            /// Транспорт в транспортном положении
            /// </summary>
            Transportation = 2,
            /// <summary>
            /// Транспорт движется по маршруту
            /// </summary>
            Moving = 3,
            /// <summary>
            /// Вибрация
            /// </summary>
            Vibration = 4
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MvsState()
        {
        }

        /// <summary>
        /// Возвращает и устанавливает состояния объекта перемещения.
        /// </summary>
        public MoveStates MoveState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (MoveStates)State; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { State = (byte)value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var sb = new StringBuilder();
            sb.Append(MoveState.ToLocalizationString());
            // Ends the entry with a newline, so this state sits on its own line in the text.
            sb.Append('\n');
            return sb.ToString();
        }
    }

    public static class MoveStatesExtensions
    {
        /// <summary>
        /// Возвращает локализованную строку типа MvsState.MoveStates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this MvsState.MoveStates type)
        {
            switch (type)
            {
                case MvsState.MoveStates.Stoped:
                    return Resources.MvsState_MoveStates_Stopped;
                case MvsState.MoveStates.Stopping:
                    return Resources.MvsState_MoveStates_Stopping;
                case MvsState.MoveStates.Moving:
                    return Resources.MvsState_MoveStates_Moving;
                case MvsState.MoveStates.Transportation:
                    return Resources.MvsState_MoveStates_Transportation;
                case MvsState.MoveStates.Vibration:
                    return Resources.MvsState_MoveStates_Vibration;
                default:
                    // Values outside the named members print as their number; a state byte of 7
                    // gives "7".
                    return type.ToString();
            }
        }
    }
}
