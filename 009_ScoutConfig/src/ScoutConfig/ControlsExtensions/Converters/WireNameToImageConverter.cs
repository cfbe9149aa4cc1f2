/*
 * Chooses the tooltip picture for a wire connector from a string of the form "device;connector"
 * and returns it inside a 300 by 300 Image element. The device part selects a picture family by
 * substring, tested in order: "600", "700", "PetrolX", "Датчик", then "расширения". The first
 * match wins. Within a family the connector name picks the picture, and unknown connectors get the
 * family's device picture. A device matching no family, a non-string value, or a string that does
 * not split into exactly two parts returns null.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using ScoutConfig.Terminal;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(VirtualWorkMode), typeof(BitmapImage))]
    public class WireNameToImageConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// The value must already be a string; other types are not converted with ToString.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string)) return null;
            string sPath = "";
            string s = value.ToString();
            // Exactly one ';' is required: "MT600;P2" splits into device "MT600" and connector
            // "P2", while "MT600" alone or "a;b;c" returns null.
            string[] ss = s.Split(';');

            if (ss.Length != 2)
                return null;

            string device = ss[0];
            string conn = ss[1];

            // Any device name with "600" anywhere in it lands here, even if it also contains
            // "700".
            if (device.Contains(@"600"))
            {
                switch (conn)
                {
                    // Each numbered port has its own picture named after the connector, so "P5"
                    // loads MT600/P5.png. A new port needs a matching file.
                    case "P0":
                    case "P1":
                    case "P2":
                    case "P3":
                    case "P4":
                    case "P5":
                    case "P6":
                    case "P7":
                        {
                            sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/{0}.png", conn);
                            break;
                        }
                    // PrivaDorPort reuses the RS485_1 picture.
                    case "PrivaDorPort":
                    case "RS485_1":
                        {
                            // String.Format with no arguments returns this literal path unchanged.
                            sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/RS485_1.png");
                            break;
                        }
                    case "MP":
                        {
                            sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/Power.png");
                            break;
                        }
                    case "CAN":
                        {
                            sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/CanCable.png");
                            break;
                        }
                    // RS485_2 and plain RS485 share the cable picture, unlike RS485_1 above.
                    case "RS485_2":
                    case "RS485":
                        {
                            sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/Rs485Cable.png");
                            break;
                        }
                    // Internal interfaces show the whole device picture, the same one used by
                    // default.
                    case "UART1":
                    case "UART2":
                    case "SPI":
                    case "BP":
                    case "OS":
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/mt600_device.png", @"MT600");
                        break;
                    // GPS, Modem and NavigationBP use the same navigator picture in every device
                    // family.
                    case "GPS":
                    case "Modem":
                    case "NavigationBP":
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/GPS navigator.png");
                        break;
                    // Any other connector name, including an empty one after the ';', also shows
                    // the device picture, so this family never leaves sPath empty.
                    default:
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/mt600_device.png", @"MT600");
                        break;
                }
            }
            else if (device.Contains(@"700"))
            {
                // For this family every external connector shares one socket picture, and internal
                // interfaces and unknown names get the device picture.
                switch (conn)
                {
                    case "P0":
                    case "P1":
                    case "P2":
                    case "P3":
                    case "P4":
                    case "P5":
                    case "P6":
                    case "P7":
                    // PrivaDorPort and both RS485 variants are grouped with the socket here,
                    // unlike the separate cable pictures of the MT600 family.
                    case "PrivaDorPort":
                    case "RS485_1":
                    case "MP":
                    case "CAN":
                    case "RS485_2":
                    case "RS485":
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT700/mt700_socket.png");
                        break;
                    case "UART1":
                    case "UART2":
                    case "SPI":
                    case "BP":
                    case "OS":
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT700/mt700_device.png");
                        break;
                    case "GPS":
                    case "Modem":
                    case "NavigationBP":
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/GPS navigator.png");
                        break;
                    default:
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT700/mt700_device.png");
                        break;
                }
            }
            else if (device.Contains(@"PetrolX"))
            {
                // Contains is ordinal and case-sensitive, so only the exact spelling "PetrolX"
                // selects these pictures. Its socket picture is a .jpg while the others are .png,
                // so the extension must match the resource.
                switch (conn)
                {
                    case "P0":
                    case "P1":
                    case "P2":
                    case "P3":
                    case "P4":
                    case "P5":
                    case "P6":
                    case "P7":
                    case "PrivaDorPort":
                    case "RS485_1":
                    case "MP":
                    case "CAN":
                    case "RS485_2":
                    case "RS485":
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/PetrolX/petrolx_socket.jpg");
                        break;
                    case "UART1":
                    case "UART2":
                    case "SPI":
                    case "BP":
                    case "OS":
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/PetrolX/petrolx_device.png");
                        break;
                    case "GPS":
                    case "Modem":
                    case "NavigationBP":
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/GPS navigator.png");
                        break;
                    default:
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/PetrolX/petrolx_device.png");
                        break;
                }
            }
            else if (device.Contains(@"Датчик"))
            {
                // Devices in this family ignore the connector entirely and always show the one
                // sensor picture.
                sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/Sensors/sensors_device.png");
            }
            else if (device.Contains(@"расширения"))
            {
                // Reuses the MT600 connector pictures for ports and cables. Internal interfaces
                // and unknown names show the expansion device picture instead.
                switch (conn)
                {
                    case "P0":
                    case "P1":
                    case "P2":
                    case "P3":
                    case "P4":
                    case "P5":
                    case "P6":
                    case "P7":
                        {
                            // Same per-port naming as the MT600 branch: "P0" loads MT600/P0.png.
                            sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/{0}.png", conn);
                            break;
                        }
                    case "PrivaDorPort":
                    case "RS485_1":
                        {
                            sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/RS485_1.png");
                            break;
                        }
                    case "MP":
                        {
                            sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/Power.png");
                            break;
                        }
                    case "CAN":
                        {
                            sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/CanCable.png");
                            break;
                        }
                    case "RS485_2":
                    case "RS485":
                        {
                            sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/MT600/Rs485Cable.png");
                            break;
                        }
                    case "UART1":
                    case "UART2":
                    case "SPI":
                    case "BP":
                    case "OS":
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/Expansion/expansion_device.png");
                        break;
                    case "GPS":
                    case "Modem":
                    case "NavigationBP":
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/GPS navigator.png");
                        break;
                    default:
                        sPath = String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/TooltipImages/Expansion/expansion_device.png");
                        break;
                }
            }
            // sPath stays empty only when no device family matched, which yields null.
            if (sPath != String.Empty)
            {
                // A new Image element is made for each call, so the binding target receives a
                // ready element rather than an ImageSource; its size is fixed at 300 by 300.
                return new Image() { Source = new BitmapImage(new Uri(sPath)), Height = 300, Width=300 };
            }
            else return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back returns null instead of throwing as the other converters here do.
            return null;
        }

        #endregion
    }
}
