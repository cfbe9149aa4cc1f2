/*
 * Converts an ErrorFlagsDutPack, given directly or wrapped in a DataPackExtension, into display
 * text for one-way bindings. A bare pack gives its fixed time, the raw flags value and one
 * bracketed name-and-number entry per flag in ErrorFlags. A wrapped pack with no converter
 * parameter gives the time, the flags value and a line for every enum member showing whether its
 * bit is set. With any parameter, a wrapped pack gives only the flags value. Any other input
 * yields null.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Scout.Common.Enums;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Terminal;

namespace ScoutConfig.Main.ControlsExtensions.Views.DutErrorFlags
{
    [ValueConversion(typeof(ErrorFlagsDutPack), typeof(string))]
    public class DutErrorFlagsPackToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ErrorFlagsDutPack)
            {
                StringBuilder stringBuilder = new StringBuilder();
                var eflagsPack = (ErrorFlagsDutPack) value;
                stringBuilder.AppendLine(eflagsPack.DateTimeFixed.ToString("dd.MM.yy HH:mm:ss") );
                stringBuilder.Append("Значение пакета состояния: ");
                stringBuilder.AppendLine(eflagsPack.FlagsValue.ToString());
                foreach (ErrorFlagsDutPack.ErrorTypeDut errorTypeDut in eflagsPack.ErrorFlags)
                {
                    // Each entry pairs the localized name with the enum's byte value, so a member
                    // with value 3 appears as [name : 3].
                    stringBuilder.Append(String.Format("[{0} : {1}] ", errorTypeDut.ToLocalizationString(), (byte)errorTypeDut));
                }

                return stringBuilder.ToString();
            }
            else if (value is DataPackExtension)
            {
                var dataPacksExtension = (DataPackExtension) value;
                if (dataPacksExtension.Pack is ErrorFlagsDutPack)
                {
                    var eflagsPack = (ErrorFlagsDutPack)dataPacksExtension.Pack;
                    // Any non-null parameter, whatever its value, selects the short form.
                    if (parameter == null)
                    {
                        StringBuilder stringBuilder = new StringBuilder();
                        stringBuilder.Append(eflagsPack.DateTimeFixed.ToString("dd.MM.yy HH:mm:ss"));
                        stringBuilder.AppendLine(String.Format(" Значение пакета состояния ДУТ: {0}" , eflagsPack.FlagsValue));
                        foreach (ErrorFlagsDutPack.ErrorTypeDut errorTypeDut in 
                            Enum.GetValues(typeof (ErrorFlagsDutPack.ErrorTypeDut)).Cast<ErrorFlagsDutPack.ErrorTypeDut>())
                        {
                            // Tests the bit whose position equals the member's value. Member 2
                            // checks mask 4, so a FlagsValue of 6 prints 1 and a FlagsValue of 1
                            // prints 0.
                            if ((eflagsPack.FlagsValue & 1 << (int) errorTypeDut) > 0)
                            {
                                stringBuilder.AppendLine(String.Format("{0}: 1", errorTypeDut.ToLocalizationString()));
                            }
                            else
                            {
                                stringBuilder.AppendLine(String.Format("{0}: 0", errorTypeDut.ToLocalizationString()));
                            }
                        }
                        return stringBuilder.ToString();
                    }
                    else
                    {
                        return eflagsPack.FlagsValue.ToString();
                    }
                }

            }
            // This is reached for other input types and for a DataPackExtension whose Pack is not
            // an ErrorFlagsDutPack.
            return null;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works in one direction only.
            throw new NotSupportedException();
        }
    }
}
