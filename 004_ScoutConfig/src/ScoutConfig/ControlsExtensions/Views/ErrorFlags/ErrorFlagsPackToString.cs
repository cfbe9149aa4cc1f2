/*
 * Turns an ErrorFlagsPack into multi-line text for WPF binding: the pack's timestamp formatted
 * with a resource format string, a labelled raw flags value, then one localized line per flag. The
 * conversion only works in one direction.
 */
namespace ScoutConfig.ControlsExtensions.Views.ErrorFlags
{
    using global::Scout.MT600.Packs.DataPacks;
    using System;
    using System.Text;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof(ErrorFlagsPack), typeof(string))]
    public class ErrorFlagsPackToString : IValueConverter
    {
        /// <summary>
        /// Converts value to string
        /// </summary>
        public object Convert(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other value, including null, converts to null.
            if(value is ErrorFlagsPack)
            {
                var errorFlagsPack = (ErrorFlagsPack)value;

                var packString = new StringBuilder();

                // For a pack with two flags the result has four lines: date, label with value,
                // then the two flag texts; each line ends with a line break.
                packString.AppendLine(errorFlagsPack.DateTime.ToString(global::ScoutConfig.Properties.Resources.CmdLogView_Content_DateStringFormatDatePack));

                // Append adds no line break, so the label and FlagsValue share one line.
                packString.Append(global::ScoutConfig.Properties.Resources.ErrorFlagsPack_PackValue);
                packString.AppendLine(errorFlagsPack.FlagsValue.ToString());

                foreach(var errorType in errorFlagsPack.ErrorFlags)
                    packString.AppendLine(errorType.ToLocalizationString());

                return packString.ToString();
            }

            return null;
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        public object ConvertBack(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
