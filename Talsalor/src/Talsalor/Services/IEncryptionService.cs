/*
 * Contract for turning a string into encrypted text and back again.
 */
namespace Talsalor.Services
{
    public interface IEncryptionService
    {
        string Encrypt(string value);

        string Decrypt(string value);
    }
}
