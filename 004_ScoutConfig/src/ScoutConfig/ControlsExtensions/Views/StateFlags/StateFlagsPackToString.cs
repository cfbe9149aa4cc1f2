using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Scout.MT600.Packs.DataPacks;
using System.Windows.Data;

namespace ScoutConfig.ControlsExtensions.Views.StateFlags
{
    /// <summary>
    /// Returns string from StateFlagsPack
    /// </summary>
    [ValueConversion(typeof(StateFlagsPack), typeof(String))]
    public class StateFlagsPackToString: IValueConverter
    {
        #region Implementation of IValueConverter

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other input, including null, gives null, which the binding treats as a valid
            // null value.
            if (value is StateFlagsPack)
            {
                var StateFlags = (StateFlagsPack)value;
                var builder = new StringBuilder();

                // Time uses a fixed pattern: 7:05:09 on the 3rd of March 2024 renders as "7:05:09
                // 03.03.2024". Separators still follow the culture of the current thread, not the
                // culture argument.
                builder.AppendLine(StateFlags.DateTime.ToString("H:mm:ss dd.MM.yyyy"));
                builder.Append("StateFlags: ");
                builder.AppendLine(StateFlags.FlagsValue.ToString());

                // One line per status, each ending with a line break, so the result always ends
                // with a newline.
                foreach (var state in StateFlags.StatusFlags)
                {
                    builder.AppendLine(state.ToLocalizationString());
                }

                return builder.ToString();
            }
            return null;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way converter; a TwoWay binding that writes back will throw.
            throw new NotImplementedException();
        }
        #endregion
    }
}
