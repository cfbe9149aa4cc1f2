/*
 * Turns a StatusType flag into its display text, which StateFlagsPack.ToShortString uses to list
 * the set flags. Each of the ten defined members maps to its own string in the project's Resources
 * class, so the text is whatever those resource entries hold.
 */
namespace Scout.MT600.Packs.DataPacks
{
    using System.Runtime.CompilerServices;

    using Scout.MT600.Properties;

    using StatusType = Scout.MT600.Packs.DataPacks.StateFlagsPack.StatusType;

    public static class StatusFlagsTypeExtensions
    {
        /// <summary>
        /// The attribute tells the JIT not to inline this method, so it keeps its own stack frame
        /// at run time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this StatusType type)
        {
            // A new StatusType member needs its own case here and a matching resource entry, or it
            // falls through to the default and shows its enum name.
            switch (type)
            {
                case StatusType.Ignition:
                    {
                        return Resources.StatusFlagsTypeExtensions_ToLocalizationString_Ignition;
                    }

                case StatusType.EngineWork:
                    {
                        return Resources.StatusFlagsTypeExtensions_ToLocalizationString_EngineWork;
                    }

                case StatusType.HasGpsTime:
                    {
                        return Resources.StatusFlagsTypeExtensions_ToLocalizationString_HasGpsTime;
                    }

                case StatusType.Moving:
                    {
                        return Resources.StatusFlagsTypeExtensions_ToLocalizationString_Moving;
                    }

                case StatusType.ReservPower:
                    {
                        return Resources.StatusFlagsTypeExtensions_ToLocalizationString_ReservPower;
                    }

                case StatusType.Vibration:
                    {
                        return Resources.StatusFlagsTypeExtensions_ToLocalizationString_vibration;
                    }

                case StatusType.Rouming:
                    {
                        return Resources.StatusFlagsTypeExtensions_ToLocalizationString_Rouming;
                    }

                case StatusType.SafePower:
                    {
                        return Resources.StatusFlagsTypeExtensions_ToLocalizationString_SafePower;
                    }

                case StatusType.PowerDown:
                    {
                        return Resources.StatusFlagsTypeExtensions_ToLocalizationString_PowerDown;
                    }

                case StatusType.Alarm:
                    {
                        return Resources.StatusFlagsTypeExtensions_ToLocalizationString_Alarm;
                    }

                // Only values outside the ten defined members reach this, such as a StatusType
                // cast from an arbitrary byte; Enum.ToString then returns the number itself, for
                // example "12".
                default:
                    {
                        return type.ToString();
                    }
            }
        }
    }
}
