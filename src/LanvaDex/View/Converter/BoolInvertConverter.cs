/*
 * A WPF value converter whose two directions run the same inversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LanvaDex.View.Converter
{
    /// <summary>
    /// Turns true into false and back, both ways.
    /// </summary>
    public class BoolInvertConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a non-bool value counts as false, so it becomes true.
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
