/*
 * One-way WPF converter turning an error-flags pack into display text. A bare ErrorFlagsPack
 * yields its timestamp, its numeric flags value and one localized line per reported error; a
 * DataPackExtension wrapping such a pack yields either just the number or, with no parameter, a
 * full table of every error type marked 1 or 0. Any other value gives null.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Terminal;

#endregion

namespace ScoutConfig.ControlsExtensions.Views.ErrorFlags
{
    [ValueConversion(typeof (ErrorFlagsPack), typeof (string))]
    public class ErrorFlagsPackToString : IValueConverter
    {
        #region Public Methods and Operators

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ErrorFlagsPack)
            {
                var converted = (ErrorFlagsPack) value;

                var str = new StringBuilder();

                str.AppendLine(
                    converted.DateTimeFixed.ToString("dd.MM.yy HH:mm:ss"));

                str.Append("Значение пакета ошибок: ");
                str.AppendLine(converted.FlagsValue.ToString());

                // Only errors listed in the pack's ErrorFlags appear here, unlike the table below,
                // which lists every enum value.
                foreach (ErrorFlagsPack.ErrorType x in
                    converted.ErrorFlags)
                {
                    str.AppendLine(x.ToLocalizationString());
                }

                return str.ToString();
            }
            if (value is DataPackExtension)
            {
                var pack = (DataPackExtension) value;
                if (pack.Pack is ErrorFlagsPack)
                {
                    var flags = (ErrorFlagsPack) pack.Pack;
                    // A null converter parameter selects the full table; any non-null parameter
                    // returns just the numeric value.
                    if (parameter == null)
                    {
                        var str = new StringBuilder();
                        str.Append(
                            flags.DateTimeFixed.ToString("dd.MM.yy HH:mm:ss"));


                        str.AppendLine(
                            string.Format(" Значение пакета состояния MT: {0}",
                                flags.FlagsValue));


                        foreach (ErrorFlagsPack.ErrorType x in
                            Enum.GetValues(typeof (ErrorFlagsPack.ErrorType)).Cast
                                <ErrorFlagsPack.ErrorType>())
                        {
                            // Each enum value is used as a bit index: with FlagsValue 5 (binary
                            // 101), the types with values 0 and 2 print 1 and the type with value
                            // 1 prints 0.
                            if ((flags.FlagsValue & (1 << (int) x)) > 0)
                                str.AppendLine(string.Format("{0}: 1", x.ToLocalizationString()));
                            else
                                str.AppendLine(string.Format("{0}: 0", x.ToLocalizationString()));
                        }
                        return str.ToString();
                    }
                    return flags.FlagsValue.ToString();
                }
            }
            return null;
        }

        public object ConvertBack(object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Converting text back to a pack is not supported, so bindings using this converter
            // must be one-way.
            throw new NotSupportedException();
        }

        #endregion
    }
}
