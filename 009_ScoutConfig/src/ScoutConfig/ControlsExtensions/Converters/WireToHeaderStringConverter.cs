/*
 * Builds a wire header from WireValues taken from the bound value or, failing that, the converter
 * parameter; if neither holds one, an ArgumentException is thrown. The plain Tip is used when the
 * group id is nonzero or ProtocolCapability is missing. It is also used when Tip equals the
 * protocol type name and that name equals its caption. Otherwise the protocol type is appended,
 * with its caption when that differs.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using System.Globalization;

using ScoutConfig.Terminal;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(WireValues), typeof(string))]
    public class WireToHeaderStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            WireValues sW = null;
            if (value is WireValues) sW = (WireValues)value;
            else if (parameter is WireValues) sW = (WireValues)parameter;

            if (sW == null)
                throw new ArgumentException();

            if (sW.WireGroupId != 0 ||
                sW.ProtocolCapability == null ||
                (sW.Tip == sW.ProtocolCapability.ProtocolType.ToString() && sW.ProtocolCapability.ProtocolType.ToString() == sW.ProtocolCapability.ProtocolTypeCaption))

                return sW.Tip;
            else
            {
                if (sW.ProtocolCapability.ProtocolType.ToString() != sW.ProtocolCapability.ProtocolTypeCaption)
                {
                    // Example: Tip "T", type name "X" and caption "Y" give "T X (Y)". When the
                    // caption is also "X", the next line gives "T (X)".
                    return String.Format("{0} {1} ({2})", sW.Tip, sW.ProtocolCapability.ProtocolType, sW.ProtocolCapability.ProtocolTypeCaption);
                }
                return String.Format("{0} ({1})", sW.Tip, sW.ProtocolCapability.ProtocolType);
            }
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
