using System;
using System.Security.Cryptography;

namespace PM.Utils
{
	/// <summary>
	/// Signature checks for what the plugin manager's servers send.
	/// </summary>
	public class PMSecurityUtils
	{
		/// <summary>
		/// True when signature is data's RSA (PKCS#1 v1.5) SHA-256 signature under key, a base64
		/// X.509 public key; a key that does not parse verifies nothing.
		/// </summary>
		public static bool VerifyRSADataWithSHA256(byte[] data, byte[] signature, string key)
		{
			try
			{
				using (var rsa = RSA.Create())
				{
					rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(key), out _);
					return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				}
			}
			catch (FormatException)
			{
				return false;
			}
			catch (CryptographicException)
			{
				return false;
			}
		}
	}
}
