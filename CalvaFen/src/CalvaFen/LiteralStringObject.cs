/*
 * Parses, stores, writes and encrypts a parenthesised text string. Reading keeps the bytes between
 * the parentheses in their escaped form, so Save can write them back unchanged. Decrypt unescapes,
 * splits off a 16-byte IV and runs AES-CBC with a key derived from the document key. Encrypt
 * reverses that and re-escapes the result, so Bytes is always in the escaped form Save expects.
 * Value is a text view of Bytes, refreshed whenever Bytes is replaced from the bytes constructor,
 * Decrypt or Encrypt.
 */
namespace CalvaFen
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Security;
	using System.Security.Cryptography;

	using System.IO;

	/// <summary>
	/// Literal String - delimited by ()'s
	/// </summary>
	internal class LiteralStringObject : PDFObject
	{
		#region Properties

		#region Value
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public string Value
		{
			get;
			set;
		}
		#endregion

		#region Bytes
		/// <summary>
		/// Gets raw bytes
		/// </summary>
		/// <value>The bytes.</value>
		public byte[] Bytes
		{
			get;
			private set;
		}
		#endregion

		#endregion

		#region Constructors
		public LiteralStringObject() : base()
		{
		}
		public LiteralStringObject(byte[] bytes) : base()
		{
			// Bytes is stored escaped, so Value shows the escape sequences too; for example, the
			// input a(b gives Bytes and Value of a\(b.
			Bytes = EscapeByteString(bytes);
			Value = Encoding.GetEncoding(1252).GetString(Bytes);
		}
		#endregion

		/// <summary>
		/// Determine if next object is a literal string
		/// </summary>
		public static bool IsNextObject(Stream stream)
		{
			// read first character
			byte[] buffer = new byte[1];
			try
			{
				// Peeks one byte, then steps back so the caller's position is unchanged; a read
				// that throws reports false rather than failing.
				stream.Read(buffer, 0, 1);
			}
			catch
			{
				return false;
			}
			stream.Seek(-1, SeekOrigin.Current);
			
			return Encoding.GetEncoding(1252).GetString(buffer) == "(";
		}

		/// <summary>
		/// Retrieve literal string object
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			// read first character
			stream.ReadByte();
            StringBuilder sb = new StringBuilder();
			List<byte> bytes = new List<byte>();

			byte curByte;
			byte prevByte = 0x00;
			int depth = 0;

			// A ')' ends the string unless the byte before it was a backslash or it closes an
			// unescaped '(' inside the string; a stream that ends before the closing ')' throws
			// EndOfStreamException from ReadNextByte.
			while ((curByte = ReadNextByte(stream)) != ')' || prevByte == '\\' || depth-- > 0)
			{
				if (curByte == '(' && prevByte != '\\')
				{
					depth++;
				}
				sb.Append((char)curByte);
				bytes.Add(curByte);

				// keep track of previous character, to check for '\\'. 
				if (prevByte == '\\' && curByte == '\\')
				{
					prevByte = 0x00;
				}
				else
				{
					prevByte = curByte;
				}
			}

			// Bytes keeps the raw escaped bytes and the closing ')' is consumed but not stored.
			// Value maps each byte to the char with the same code.
			return new LiteralStringObject() { Value = sb.ToString(), Bytes = bytes.ToArray() };
		}

		private static byte ReadNextByte(Stream stream)
		{
			int value = stream.ReadByte();

			if (value == -1)
			{
				throw new EndOfStreamException();
			}

			return (byte)value;
		}

		/// <summary>
		/// Save to stream
		/// </summary>
		public override void Save(Stream stream)
		{
			stream.WriteByte((byte)'(');
			// Writes Bytes as stored, with no escaping here; callers rely on Bytes already being
			// escaped.
			stream.Write(Bytes, 0, Bytes.Length);
			stream.WriteByte((byte)')');
		}

		/// <summary>
		/// encode special characters
		/// </summary>
		public static byte[] EscapeByteString(byte[] str)
		{
			List<byte> encodedStr = new List<byte>();

			// Each control char, parenthesis or backslash becomes a backslash plus a letter or the
			// char itself, so the output can be up to twice the input length.
			for (int i = 0; i < str.Length; i++)
			{
				switch ((char)str[i])
				{
					case '\n':
						encodedStr.Add((byte)'\\');
						encodedStr.Add((byte)'n');
						break;
					case '\r':
						encodedStr.Add((byte)'\\');
						encodedStr.Add((byte)'r');
						break;
					case '\t':
						encodedStr.Add((byte)'\\');
						encodedStr.Add((byte)'t');
						break;
					case '\b':
						encodedStr.Add((byte)'\\');
						encodedStr.Add((byte)'b');
						break;
					case '\f':
						encodedStr.Add((byte)'\\');
						encodedStr.Add((byte)'f');
						break;
					case '(':
						encodedStr.Add((byte)'\\');
						encodedStr.Add((byte)'(');
						break;
					case ')':
						encodedStr.Add((byte)'\\');
						encodedStr.Add((byte)')');
						break;
					case '\\':
						encodedStr.Add((byte)'\\');
						encodedStr.Add((byte)'\\');
						break;
					default:
						encodedStr.Add(str[i]);
						break;
				}
			}

			return encodedStr.ToArray();
		}

		/// <summary>
		/// Unescapes a literal string.
		/// </summary>
		public static byte[] UnEscapeByteString(byte[] str)
		{
			// Each recognised pair is replaced by one byte, so the array shrinks and the next pass
			// checks the byte after the replacement. For example, \\n becomes a backslash and n,
			// and the loop stops there, leaving the two bytes as they are.
			for (int i = 0; i < str.Length - 1; i++)
			{
				if (str[i] == '\\')
				{
					byte c = 0;

					switch ((char)str[i + 1])
					{
						case 'b':
							c = (byte)'\b';
							break;
						case 'n':
							c = (byte)'\n';
							break;
						case 'r':
							c = (byte)'\r';
							break;
						case 't':
							c = (byte)'\t';
							break;
						case 'f':
							c = (byte)'\f';
							break;
						case 's':
                            // PDF does not recognize '\s' as an escape.
							break;

						case '(':
							c = (byte)'(';
							break;
						case ')':
							c = (byte)')';
							break;
						case '\\':
							c = (byte)'\\';
							break;
					}

					// One to three octal digits stand for the byte of that value, as in \351 or \0.
					int digits = 0;
					while (c == 0 && digits < 3 && i + 1 + digits < str.Length && str[i + 1 + digits] >= '0' && str[i + 1 + digits] <= '7')
					{
						digits++;
					}

					// A pair left at zero, from \s or any other following byte but an octal digit, keeps
					// both bytes unchanged.
					if (c != 0)
					{
						str = str.Take(i).Concat(new byte[] { c }).Concat(str.Skip(i + 2)).ToArray();
					}
					else if (digits > 0)
					{
						str = str.Take(i).Concat(new byte[] { (byte)Convert.ToInt32(Encoding.ASCII.GetString(str, i + 1, digits), 8) }).Concat(str.Skip(i + 1 + digits)).ToArray();
					}
				}
			}

			return str;
		}
		
		/// <summary>
		/// Decrypt using the AES algorithm
		/// </summary>
		public override void Decrypt(byte[] key)
		{
			MD5 md5 = MD5.Create();

			// generate object specific key
			byte[] objKey = md5.ComputeHash(key.Concat(Encoding.GetEncoding(1252).GetBytes("sAlT")).ToArray());

			Bytes = UnEscapeByteString(Bytes);

			// get iv
			byte[] iv = Bytes.Take(16).ToArray();

			// Only a whole number of 16-byte blocks (the IV plus ciphertext) is decrypted.
			// Otherwise Bytes is escaped again and Value is left as it was.
			if (Bytes.Length % 16 != 0)
			{
				Bytes = EscapeByteString(Bytes);
				return;
			}

			Rijndael aes = Rijndael.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.KeySize = 128;
			aes.BlockSize = 128;
			aes.IV = iv;
			aes.Key = objKey;

			// Decrypts only the bytes after the 16-byte IV, and PKCS7 padding is removed by the
			// decryptor.
			MemoryStream ms = new MemoryStream(Bytes.Skip(16).ToArray());
			CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(objKey, iv), CryptoStreamMode.Read);
			List<byte> decryptedBytes = new List<byte>();

			byte[] buffer = new byte[1024];
			int read;

			while ((read = cs.Read(buffer, 0, 1024)) > 0)
			{                
				decryptedBytes.AddRange(buffer.Take(read));
			}

			Bytes = EscapeByteString(decryptedBytes.ToArray());
			Value = Encoding.GetEncoding(1252).GetString(Bytes);
		}

		/// <summary>
		/// Encrypt using the AES algorithm
		/// </summary>
		public override void Encrypt(byte[] key)
		{
			MD5 md5 = MD5.Create();

			// generate object specific key
			byte[] objKey = md5.ComputeHash(key.Concat(Encoding.GetEncoding(1252).GetBytes("sAlT")).ToArray());

            // A fresh random IV is drawn on each call, so encrypting the same bytes twice gives
            // different output.
            byte[] iv = new byte[16];

            RandomNumberGenerator rand = RandomNumberGenerator.Create();
            rand.GetBytes(iv);

			Rijndael aes = Rijndael.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.IV = iv;
			aes.Key = objKey;
			aes.KeySize = 128;
            aes.BlockSize = 128;

			MemoryStream ms = new MemoryStream(UnEscapeByteString(Bytes));
			CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(objKey, iv), CryptoStreamMode.Read);
			List<byte> encryptedBytes = new List<byte>();

			byte[] buffer = new byte[1024];
			int read;

			while ((read = cs.Read(buffer, 0, 1024)) > 0)
			{
				encryptedBytes.AddRange(buffer.Take(read));
			}

			// The IV is prepended so that Decrypt can read it back from the first 16 bytes, and
			// the whole result is escaped before Save writes it.
			Bytes = EscapeByteString(iv.Concat(encryptedBytes).ToArray());
			Value = Encoding.GetEncoding(1252).GetString(Bytes);
		}
	}
}
