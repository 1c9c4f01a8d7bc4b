// Stand-in for the game's server: its side of the client's text encryption (TextUtil.EncryptText /
// DecryptText): base64 of (8 hex digits of the body's CRC-32 + "00000000" + body) XORed with the key's bytes.
using System;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	static class Crypt
	{
		public static string EncryptText(string str, string key)
		{
			string crc = Crc32(Encoding.UTF8.GetBytes(str)).ToString("x").PadLeft(8, '0');
			return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(crc + "00000000" + str), key));
		}

		public static string DecryptText(string src, string key)
		{
			byte[] dec = Xor(Convert.FromBase64String(src), key);
			string body = Encoding.UTF8.GetString(dec, 16, dec.Length - 16);
			string crc = Crc32(Encoding.UTF8.GetBytes(body)).ToString("x").PadLeft(8, '0');
			if (Encoding.UTF8.GetString(dec, 0, 8) != crc)
			{
				throw new FormatException("CRC32 check error");
			}
			return body;
		}

		static byte[] Xor(byte[] src, string key)
		{
			byte[] k = Encoding.UTF8.GetBytes(key);
			byte[] result = new byte[src.Length];
			for (int i = 0; i < src.Length; i++)
			{
				result[i] = (byte)(src[i] ^ k[i % k.Length]);
			}
			return result;
		}

		// CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320).
		static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return ~crc;
		}

		public static string Md5(byte[] data)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in MD5.HashData(data))
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
