/*
 * Encrypts and decrypts byte arrays with the framework's DES provider, which defaults to CBC mode
 * with PKCS7 padding. The fixed key and IV are held as ASCII strings. WebService encrypts
 * compressed payloads before Base64 encoding them, and decrypts them after Base64 decoding.
 */
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Rennomex
{
	public class Encription
	{
		public Encription()
		{
		}

		/// <summary>
		/// DES needs an 8-byte key and an 8-byte IV. Each string must encode to exactly 8 ASCII
		/// bytes, or CreateEncryptor and CreateDecryptor throw.
		/// </summary>
		private static string secretkey = "KEY_HERE";
		private static string initvector = "IV__HERE";


		public static byte[] Encript(byte[] data)
		{
			DES des = new DESCryptoServiceProvider();

			MemoryStream ms = new MemoryStream();
			byte[] bsecretKey = Encoding.ASCII.GetBytes(secretkey);
			byte[] binitVector = Encoding.ASCII.GetBytes(initvector);
			CryptoStream encStream = new CryptoStream(ms, des.CreateEncryptor(bsecretKey,binitVector),CryptoStreamMode.Write);

			encStream.Write(data,0,data.Length);
			// Closing the CryptoStream writes the last padded block into ms. Reading ms before the
			// close would miss that block.
			encStream.Close();
			return ms.ToArray();
		}


		public static byte[] Decrypt(byte[] encripted_data)
		{
			DES des = new DESCryptoServiceProvider();
			MemoryStream ms = new MemoryStream();
			byte[] bsecretKey = Encoding.ASCII.GetBytes(secretkey);
			byte[] binitVector = Encoding.ASCII.GetBytes(initvector);
			CryptoStream decStream = new CryptoStream(ms,des.CreateDecryptor(bsecretKey, binitVector),CryptoStreamMode.Write);

			decStream.Write(encripted_data,0,encripted_data.Length);
			// When the key or the input doesn't match, the padding check fails and the error
			// surfaces here as an exception.
			decStream.Close();
			return ms.ToArray();
		}
	}
}
