/*
 * Implements the RC4 stream cipher: the key shuffles a 256-byte state, then each data byte is
 * XORed with the next keystream byte, so one call both encrypts and decrypts.
 */
namespace System.Security.Cryptography
{
	public static class ARC4
	{
		public static byte[] Transform (byte[] data, byte[] key)
		{
			var s = new byte[256];
			for (var i = 0; i < 256; i++)
			{
				s[i] = (byte)i;
			}

			var j = 0;
			for (var i = 0; i < 256; i++)
			{
				j = (j + s[i] + key[i % key.Length]) & 0xFF;

				var tmp = s[i];
				s[i] = s[j];
				s[j] = tmp;
			}

			var result = new byte[data.Length];
			var x = 0;
			j = 0;
			for (int i = 0, cnt = data.Length; i < cnt; i++)
			{
				x = (i + 1) & 0xFF;

				j = (j + s[x]) & 0xFF;
				var tmp = s[x];
				s[x] = s[j];
				s[j] = tmp;

				result[i] = (byte)(data[i] ^ s[(s[x] + s[j]) & 0xFF]);
			}

			return result;
		}
	}
}
