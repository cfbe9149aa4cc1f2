/*
 * Formats a DataPackExtension as display text for a WPF binding. Packs of known kinds are shown by
 * their own state text: a localized enum value, a short string, axis readings or a status name.
 * Any other pack with a numeric value is scaled and formatted with the units of a data-type
 * caption. The rest fall back to the wrapper's ToString. The caption comes from the port passed in
 * the converter parameter when there is one, otherwise from the pack's own data type. A value that
 * is not a DataPackExtension gives an empty string.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Scout.Common.Enums;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Terminal;
using System.Linq;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(DataPackExtension), typeof(string))]
    public class PackValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var pack = value as DataPackExtension;
            if (pack != null)
            {
                DataTypesWithCaption dataCap = null;

                // The parameter overrides the caption only when it is a two-element array of a
                // WireValues and the bool false. With true, a port without a protocol capability,
                // or any other shape, the pack's own DataType is used.
                if (parameter is object[])
                {
                    var arrayOfObject = (object[])parameter;
                    if (arrayOfObject.Length == 2 && arrayOfObject[0] is WireValues
                        && arrayOfObject[1] is bool && ((bool)arrayOfObject[1]) == false)
                    {
                        var capability = ((WireValues)arrayOfObject[0]).ProtocolCapability;
                        if (capability != null)
                            dataCap = capability.DefaultDataType;
                    }
                }

                if (dataCap == null)
                    dataCap = pack.Pack.DataType;

                var sb = new StringBuilder();
                // Packs flagged as source data show SourceValue instead of Value.
                var sValue = pack.Pack.IsSourceData
                    ? pack.SourceValue
                    : pack.Value;
                // The type checks run in order and the first match wins, so a pack type derived
                // from an earlier one takes the earlier branch.
                if (pack.Pack is OcsPack)
                    sb.Append(((OcsPack)pack.Pack).OpenCaseState.ToLocalizationString());
                else if (pack.Pack is IgnitionPack)
                    sb.Append(((IgnitionPack)pack.Pack).IgnitionState.ToLocalizationString());
                else if (pack.Pack is IdDataPack)
                    sb.Append(pack.Pack.ToShortString());
                else if (pack.Pack is SimpleIdDataPack)
                    sb.Append(pack.Pack.ToShortString());
                else if (pack.Pack is IdAttachmentsPack)
                    sb.Append(pack.Pack.ToShortString());
                else if (pack.Pack is AccelPack)
                {
                    AccelPack accelPack = pack.Pack as AccelPack;
                    // Each axis value is right-aligned to four characters, so StateX 12 gives "X:
                    // 12; " and the columns line up across rows.
                    sb.Append("X:");
                    sb.Append(accelPack.StateX.ToString().PadLeft(4, ' '));
                    sb.Append("; ");
                    sb.Append("Y:");
                    sb.Append(accelPack.StateY.ToString().PadLeft(4, ' '));
                    sb.Append("; ");
                    sb.Append("Z:");
                    sb.Append(accelPack.StateZ.ToString().PadLeft(4, ' '));
                    sb.Append(";");
                }
                else if (pack.Pack is MechanizmMoveStatePack)
                    sb.Append(((MechanizmMoveStatePack)pack.Pack).MoveState.ToLocalizationString());
                else if (pack.Pack is MechanizmParkState)
                    sb.Append(((MechanizmParkState)pack.Pack).ParkState.ToLocalizationString());
                else if (pack.Pack is MvsState)
                    sb.Append(((MvsState)pack.Pack).MoveState.ToLocalizationString());
                else if (pack.Pack is StatusPack)
                    sb.Append(((StatusPack)pack.Pack).StatusName);
                else if (pack.Pack is GapWeightPack)
                    sb.Append(((GapWeightPack)pack.Pack).GapWeightState.ToLocalizationString());
                else if (pack.Pack is TahoStatePack)
                {
                    var tahoPack = (TahoStatePack)pack.Pack;
                    sb.Append(tahoPack.ToShortString());
                }
                else if (pack.Pack is AccidentGostStatePack)
                {
                    var accidentGostStatePack = (AccidentGostStatePack) pack.Pack;
                    // The semicolon-space separators in the pack's text become line breaks, so
                    // each field shows on its own line.
                    var stringBuilder = accidentGostStatePack.ToString().Replace(@"; ", "\r\n");
                    sb.Append(stringBuilder);
                }
                else if (sValue != null)
                {
                    // The value is multiplied by Factor and shown with Precision decimals through
                    // the "N" format, then the measure string. For example, 1234 with Factor 0.1
                    // and Precision 1 gives "123.4" followed by the unit. Group separators follow
                    // the current culture.
                    sb.Append(((double)(sValue * dataCap.Factor)).ToString("N" + dataCap.Precision));
                    sb.Append(" ");
                    sb.Append(dataCap.MeasureString);
                }
                else
                    sb.Append(pack.ToString());
                
                return sb.ToString();

            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
