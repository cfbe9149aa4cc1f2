/*
 * Formats a data pack as display text. The numeric format comes from a DataTypesWithCaption, which
 * is taken from the protocol's default data type when the binding parameter asks for it and from
 * the pack's own type otherwise. Known state and status packs are shown through their own
 * localized or short strings, and accelerometer packs as three padded axis values. Any other pack
 * is shown as its value scaled by the type's factor, with precision and unit.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using ScoutConfig.Terminal;
using Scout.Common.Enums;
using Scout.MT600.Packs.DataPacks;
namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(DataPackExtension), typeof(string))]
    public class PackValueConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PackValueConverter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a DataPackExtension, including null, becomes an empty string.
            DataPackExtension dataPackExtension = value as DataPackExtension;
            if (dataPackExtension != null)
            {
                DataTypesWithCaption dataTypesWithCaption = null;
                if (parameter is object[])
                {
                    object[] array = (object[])parameter;
                    // The parameter is expected as a two-element array holding the wire settings
                    // and a flag. The protocol's default data type is used only when that flag is
                    // false; any other shape falls back to the pack's own type.
                    if (array.Length == 2 && array[0] is WireValues && array[1] is bool && !(bool)array[1])
                    {
                        var capability = ((WireValues)array[0]).ProtocolCapability;
                        if (capability != null)
                            dataTypesWithCaption = capability.DefaultDataType;
                    }
                }
                if (dataTypesWithCaption == null)
                {
                    dataTypesWithCaption = dataPackExtension.Pack.DataType;
                }
                StringBuilder stringBuilder = new StringBuilder();
                // Packs flagged IsSourceData show SourceValue and all others show Value; if this
                // is null, a pack not matched by type below goes to the final ToString branch.
                double? dataValue = (dataPackExtension.Pack.IsSourceData ? dataPackExtension.SourceValue : dataPackExtension.Value);
                // The type tests run in this order and the first match wins, so a pack type that
                // derives from another listed type must be tested before its base type.
                if (dataPackExtension.Pack is OcsPack)
                {
                    stringBuilder.Append(((OcsPack)dataPackExtension.Pack).OpenCaseState.ToLocalizationString());
                }
                else if (dataPackExtension.Pack is IgnitionPack)
                {
                    stringBuilder.Append(((IgnitionPack)dataPackExtension.Pack).IgnitionState.ToLocalizationString());
                }
                else if (dataPackExtension.Pack is IdDataPack)
                {
                    stringBuilder.Append(((DataPack)(IdDataPack)dataPackExtension.Pack).ToShortString());
                }
                else if (dataPackExtension.Pack is AccelPack)
                {
                    AccelPack accelPack = dataPackExtension.Pack as AccelPack;
                    stringBuilder.Append(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5800));
                    // Each axis value is right-aligned to four characters with spaces, so 5
                    // becomes three spaces followed by 5 and the columns line up; longer values
                    // are not cut.
                    stringBuilder.Append(accelPack.StateX.ToString().PadLeft(4, ' '));
                    stringBuilder.Append(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5808));
                    stringBuilder.Append(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5816));
                    stringBuilder.Append(accelPack.StateY.ToString().PadLeft(4, ' '));
                    stringBuilder.Append(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5808));
                    stringBuilder.Append(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5824));
                    stringBuilder.Append(accelPack.StateZ.ToString().PadLeft(4, ' '));
                    stringBuilder.Append(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5832));
                }
                else if (dataPackExtension.Pack is MechanizmMoveStatePack)
                {
                    stringBuilder.Append(((MechanizmMoveStatePack)dataPackExtension.Pack).MoveState.ToLocalizationString());
                }
                else if (dataPackExtension.Pack is MechanizmParkState)
                {
                    stringBuilder.Append(((MechanizmParkState)dataPackExtension.Pack).ParkState.ToLocalizationString());
                }
                else if (dataPackExtension.Pack is MvsState)
                {
                    stringBuilder.Append(((MvsState)dataPackExtension.Pack).MoveState.ToLocalizationString());
                }
                else if (dataPackExtension.Pack is StatusPack)
                {
                    stringBuilder.Append(((StatusPack)dataPackExtension.Pack).StatusName);
                }
                else if (dataPackExtension.Pack is GapWeightPack)
                {
                    stringBuilder.Append(((GapWeightPack)dataPackExtension.Pack).GapWeightState.ToLocalizationString());
                }
                else if (dataPackExtension.Pack is TahoStatePack)
                {
                    TahoStatePack tahoStatePack = (TahoStatePack)dataPackExtension.Pack;
                    stringBuilder.Append(((DataPack)tahoStatePack).ToShortString());
                }
                else if (dataPackExtension.Pack is AccidentGostStatePack)
                {
                    AccidentGostStatePack accidentGostStatePack = (AccidentGostStatePack)dataPackExtension.Pack;
                    // The pack's own text is reused, with every occurrence of the string appended
                    // after the X and Y values above replaced by a different string.
                    string text = ((object)accidentGostStatePack).ToString().Replace(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5808), jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5838));
                    stringBuilder.Append(text);
                }
                else if (dataValue != null)
                {
                    // The value is multiplied by Factor and formatted with a format string that
                    // ends in Precision; for example, a value of 12.5 with a Factor of 2 gives 25
                    // before formatting. The unit text follows after a fixed separator.
                    stringBuilder.Append((dataValue.Value * (double)dataTypesWithCaption.Factor).ToString(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5846) + dataTypesWithCaption.Precision));
                    stringBuilder.Append(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5852));
                    stringBuilder.Append(dataTypesWithCaption.MeasureString);
                }
                else
                {
                    // When there is no value and no special pack type, the extension's own
                    // ToString is shown.
                    stringBuilder.Append(((object)dataPackExtension).ToString());
                }
                return stringBuilder.ToString();
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
