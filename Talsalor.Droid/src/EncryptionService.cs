/*
 * Converts strings to Base64 ciphertext and back with a Rijndael cipher whose key and IV both come
 * from one fixed password and salt through Rfc2898DeriveBytes. Encrypt and Decrypt each build a
 * fresh algorithm with GetAlgorithm, so every call derives the same key and IV, and both push
 * their bytes through InMemoryCrypt. Null or empty input returns an empty string.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Talsalor.Services;
using System.IO;

namespace Talsalor.Droid
{
	/// <summary>
	/// Encrypts and decrypts values
	/// </summary>
	public class EncryptionService : IEncryptionService
	{
		// One-time password salt
		static readonly byte[] salt = Encoding.ASCII.GetBytes("YOUR_ENCRYPTION_SALT");

		// Don't change this when updating app!!
		static readonly string encryptionPassword = "YOUR_ENCRYPTION_PASSWORD";

		public string Encrypt(string value)
		{
			var algorithm = GetAlgorithm();

			// Return empty string if value is empty
			if (String.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			var valueToEncrypt = Encoding.UTF8.GetBytes(value);

			byte[] result;
			using (var transform = algorithm.CreateEncryptor(algorithm.Key, algorithm.IV))
			{
				result = InMemoryCrypt(valueToEncrypt, transform);
			}

			return Convert.ToBase64String(result);
		}

		public string Decrypt(string value)
		{
			var algorithm = GetAlgorithm();

			// Return empty string if value is empty
			if (String.IsNullOrEmpty(value))
				return string.Empty;

			var valueToDecrypt = Convert.FromBase64String(value);

			byte[] decrypted;
			using (var transform = algorithm.CreateDecryptor(algorithm.Key, algorithm.IV))
			{
				decrypted = InMemoryCrypt(valueToDecrypt, transform);
			}

			return Encoding.UTF8.GetString(decrypted);
		}

		static byte[] InMemoryCrypt(byte[] data, ICryptoTransform transform)
		{
			var memory = new MemoryStream();
			using (Stream stream = new CryptoStream(memory, transform, CryptoStreamMode.Write))
			{
				stream.Write(data, 0, data.Length);
			}
			// ToArray is read only after the CryptoStream is disposed, because disposing writes
			// the final padded block into memory.
			return memory.ToArray();
		}

		static RijndaelManaged GetAlgorithm()
		{
			// Get key
			var keyDerivation = new Rfc2898DeriveBytes(encryptionPassword, salt);

			var algorithm = new RijndaelManaged();
			// With the RijndaelManaged defaults of a 256-bit key and 128-bit block, this gives 32
			// key bytes and 16 IV bytes.
			var numBytes = algorithm.KeySize / 8;
			var blockBytes = algorithm.BlockSize / 8;
			algorithm.Key = keyDerivation.GetBytes(numBytes);
			// The IV is the next bytes of the same derivation stream after the key, so swapping
			// these two calls would change both values and break decryption of stored data.
			algorithm.IV = keyDerivation.GetBytes(blockBytes);

			return algorithm;
		}
	}
}
