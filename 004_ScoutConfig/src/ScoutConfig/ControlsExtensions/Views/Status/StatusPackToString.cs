/*
 * Converts a status pack into display text for one-way WPF bindings. The pack may arrive directly
 * or wrapped in a DataPackExtension. The result is two lines: the pack's timestamp and its status
 * name. Any other input gives null, and converting back is not supported.
 */
using System;
using System.Text;
using System.Windows.Data;

namespace ScoutConfig.ControlsExtensions.Views.Status
{
	[ValueConversion(typeof(Scout.MT600.Packs.DataPacks.StatusPack), typeof(string))]
	public class StatusPackToString : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			Scout.MT600.Packs.DataPacks.StatusPack statusPack = null;

			if(value is Scout.MT600.Packs.DataPacks.StatusPack)
			{
				statusPack = (Scout.MT600.Packs.DataPacks.StatusPack)value;
			}
			else if(value is ScoutConfig.Terminal.DataPackExtension)
			{
				// The "as" cast yields null when the wrapped pack is some other pack type, so that
				// case also falls through to the null result.
				statusPack = ((ScoutConfig.Terminal.DataPackExtension)value).Pack as Scout.MT600.Packs.DataPacks.StatusPack;
			}

			if(statusPack != null)
			{
				StringBuilder str = new StringBuilder();
				// The format is day.month.year, a dash, then 24-hour time. AppendLine puts a
				// newline after both lines, including the last.
				str.AppendLine(statusPack.DateTime.ToString("dd.MM.yyyy - HH:mm:ss"));
				str.AppendLine(statusPack.StatusName);
				return str.ToString();
			}

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
