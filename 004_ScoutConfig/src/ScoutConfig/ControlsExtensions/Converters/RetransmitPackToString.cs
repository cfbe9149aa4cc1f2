/*
 * Formats a retransmit pack for display: packs of the ITxOrb protocol get a detailed line built
 * from the port, the pack time and the payload text, and any other pack uses its own ToString.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;
namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(RetransmitPack), typeof(string))]
    public class RetransmitPackToString : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RetransmitPackToString()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is RetransmitPack)
            {
                RetransmitPack retransmitPack = (RetransmitPack)value;
                if (retransmitPack.Protocol == Protocols.ITxOrb)
                {
                    // The port is split into its high and low four bits; a port of 0x35, for
                    // example, gives 3 and 5.
                    byte b = (byte)(retransmitPack.RetransmitPort >> 4);
                    byte b2 = (byte)(retransmitPack.RetransmitPort & 15);
                    // The date is converted to local time, and the payload bytes are decoded with
                    // code page 1251 (Windows Cyrillic).
                    return string.Format(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5858), new object[]
                    {
                        b,
                        b2,
                        ((DataPack)retransmitPack).DateTime.ToLocalTime(),
                        Encoding.GetEncoding(1251).GetString(retransmitPack.Data)
                    });
                }
                return ((object)retransmitPack).ToString();
            }
            else
            {
                // Values that are not a RetransmitPack, including null, return null.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
