using System;
using System.Globalization;
using System.Windows.Data;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.ControlsExtensions.Views.TextMessage
{
	/// <summary>
	/// One-way converter from a TextMessagePack to its Message text.
	/// </summary>
	[ValueConversion(typeof(TextMessagePack), typeof(string))]
	public class TextMessagePackToString : IValueConverter
	{
		#region Implementation of IValueConverter

		/// <summary>
		/// Converts a value. 
		/// </summary>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            // Any other value, null included, yields null, which the binding shows as the target's
            // null value.
            if (value is TextMessagePack)
		    {
		        return (value as TextMessagePack).Message;
		    }
            return null;
		}

		/// <summary>
		/// Converting back is not supported. 
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Use only in OneWay or OneTime bindings; a TwoWay binding writing back would hit this
			// exception.
			throw new NotSupportedException();
		}

		#endregion
	}
}
