/*
 * Provides small string helpers and an AES round trip: EncryptText turns UTF-8 text into
 * ciphertext bytes and DecryptText turns those bytes back into text. Both build the same key and
 * IV through GetKey and GetIv. Those take a fixed-length prefix of the ASCII form of a type's GUID
 * string, so bytes decrypt only with the same derivation. Failures are logged through Logger;
 * decryption then throws, while encryption returns null.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Exceptions;
using Mitator.OutlookClient.Common.Localization;

namespace Mitator.OutlookClient.Common.Extensions
{
	public static class StringExtensions
	{
		public static string DecryptText(this Byte[] data)
		{
			string token = null;
			if (data == null || data.Length == 0) //invalid data specified
				return token;
			try
			{
				using (var memoryStream = new MemoryStream(data))
				{
					var cryptoProvider = new AesCryptoServiceProvider();
					var iv             = GetIv(cryptoProvider.BlockSize / 8); //128 bit
					// The key length reuses the 16-byte block size, so the cipher runs as AES-128.
					var key            = GetKey(cryptoProvider.BlockSize / 8);
					using (var aesDecryptor = cryptoProvider.CreateDecryptor(key, iv))
					{
						using (var cryptoStream = new CryptoStream(memoryStream, aesDecryptor, CryptoStreamMode.Read))
						{
							// The buffer is as long as the ciphertext, which padding makes at
							// least as long as the plaintext; unused bytes stay zero and are
							// trimmed below. For example, 5 ASCII characters encrypt to 16 bytes,
							// decrypt into 5 bytes plus 11 zeros, and come back as 5 characters.
							var outputData = new byte[data.Length];
							cryptoStream.Read(outputData, 0, outputData.Length);
							token = Encoding.UTF8.GetString(outputData).Trim('\0');
						}
					}
				}
			}
			catch (Exception ex)
			{
				var message = string.Format(Resources.GetString("Error_DecryptText"), ex.Message);
				Logger.Write(LogLevel.Error, message);
				// After the localized message is logged, the thrown exception carries the caught
				// exception's message and that exception's inner exception.
				throw new DecryptTextException(ex.Message, ex.InnerException);
			}
			return token;
		}

		public static byte[] EncryptText(this string text)
		{
			// On failure data stays null, so callers get null there but an empty array for null or
			// empty input.
			byte[] data = null;
			if (string.IsNullOrEmpty(text)) //invalid text specified
				return new byte[0];
			try
			{
				using (var memoryStream = new MemoryStream())
				{
					var cryptoProvider = new AesCryptoServiceProvider();
					var iv             = GetIv(cryptoProvider.BlockSize / 8); //128 bit
					var key            = GetKey(cryptoProvider.BlockSize / 8);
					using (var aesEncryptor = cryptoProvider.CreateEncryptor(key, iv))
					{
						using (var cryptoStream = new CryptoStream(memoryStream, aesEncryptor, CryptoStreamMode.Write))
						{
							var inputData = Encoding.UTF8.GetBytes(text);
							cryptoStream.Write(inputData, 0, inputData.Length);
							// Writes the padded last block; without it the output would lack its
							// final block.
							cryptoStream.FlushFinalBlock();
						}
					}
					data = memoryStream.ToArray();
				}
			}
			catch (Exception ex)
			{
				var message = string.Format(Resources.GetString("Error_EncryptText"), ex.Message);
				Logger.Write(LogLevel.Error, message);
			}
			return data;
		}

		public static string GetCharArrayAsString(this char[] chars)
		{
			if (chars == null || !chars.Any())
				return null;
			var builder = new StringBuilder();
			foreach (var character in chars)
			{
				builder.Append(character);
			}
			return builder.ToString();
		}

		public static string GetInvalidPrintableCharacters(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;
			// Keeps only characters that are not control characters, so "a\tb\n" becomes "ab".
			return new string(text.Where(b => !char.IsControl(b)).ToArray());
		}

		private static byte[] GetKey(int keyLengthInbytes)
		{
			return GetBytes(Encoding.ASCII.GetBytes(typeof(string).GUID.ToString(Resources.GuidFormat)), keyLengthInbytes);
		}

		private static byte[] GetIv(int keyLengthInbytes)
		{
			return GetBytes(Encoding.ASCII.GetBytes(typeof(int).GUID.ToString(Resources.GuidFormat)), keyLengthInbytes);
		}

		/// <summary>
		/// Returns the first keyLengthInbytes bytes of data, or an empty array when data is null,
		/// empty or shorter than that length.
		/// </summary>
		private static byte[] GetBytes(byte[] data, int keyLengthInbytes)
		{
			if (data == null || data.Length == 0 || data.Length < keyLengthInbytes)
				return new byte[0]; //invalid data specified
			var output = new byte[keyLengthInbytes];
			for (var i = 0; i < output.Length; i++)
			{
				output[i] = data[i];
			}
			return output;
		}
	}
}
