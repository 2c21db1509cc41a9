/*
 * Applies a composite format string to a bound value using the binding's culture; formatting back
 * is not supported.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Plugins;

namespace Talsalor.Converters
{
    public class StringFormatConverter : IMvxValueConverter
    {
        public string Format { get; set; }

        public StringFormatConverter ()
        {
            // With this empty default, Convert returns an empty string whatever the value.
            Format = "";
        }

        public StringFormatConverter(string format)
        {
            Format = format;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value fills placeholder {0}, so a Format of "Total: {0}" with value 3 gives
            // "Total: 3".
            return string.Format(culture, Format, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
