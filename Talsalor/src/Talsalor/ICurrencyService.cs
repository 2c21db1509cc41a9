/*
 * Contract that exposes a currency code as a read-only string.
 */
namespace Talsalor
{
    public interface ICurrencyService  
    {
        string CurrencyCode { get; }
    }
}
