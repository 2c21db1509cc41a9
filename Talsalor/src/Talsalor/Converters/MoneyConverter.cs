/*
 * Formats a numeric binding value as a currency string for MvvmCross bindings. Each constructor
 * builds the single formatter delegate that Convert calls, and that choice decides whose culture
 * is used: the binding's, a fixed one, or none. Conversion back is not supported.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Plugins;

namespace Talsalor.Converters
{
    public class MoneyConverter : IMvxValueConverter
    {
        private readonly Func<double, CultureInfo, string> formatter;

        public MoneyConverter()
        {
            // Formats with the culture the binding passes to Convert.
            formatter = (value, culture) =>
            {
                return string.Format(culture, "{0:C}", value);
            };
        }

        public MoneyConverter(CultureInfo targetCulture)
        {
            // Ignores the binding's culture and always formats with targetCulture.
            formatter = (value, culture) =>
            {
                return string.Format(targetCulture, "{0:C}", value);
            };
        }

        public MoneyConverter(Func<double, string> currencyFormat)
        {
            // The binding's culture is dropped, so the supplied function alone decides the text.
            formatter = (value, culture) =>
            {
                return currencyFormat(value);
            };
        }

        public MoneyConverter(Func<double, CultureInfo, string> currencyFormat)
        {
            formatter = currencyFormat;
        }


        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            return formatter (System.Convert.ToDouble (value), culture);
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException ();
        }
    }
}
