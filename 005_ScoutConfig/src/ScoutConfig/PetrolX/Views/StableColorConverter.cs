using System;
using System.Windows.Data;
using System.Windows.Media;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    /// Maps a stability flag to a green brush for true and a grey brush for false.
    /// </summary>
    public class StableColorConverter:IValueConverter
    {
        #region Implementation of IValueConverter

        /// <summary>
        /// Конвертирует значение.
        /// </summary>
        /// <returns>
        /// Преобразованное значение.
        /// </returns>
        /// <param name="value">Значение, произведенное исходным источником привязки.</param><param name="targetType">Тип, в который требуется выполнить преобразование.</param><param name="parameter">Используемый параметр преобразователя.</param><param name="culture">Конкретный тип для использования в качестве предназначенного для привязки свойства целого типа связанная привязка.Если параметр является значение NULL, метод использует язык по умолчанию процесса.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a bool; null or another type throws on the cast.
            if ((bool)value)
            {
               return new  BrushConverter().ConvertFromString("#00B300");
            }
            return new BrushConverter().ConvertFromString("#A4A4A4");
        }

        /// <summary>
        /// Преобразует значение.
        /// </summary>
        /// <returns>
        /// Преобразованное значение.
        /// </returns>
        /// <param name="value">Значение, которое привязка строит о цели.</param><param name="targetType">Тип, в который требуется выполнить преобразование.</param><param name="parameter">Используемый параметр преобразователя.</param><param name="culture">Конкретный тип для использования в качестве предназначенного для привязки свойства целого типа связанная привязка.Если параметр является значение NULL, метод использует язык по умолчанию процесса.</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; binding back is not supported.
            throw new NotSupportedException();
        }

        #endregion
    }
}
