/*
 * Converts text to Base64 AES ciphertext and back; PlayerPrefsManager uses it to store values as
 * encrypted strings. Both methods build the same Rijndael setup: 256-bit key, 128-bit block, CBC
 * and PKCS7, with the same key and IV. Text encrypted by one method can therefore be read back by
 * the other, and changing only one setup makes stored data unreadable.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class AES256Cipher : MonoSingleton<AES256Cipher>
{
	static string XMLSecurityKey = "PLACEHOLDER_AES256_KEY_32_BYTES_";
	
	public AES256Cipher()
	{
	}

	public string AES_encrypt(String Input)
	{
		var aes = new RijndaelManaged {KeySize = 256, BlockSize = 128};
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		
		// The key is the UTF-8 bytes of the string, so their count must be 16, 24 or 32; only 32
		// bytes gives the 256 bits set above.
		aes.Key = Encoding.UTF8.GetBytes(XMLSecurityKey);
		aes.IV = new byte[16];
		
		var encrypt = aes.CreateEncryptor(aes.Key, aes.IV);
		byte[] xBuff = null;
		using (var ms = new MemoryStream())
		{
			using (var cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Write))
			{
				byte[] xXml = Encoding.UTF8.GetBytes(Input);
				cs.Write(xXml, 0, xXml.Length);
			}
			
			xBuff = ms.ToArray();
		}

		return Convert.ToBase64String(xBuff);
	}
	
	public string AES_decrypt(String Input)
	{
		var aes = new RijndaelManaged {KeySize = 256, BlockSize = 128};
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		
		aes.Key = Encoding.UTF8.GetBytes(XMLSecurityKey);
		aes.IV = new byte[16];
		
		var decrypt = aes.CreateDecryptor();
		byte[] xBuff = null;
		using (var ms = new MemoryStream())
		{
			using (var cs = new CryptoStream(ms, decrypt, CryptoStreamMode.Write))
			{
				byte[] xPlain = Convert.FromBase64String(Input);
				cs.Write(xPlain, 0, xPlain.Length);
			}

			xBuff = ms.ToArray();
		}

		return Encoding.UTF8.GetString(xBuff);
	}
}
