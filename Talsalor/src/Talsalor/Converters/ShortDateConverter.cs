/*
 * Converts between DateTime values and text for bindings, using the Format property when it is set
 * and the culture's short date pattern otherwise.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Plugins;

namespace Talsalor.Converters
{
    public class ShortDateConverter : IMvxValueConverter
    {
        public string Format { get; set; }

        public ShortDateConverter () { }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!String.IsNullOrEmpty (Format)) {
                // The value must be a boxed DateTime; the cast throws for null or any other type.
                return ((DateTime)value).ToString(Format, culture);
            } else {
                return ((DateTime)value).ToString("d", culture);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!String.IsNullOrEmpty (Format)) {
                return DateTime.ParseExact(value.ToString(), Format, culture);
            } else {
                // With no Format, parsing uses the current culture rather than the culture
                // argument.
                return DateTime.Parse (value.ToString());
            }
        }
    }
}
