/*
 * Contract for holding a secret key together with its key identifier, both settable.
 */
namespace Talsalor
{
    public interface IKey
    {
        string SecretKey { get; set;  }

        string SecretKeyID { get; set; }
    }
}
