using Scout.Common.Enums;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.Main.ControlsExtensions.Map
{
    /// <summary>
    /// Keeps coordinates in static fields, so all callers share them and the last-seen position.
    /// </summary>
    public static class AdapterNaviPack
    {
        public static double Latitude;
        public static double Longitude;

        private static double LastLatitude;
        private static double LastLongitude;

        /// <summary>
        /// Returns true only for a navigation pack (of three types in another version of the
        /// protocol, one here) whose position differs from the previous one. Latitude and Longitude are written before the duplicate check, so they
        /// hold the pack's values even when false is returned.
        /// </summary>
        public static bool ConverterNaviPack(DataPack dataPack)
        {            
                bool Flag = false;
                if (dataPack == null)
                {
                    return Flag;
                }

                switch (dataPack.DataType.DataType)
                {
                    // NaviPackExtKnsTcp, NavigationPackExtValidFlag and NavigationPack20 are data
                    // types of another version of the protocol; here a navigation pack has the one
                    // data type Navigation and is a NaviPack.
#if OTHER_VERSION
                    case DataType.NaviPackExtKnsTcp:

                        // DataType and the runtime class must agree. On a mismatch the coordinates
                        // stay unchanged and the result is false.
                        var naviPackExt = dataPack as NaviPackExt;
                        if (naviPackExt != null)
                        {
                            Latitude = naviPackExt.Latitude;
                            Longitude = naviPackExt.Longitude;
                            Flag = true;
                        }
                        else
                        {
                            Flag = false;
                        }
                        break;
                    case DataType.NavigationPackExtValidFlag:
                        var NavPackExtValidFlag = dataPack as NavigationPackExtValidFlag;
                        if (NavPackExtValidFlag != null)
                        {
                            Latitude = NavPackExtValidFlag.Latitude;
                            Longitude = NavPackExtValidFlag.Longitude;
                            Flag = true;
                        }
                        else
                        {
                            Flag = false;
                        }
                        break;
                    case DataType.NavigationPack20:
#else
                    case DataType.Navigation:
#endif
                        var PackMdmNavigation = dataPack as NaviPack;
                        if (PackMdmNavigation != null)
                        {
                            Latitude = PackMdmNavigation.Latitude;
                            Longitude = PackMdmNavigation.Longitude;
                            Flag = true;
                        }
                        else
                        {
                            Flag = false;
                        }
                        break;
                    default:
                        Flag = false;
                        break;
                }

                // Exact double comparison, so any change counts as a new position. Last values
                // start at 0, so a first pack at exactly 0, 0 returns false.
                if (Latitude == LastLatitude && Longitude == LastLongitude)
                {
                    Flag = false;
                }
                else
                {
                    LastLatitude = Latitude;
                    LastLongitude = Longitude;
                }

                return Flag;
        }
    }
}
