/*
 * Turns a "propertyName;valueName" string into a 300 by 300 WPF Image control that shows one of
 * two device pictures, MT600_2.jpg or НетMT600_2.jpg, from the IconsDevices resource folder.
 * Convert checks the input type and splits the string. It then picks the picture by testing the
 * property name for the VIP125 S2, S1, S3 and S4 markers in that order. For S1 to S3 it also
 * matches the value name in a switch, while S4 and unmarked names need no value lookup. The chosen
 * relative path becomes the source of a new Image built on every call, and ConvertBack returns
 * null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Controls;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Converters
{
    /// <summary>
    /// Convert reads the bound value as a string and returns an Image control; this attribute does
    /// not take part in that check.
    /// </summary>
    [ValueConversion(typeof(VirtualWorkMode), typeof(System.Windows.Media.Imaging.BitmapImage))]
    public class WireNameToImageConverter : IValueConverter
    {
        /// <summary>
        /// Returns null when the input is not a string or does not split into exactly two parts;
        /// otherwise it always returns a new Image, even for property or value names it does not
        /// list.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value also fails this type test, so null input yields null and no image.
            if (!(value is String)) return null;

            string AssemblyName = "";
            string valueStript = value.ToString();
            // Splitting on ';' keeps empty pieces, so "VIP125 S2;" gives two parts with an empty
            // value name, which then falls to the default case below.
            string[] parameters = valueStript.Split(new char[]{';'});
            // Exactly one separator is required: "abc" gives one part and "a;b;c" gives three, and
            // both return null.
            if(parameters.Length != 2) return null;

            string propertyName = parameters[0];
            string value_name = parameters[1];



            // Contains is a case-sensitive substring test, so the marker may sit anywhere in the
            // property name; a name holding several markers is handled by the first branch that
            // matches, in the order S2, S1, S3, S4.
            if (propertyName.Contains("VIP125 S2"))
            {
                // Value names must match a case label exactly, including letter case, spaces and
                // punctuation; any other value reaches the default label.
                switch (value_name)
                {
                    case "Нет":
                    case "MT Sensor K РУС":
                    case "MT Sensor U РУС":
                    case "MT Sensor U 485 среднеудаленный":
                    case "MT Sensor K 485 среднеудаленный":
                    case "MT Sensor U 485 удаленный":
                    case "MT Sensor U Short":
                    case "MT Sensor U":
                        // The format string has no placeholders, so value_name does not change the
                        // path and this group gets НетMT600_2.jpg, the same picture as the
                        // default.
                        AssemblyName = String.Format(@"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg", value_name);
                        break;
                    case "Датчик ТМ-200М (многоканальный)":
                    case "Датчик Техно-М (японский многоканальный)":
                        AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg";
                        break;
                    // Example: "VIP125 S2;АПОС-2А" splits into the marker and "АПОС-2А", lands
                    // here and yields MT600_2.jpg.
                    case "АПОС-2А":
                        AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";
                        break;
                    case "МАРС v.3.0":
                    case "МАРС v.4.0":
                    case "ГШС «Центр-2М»":
                    case "МСС «Соната-ДГ»v.1.0":
                    case "МСС «Соната-ДГ»v.2.0":
                    case "МСС «Соната-Д»v.1.0":
                    case "МСС «Соната-Д»v.2.0":
                    case "ГШС «Центр-2И»":
                    case "МСС «Соната-И»v.1.0":
                    case "МСС «Соната-И»v.2.0":
                    case "ГШС «Центр-2Т»":
                    case "МСС «Соната-Т»v.1.0":
                    case "МСС «Соната-Т»v.2.0":
                        AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg";
                        break;
                    // The label two lines down ends with a space, so the bound value needs that
                    // trailing space to match; without it the value falls to the default picture
                    // instead of MT600_2.jpg.
                    case "MT Sensor Gorizont 2.0":
                    case "Сенсор Конкорд Ultra":
                    case "Сенсор Конкорд Ultra [окончание договора] ":
                    case "MT Sensor Gorizont 3.0":
                    case "MT Sensor GorizontЗ.0 Short":
                    case "Sensor X1 1.0 X1":
                    case "Sensor X1 1.0 X2":
                    case "Sensor X1 1.0 X4":
                        AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";
                        break;
                    case "PowerMonitor v.1.0":
                    case "PowerMonitor v.2.0":
                        AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";
                        break;
                    // Unlisted value names get НетMT600_2.jpg, the same picture as the first
                    // group.
                    default:
                        AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg";
                        break;                
                }
            }
            else
                if (propertyName.Contains("VIP125 S1"))
                {
                    switch (value_name)
                    {
                        case "Нет":
                        case "MT Sensor K РУС":
                        case "MT Sensor U РУС":
                        case "MT Sensor U 485 среднеудаленный":
                        case "MT Sensor K 485 среднеудаленный":
                        case "MT Sensor U 485 удаленный":
                        case "MT Sensor U Short":
                        case "MT Sensor U":
                            AssemblyName = String.Format(@"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg", value_name);
                            break;
                        case "Датчик ТМ-200М (многоканальный)":
                        case "Датчик Техно-М (японский многоканальный)":
                            AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg";
                            break;
                        case "АПОС-2А":
                            AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";
                            break;
                        case "МАРС v.3.0":
                        case "МАРС v.4.0":
                        case "ГШС «Центр-2М»":
                        case "МСС «Соната-ДГ»v.1.0":
                        case "МСС «Соната-ДГ»v.2.0":
                        case "МСС «Соната-Д»v.1.0":
                        case "МСС «Соната-Д»v.2.0":
                        case "ГШС «Центр-2И»":
                        case "МСС «Соната-И»v.1.0":
                        case "МСС «Соната-И»v.2.0":
                        case "ГШС «Центр-2Т»":
                        case "МСС «Соната-Т»v.1.0":
                        case "МСС «Соната-Т»v.2.0":
                            AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg";
                            break;
                        case "MT Sensor Gorizont 2.0":
                        case "Сенсор Конкорд Ultra":
                        case "Сенсор Конкорд Ultra [окончание договора] ":
                        case "MT Sensor Gorizont 3.0":
                        case "MT Sensor GorizontЗ.0 Short":
                        case "Sensor X1 1.0 X1":
                        case "Sensor X1 1.0 X2":
                        case "Sensor X1 1.0 X4":
                            AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";
                            break;
                        case "PowerMonitor v.1.0":
                        case "PowerMonitor v.2.0":
                            AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";
                            break;
                        default:
                            AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg";
                            break;
                    }
                }
                else 
                    if (propertyName.Contains("VIP125 S3"))
                    {
                        switch (value_name)
                        {
                            case "Нет":
                            case "MT Sensor K РУС":
                            case "MT Sensor U РУС":
                            case "MT Sensor U 485 среднеудаленный":
                            case "MT Sensor K 485 среднеудаленный":
                            case "MT Sensor U 485 удаленный":
                            case "MT Sensor U Short":
                            case "MT Sensor U":
                                AssemblyName = String.Format(@"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg", value_name);
                                break;
                            case "Датчик ТМ-200М (многоканальный)":
                            case "Датчик Техно-М (японский многоканальный)":
                                AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg";
                                break;
                            case "АПОС-2А":
                                AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";
                                break;
                            case "МАРС v.3.0":
                            case "МАРС v.4.0":
                            case "ГШС «Центр-2М»":
                            case "МСС «Соната-ДГ»v.1.0":
                            case "МСС «Соната-ДГ»v.2.0":
                            case "МСС «Соната-Д»v.1.0":
                            case "МСС «Соната-Д»v.2.0":
                            case "ГШС «Центр-2И»":
                            case "МСС «Соната-И»v.1.0":
                            case "МСС «Соната-И»v.2.0":
                            case "ГШС «Центр-2Т»":
                            case "МСС «Соната-Т»v.1.0":
                            case "МСС «Соната-Т»v.2.0":
                                AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg";
                                break;
                            case "MT Sensor Gorizont 2.0":
                            case "Сенсор Конкорд Ultra":
                            case "Сенсор Конкорд Ultra [окончание договора] ":
                            case "MT Sensor Gorizont 3.0":
                            case "MT Sensor GorizontЗ.0 Short":
                            case "Sensor X1 1.0 X1":
                            case "Sensor X1 1.0 X2":
                            case "Sensor X1 1.0 X4":
                                AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";
                                break;
                            case "PowerMonitor v.1.0":
                            case "PowerMonitor v.2.0":
                                AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";
                                break;
                            default:
                                AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/НетMT600_2.jpg";
                                break;
                        }
                    }
            
            
                    else
                        if (propertyName.Contains("VIP125 S4"))
                        {
                            AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";
                        }
                        else
                        {
                            // Property names without any marker also get MT600_2.jpg whatever the
                            // value, e.g. "Other;Нет".
                            AssemblyName = @"../../ScoutConfig.ControlsExtensions/Resources/IconsDevices/MT600_2.jpg";

                        }


            // A fresh Image element is created per conversion, so each bound target gets its own
            // control instance.
            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(AssemblyName, UriKind.Relative));

            // Height and Width are fixed at 300 device-independent units regardless of the
            // picture's own size.
            img.Height = 300;
            img.Width = 300;

            return img;
        }

        /// <summary>
        /// Returns null instead of throwing, so a two-way binding gets null back rather than an
        /// exception.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
