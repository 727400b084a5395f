using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MaldiveCryptography
{
	/// <summary>
	/// The client's own encryption of the files it keeps (the texture cache): a stream that encrypts
	/// what is written to the file, and one that decrypts what is read back, both built from the key
	/// and IV strings the caller gives. The key bytes are the SHA-256 of the key string cut to the
	/// cipher's key size and the IV bytes the SHA-256 of the IV string cut to its block size, so a file
	/// reads back only with the pair it was written with. Rijndael is AES with a 128-bit block.
	/// </summary>
	public static class MaldiveSymmetricAlgorithm
	{
		public static CryptoStream CreateEncryptStream(KeyPairAlgorithmType type, string key, string iv, Stream output)
		{
			SymmetricAlgorithm algorithm = Create(type, key, iv);
			return new CryptoStream(output, algorithm.CreateEncryptor(), CryptoStreamMode.Write);
		}

		public static CryptoStream CreateDecryptStream(KeyPairAlgorithmType type, string key, string iv, Stream input)
		{
			SymmetricAlgorithm algorithm = Create(type, key, iv);
			return new CryptoStream(input, algorithm.CreateDecryptor(), CryptoStreamMode.Read);
		}

		private static SymmetricAlgorithm Create(KeyPairAlgorithmType type, string key, string iv)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (iv == null)
			{
				throw new ArgumentNullException("iv");
			}

			SymmetricAlgorithm algorithm;
			switch (type)
			{
				case KeyPairAlgorithmType.TripleDES:
					algorithm = TripleDES.Create();
					algorithm.KeySize = 192;
					break;

				default:
					algorithm = Aes.Create();
					algorithm.KeySize = 256;
					break;
			}

			algorithm.Mode = CipherMode.CBC;
			algorithm.Padding = PaddingMode.PKCS7;
			algorithm.Key = Derive(key, algorithm.KeySize / 8);
			algorithm.IV = Derive(iv, algorithm.BlockSize / 8);
			return algorithm;
		}

		private static byte[] Derive(string text, int length)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
			byte[] bytes = new byte[length];
			Array.Copy(hash, bytes, Math.Min(length, hash.Length));
			return bytes;
		}
	}
}
