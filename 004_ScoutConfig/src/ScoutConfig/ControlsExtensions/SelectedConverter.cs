/*
 * One-way converter that reads the Selected column of a bound DataRow; any non-row value shows as
 * unselected, and ConvertBack throws, so edits cannot flow back through it.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Data;
using System.Runtime.CompilerServices;

namespace ScoutConfig.ControlsExtensions
{
    public class SelectedConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var row = value as DataRow;
            // The unboxing cast requires the column to hold a bool, not DBNull.
            if (row != null) return (bool)row["Selected"];

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
