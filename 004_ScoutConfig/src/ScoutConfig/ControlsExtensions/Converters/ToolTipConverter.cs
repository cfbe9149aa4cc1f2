/*
 * Builds tooltip text from the bound object by testing its type in turn. Navigation packs give a
 * localized satellite-count label followed by the count. Modem connection and registration states
 * give their localized text. Device information and bytes give their ToString text, and any other
 * value gives an empty string.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.ControlsExtensions.Converters
{
    public class ToolTipConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is NaviPack)
            {
                // The count is appended straight after the resource string, with no separator
                // added here.
                return ScoutConfig.Properties.Resources.ToolTipConverter_Convert_SattelitesCount + ((NaviPack)value).NumOfSatellites;
            }
            else if (value is ModemStatePack.ServerConnectState)
            {
                return ((ModemStatePack.ServerConnectState)value).ToLocalizationString();
            }
            else if (value is ModemStatePack.NetworkRegistrationState)
            {
                return ((ModemStatePack.NetworkRegistrationState)value).ToLocalizationString();
            }
            else if (value is ScoutConfig.Terminal.DeviceInformation)
            {
                return (value as ScoutConfig.Terminal.DeviceInformation).ToString();
            }
            else if (value is byte)
                return ((byte)value).ToString();
            // Null and every unmatched type both end up here.
            return ""; ;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
