/*
 * A WPF multi-binding converter that ORs its bound boolean values, for one-way bindings only.
 */
using System;
using System.Windows.Data;

namespace ScoutConfig.PetrolX.Views
{
    public class BooleanOrConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // This returns true at the first true value, and an empty array gives false. A null or
            // other non-bool value makes the unboxing cast throw.
            foreach (object value in values)
                if ((bool) value)
                    return true;

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                    System.Globalization.CultureInfo culture)
        {
            // Two-way multi-bindings through this converter fail here.
            throw new NotSupportedException();
        }

        #endregion
    }
}
