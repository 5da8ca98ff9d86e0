using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the save line with AES under a fixed key and IV, as Base64 so it fits in PlayerPrefs.
/// </summary>
public class RijndaelHelper
{
	public static RijndaelHelper Instance = new RijndaelHelper();

	private readonly byte[] key = Encoding.UTF8.GetBytes("k7Qm2Zp9Xw4Rt1Vb8Nc3Ld6Hs0Jf5Gy!");
	private readonly byte[] iv = Encoding.UTF8.GetBytes("Te4Ua9Wo2Ki7Py1E");

	public string Encrypt(string plainText)
	{
		using (Aes aes = Aes.Create())
		using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
		{
			byte[] bytes = Encoding.UTF8.GetBytes(plainText);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
		}
	}

	/// <summary>
	/// Returns "" for anything that is not a text this class encrypted.
	/// </summary>
	public string Decrypt(string cipherText)
	{
		try
		{
			using (Aes aes = Aes.Create())
			using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
			{
				byte[] bytes = Convert.FromBase64String(cipherText);
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
			}
		}
		catch (Exception)
		{
			return string.Empty;
		}
	}
}
