using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Scout.MT600.Packs.DataPacks;
using System.Globalization;
using System.Windows.Media.Imaging;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(bool), typeof(BitmapImage))]
    public class ErrorFlagsPackImageConverter : IValueConverter
    {
        /// <summary>
        /// The bound value is the list of active error types; the converter parameter picks which
        /// flag this image shows.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the value is not this list type; null passes the cast, but the
            // Contains calls below would then throw.
            List<ErrorFlagsPack.ErrorType> _errorTypes = (List<ErrorFlagsPack.ErrorType>)value;
            int error;
            // A missing or non-numeric parameter gives no image.
            if (parameter == null || !int.TryParse(parameter.ToString(), out error))
                return null;

            string imagePath = string.Empty;
            // The parameter is truncated to a byte before the enum cast, so 256 maps to the same
            // flag as 0.
            ErrorFlagsPack.ErrorType errorType = (ErrorFlagsPack.ErrorType)(byte)error;
            switch (errorType)
            {
                // Each known flag shows its normal icon when present in the list and a disabled
                // icon when absent.
                // ERR_OK, PARSE_ERR, EVENT_ERR, KSG_ERR and MEMORY_ERR are error flags of another
                // version of the protocol; here only the two memory errors have an icon.
#if OTHER_VERSION
                case ErrorFlagsPack.ErrorType.ERR_OK:
                    imagePath = _errorTypes.Contains(errorType) ? "/ScoutConfig;component/Images/Icons/OKError.png" : "/ScoutConfig;component/Images/Icons/OKErrorDisabled.png";
                    break;
                case ErrorFlagsPack.ErrorType.PARSE_ERR:
                    imagePath = _errorTypes.Contains(errorType) ? "/ScoutConfig;component/Images/Icons/PARSE_ERR.png" : "/ScoutConfig;component/Images/Icons/PARSE_ERR_DISABLED.png";
                    break;
                case ErrorFlagsPack.ErrorType.EVENT_ERR:
                    imagePath = _errorTypes.Contains(errorType) ? "/ScoutConfig;component/Images/Icons/EVENT_ERR.png" : "/ScoutConfig;component/Images/Icons/EVENT_ERR_DISABLED.png";
                    break;
                case ErrorFlagsPack.ErrorType.KSG_ERR:
                    imagePath = _errorTypes.Contains(errorType) ? "/ScoutConfig;component/Images/Icons/KSG_ERR.png" : "/ScoutConfig;component/Images/Icons/KSG_ERR_DISABLED.png";
                    break;
                case ErrorFlagsPack.ErrorType.MEMORY_ERR:
                    imagePath = _errorTypes.Contains(errorType) ? "/ScoutConfig;component/Images/Icons/MEMORY_ERR.png" : "/ScoutConfig;component/Images/Icons/MEMORY_ERR_DISABLED.png";
                    break;
#else
                case ErrorFlagsPack.ErrorType.MainMemoryError:
                case ErrorFlagsPack.ErrorType.ReservMemoryError:
                    imagePath = _errorTypes.Contains(errorType) ? "/ScoutConfig;component/Images/Icons/MEMORY_ERR.png" : "/ScoutConfig;component/Images/Icons/MEMORY_ERR_DISABLED.png";
                    break;
#endif
                default:
                    break;
            }
            // Unknown flag values leave the path empty and give no image.
            if (imagePath == string.Empty)
                return null;

            BitmapImage res = new BitmapImage(new Uri(imagePath, UriKind.Relative));
            return res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
