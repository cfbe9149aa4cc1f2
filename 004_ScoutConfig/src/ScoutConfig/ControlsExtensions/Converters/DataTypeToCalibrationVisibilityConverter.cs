/*
 * Shows or hides calibration controls based on a bound DataType: the one-way conversion gives
 * Visible only when CalibrationDataTypeCheck.HaveCalibrationTable reports a table for that type,
 * and Collapsed in every other case.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows;
using Scout.Common.Enums;
using Scout.MT600.Configuration;
namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(DataType), typeof(Visibility))]
    public class DataTypeToCalibrationVisibilityConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTypeToCalibrationVisibilityConverter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or any value that is not a DataType collapses the element instead of
            // throwing, so a missing or mismatched binding just hides it.
            if (!(value is DataType))
            {
                return Visibility.Collapsed;
            }
            DataType dataType = (DataType)value;
            return CalibrationDataTypeCheck.HaveCalibrationTable(dataType) ? Visibility.Visible : Visibility.Collapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
