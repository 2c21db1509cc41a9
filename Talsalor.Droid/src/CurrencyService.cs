/*
 * Returns the currency code of the device's default locale through Java's Currency class.
 */
using Java.Util;

namespace Talsalor.Droid
{
    public class CurrencyService : ICurrencyService
    {
        public string CurrencyCode
        {
            get { return Currency.GetInstance(Locale.Default).CurrencyCode; }
        }
    }
}
