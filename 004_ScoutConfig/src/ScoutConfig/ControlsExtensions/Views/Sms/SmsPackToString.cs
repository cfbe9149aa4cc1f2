/*
 * A one-way WPF converter that shows an SmsPack as its phone number, a space and its text. Any
 * other value, including null, converts to null. ConvertBack throws, so bindings that use it must
 * not write back.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.ControlsExtensions.Views.Sms
{
    [ValueConversion(typeof (SmsPack), typeof (string))]
    public class SmsPackToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is SmsPack)
            {
                var smsPack = (SmsPack) value;
                return
                    smsPack.PhoneNumber+" " +smsPack.Text;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
