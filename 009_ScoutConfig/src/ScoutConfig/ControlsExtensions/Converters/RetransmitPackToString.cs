using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(RetransmitPack), typeof(string))]
    public class RetransmitPackToString : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is RetransmitPack rtpack)
            {
                var dataType = rtpack.Protocol;

                // RS-485 is a protocol of another version; no protocol here has this layout, so
                // every pack uses its own text.
#if OTHER_VERSION
                switch (dataType)
                {
                    case Protocols._485:
                        // RetransmitPort holds two 4-bit numbers: the port in the high nibble and
                        // the sensor in the low nibble. For example, 0x23 gives port 2, sensor 3.
                        var port1 = (byte) (rtpack.RetransmitPort >> 4);
                        var port2 = (byte) (rtpack.RetransmitPort & 0x0F);

                        // The placeholders are out of order, so the local timestamp is shown
                        // before the data. The data bytes are decoded with code page 1251.
                        return string.Format("Порт: {0} Датчик: {1} {3}: {2}",
                            port1,
                            port2,
                            Encoding.GetEncoding(1251).GetString(rtpack.Data),
                            rtpack.DateTimeFixed.ToLocalTime());
                }
#endif

                // Protocols other than RS-485 use the pack's own text.
                return rtpack.ToString();
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
