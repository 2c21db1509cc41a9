/*
 * Computes SHA-256 hashes and HMAC-SHA256 tags with BouncyCastle, each returned in a new 32-byte
 * array after one pass over the content.
 */
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace com.talsalor.utils
{
	internal class BouncyCastleHelper
	{
		public static byte[] GetHMAC256Digest(byte[] key, byte[] content)
		{
			HMac mac = new HMac(new Sha256Digest());
			var result = new byte[mac.GetMacSize()];
			// Init must come before BlockUpdate; the key may be any length.
			mac.Init(new KeyParameter(key));
			mac.BlockUpdate(content, 0, content.Length);
			mac.DoFinal(result, 0);

			return result;
		}

		public static byte[] GetSHA256Digest(byte[] content)
		{
			Sha256Digest shaDig = new Sha256Digest();
			var result = new byte[shaDig.GetDigestSize()];
			shaDig.BlockUpdate(content, 0, content.Length);
			shaDig.DoFinal(result, 0);

			return result;
		}
	}
}
