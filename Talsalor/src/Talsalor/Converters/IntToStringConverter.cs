using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace Talsalor.Converters
{
    /// <summary>
    /// Two-way between a nullable int and entry text; empty or non-numeric text gives null.
    /// </summary>
    public class IntToStringConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int result;
            return int.TryParse(value as string, NumberStyles.Integer, culture, out result) ? (int?)result : null;
        }
    }
}
