/*
 * Turns a string into BZip2-compressed UTF-8 bytes and back. The web service code compresses a
 * payload before encrypting it, and uncompresses it after decrypting.
 */
using System;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

namespace Rennomex
{
	public class Compression
	{
		public Compression()
		{
		}


		public static byte[] CompressString(string sdata)
		{
			MemoryStream ms = new MemoryStream();
			BZip2OutputStream bzOut = new BZip2OutputStream(ms);
			byte[] data = Encoding.UTF8.GetBytes(sdata);
			bzOut.Write(data,0,data.Length);
			// Closing bzOut flushes the final BZip2 block into ms. ToArray still works on a closed
			// MemoryStream, so the bytes are read last.
			bzOut.Close();
			ms.Close();
			return ms.ToArray();
		}


		public static string UnCompressString(byte[] data)
		{
			MemoryStream ms = new MemoryStream(data);
			BZip2InputStream zIn = new BZip2InputStream(ms);

			MemoryStream outMs = new MemoryStream();
			zIn.CopyTo(outMs);
			byte[] buffer = outMs.ToArray();

			zIn.Close();
			ms.Close();

			// Trailing NUL characters are stripped from the decoded text.
			return Encoding.UTF8.GetString(buffer).TrimEnd('\0');
		}
	}
}
