/*
 * Builds header text for a WireValues item from its Tip and its protocol type and caption. The
 * type and caption are added only when they differ from what is already shown.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Scout.MT600.Configuration;
using ScoutConfig.Terminal;
using ScoutConfig.Terminal.Base;

namespace ScoutConfig.ControlsExtensions.Converters
{
        [ValueConversion(typeof(WireValues), typeof(String))]
        public class WireToHeaderStringConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                WireValues wire = null;
                // The wire comes from the bound value when possible, otherwise from the converter
                // parameter; if neither is a WireValues, an ArgumentException is thrown.
                if (value is WireValues)
                {
                    wire = (WireValues)value;
                }
                else
                {
                    if (parameter is WireValues)
                    {
                        wire = (WireValues)parameter;
                    }
                }
                if (wire == null) throw new ArgumentException();

                // && binds tighter than ||, so Tip alone is returned when WireGroupId is non-zero,
                // when there is no ProtocolCapability, or when Tip, the type name and the caption
                // are all the same text.
                if (wire.WireGroupId != 0 || wire.ProtocolCapability == null || wire.Tip == wire.ProtocolCapability.ProtocolType.ToString() && wire.ProtocolCapability.ProtocolType.ToString() == wire.ProtocolCapability.ProtocolTypeCaption)
                {
                    return wire.Tip;
                }
                else if (wire.ProtocolCapability.ProtocolType.ToString() == wire.ProtocolCapability.ProtocolTypeCaption)
                {
                    // The caption equals the type name, so only the type is appended, e.g. Tip "A"
                    // and type X give "A, X".
                    return String.Format(@"{0}, {1}", wire.Tip, wire.ProtocolCapability.ProtocolType);
                }
                else
                {
                    // Example: Tip "A", type X and caption "Y" give "A, X (Y)".
                    return String.Format(@"{0}, {1} ({2})", wire.Tip, wire.ProtocolCapability.ProtocolType, wire.ProtocolCapability.ProtocolTypeCaption);
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }
}
