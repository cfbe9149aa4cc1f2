/*
 * Turns a TextMessagePack into its Message text for WPF bindings. Any other value, including null,
 * becomes null. Converting back throws NotSupportedException, so only one-way bindings can use it.
 */
namespace ScoutConfig.ControlsExtensions.Views.TextMessage
{
  using System;
  using System.Windows.Data;
  using Scout.MT600.Packs.DataPacks;

  [ValueConversion(typeof(TextMessagePack), typeof(string))]
  public class TextMessagePackToString : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is TextMessagePack)
      {
        var tmp = (TextMessagePack)value;
        return tmp.Message;
      }

      return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
