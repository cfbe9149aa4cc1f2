/*
 * Builds tooltip text by testing the value's type in a fixed order and returning on the first
 * match. Values of no listed type give an empty string.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.ControlsExtensions.Converters
{
    public class ToolTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The localized prefix is followed directly by the satellite count, with no separator
            // added here.
            if (value is NaviPack)
                return ScoutConfig.Main.Properties.Resources.ToolTipConverter_Convert_SattelitesCount + ((NaviPack)value).NumOfSatellites;
            if (value is ModemStatePack.ServerConnectState)
                return ((ModemStatePack.ServerConnectState)value).ToLocalizationString();
            if (value is ModemStatePack.NetworkRegistrationState)
                return ((ModemStatePack.NetworkRegistrationState)value).ToLocalizationString();
            if (value is ScoutConfig.Terminal.DeviceInformation)
                return (value as ScoutConfig.Terminal.DeviceInformation).ToString();
            if (value is byte)
                return ((byte)value).ToString();
            if(value is ScoutConfig.Terminal.DataPackExtension)
            {
                var vd=value as ScoutConfig.Terminal.DataPackExtension;
                if(vd.Pack is StateShortPack)
                {
                    // The State value is returned as it is. A DataPackExtension with any other
                    // kind of pack falls through to the empty string.
                    return ((StateShortPack) (vd.Pack)).State;
                }
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
