/*
 * Reads PDF syntax from a seekable stream one object at a time and writes it back. ParseNextObject
 * tries each type's IsNextObject probe in a fixed order. A probe peeks at the next bytes and
 * rewinds, and the GetObjectFromStream of the first match consumes the object. Objects write
 * themselves with Save, and stream contents can be encrypted or decrypted in place. Saving a
 * cross-reference table takes offsets from IndirectObjectLibrary and records its own start in the
 * static XRefObject.LastWriteOffset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CalvaFen
{
	internal abstract class PDFObject : IEquatable<PDFObject>
	{
		/// <summary>
		/// Returns the next recognized object, or null at end of stream or when a probe or parser
		/// throws; on a throw the position stays where it failed. A reference like 1 0 R and a
		/// header like 1 0 obj begin with a number, so those probes run before the numeric one.
		/// </summary>
		public static PDFObject ParseNextObject(Stream stream)
		{
			try
			{
				do
				{
					if (DictionaryObject.IsNextObject(stream))
					{
						return DictionaryObject.GetObjectFromStream(stream);
					}
					if (CommentObject.IsNextObject(stream))
					{
						return CommentObject.GetObjectFromStream(stream);
					}
					if (NameObject.IsNextObject(stream))
					{
						return NameObject.GetObjectFromStream(stream);
					}
					if (ArrayObject.IsNextObject(stream))
					{
						return ArrayObject.GetObjectFromStream(stream);
					}
					if (BooleanObject.IsNextObject(stream))
					{
						return BooleanObject.GetObjectFromStream(stream);
					}
					if (HexadecimalStringObject.IsNextObject(stream))
					{
						return HexadecimalStringObject.GetObjectFromStream(stream);
					}
					if (LiteralStringObject.IsNextObject(stream))
					{
						return LiteralStringObject.GetObjectFromStream(stream);
					}
					if (StreamObject.IsNextObject(stream))
					{
						return StreamObject.GetObjectFromStream(stream);
					}
					if (XRefStartObject.IsNextObject(stream))
					{
						return XRefStartObject.GetObjectFromStream(stream);
					}
					if (IndirectReference.IsNextObject(stream))
					{
						return IndirectReference.GetObjectFromStream(stream);
					}
					if (XRefObject.IsNextObject(stream))
					{
						return XRefObject.GetObjectFromStream(stream);
					}
					if (IndirectObject.IsNextObject(stream))
					{
						return IndirectObject.GetObjectFromStream(stream, true);
					}
					if (NumericObject.IsNextObject(stream))
					{
						return NumericObject.GetObjectFromStream(stream);
					}
					if (NullObject.IsNextObject(stream))
					{
						return NullObject.GetObjectFromStream(stream);
					}

					// Nothing matched, so one byte is dropped and the probes run again; the body
					// runs once even at end of stream.
					stream.ReadByte();
				}
				while (stream.Position < stream.Length);
			}
			catch { }
			return null;
		}

		public PDFObject[] Children { get; set; }

		/// <summary>
		/// Any two objects compare unequal here, even an object with itself; NameObject adds a
		/// typed overload rather than overriding this.
		/// </summary>
		public virtual bool Equals (PDFObject other)
		{
			return false;
		}

		public abstract void Decrypt (byte[] key);

		public abstract void Encrypt (byte[] key);

		public abstract void Save (Stream stream);
	}

	internal class StreamObject : PDFObject
	{
		public byte[] Data { get; set; }

		#region Static members

		public static bool IsNextObject(Stream stream)
		{
			byte[] bytes = new byte[6];
			int read;

			try
			{
				read = stream.Read(bytes, 0, 6);
			}
			catch 
			{
				return false;
			}
			stream.Seek(-read, SeekOrigin.Current);

			return Encoding.ASCII.GetString(bytes) == "stream";
		}

		/// <summary>
		/// Skips the rest of the stream keyword's line and its CR, LF or CR LF, then reads
		/// 1024-byte chunks until one holds endstream, and ends Data before the end of line that
		/// precedes it. With endstream at index 500 of the first chunk and CR LF at 498 and 499, i
		/// drops to 498. The position moves back 1024 - 498 = 526 bytes to the CR, and Data keeps
		/// 498 bytes.
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			List<byte> contentBuffer;
			int i = 0;
			int readLength;
			StreamObject result;

			byte[] bytesBuffer;

			
			byte currentByte;

			do
			{
				currentByte = (byte)stream.ReadByte();
			}
			while (currentByte != 0x0D && currentByte != 0x0A);

			if (currentByte == 0x0D && stream.ReadByte() != 0x0A)
			{
				stream.Seek(-1, SeekOrigin.Current);
			}
			contentBuffer = new List<byte>();
			bytesBuffer = new byte[1024];
			do
			{
				// Each read after the first starts again at the last ten bytes of the one before,
				// so an "endstream" that straddles two reads is found whole, with its end of line.
				if (contentBuffer.Count > 0)
				{
					stream.Seek(-10, SeekOrigin.Current);
					contentBuffer.RemoveRange(contentBuffer.Count - 10, 10);
				}
				readLength = stream.Read(bytesBuffer, 0, 1024);
				// The full buffer is appended even after a short read; the Take below trims
				// relative to a full last chunk and relies on this.
				contentBuffer.AddRange(bytesBuffer);
			}
			while ((i = bytesBuffer.IndexOfString("endstream")) < 1 && readLength == 1024);
			// A short read with no match ends here, and ParseNextObject turns the exception into
			// null.
			if (i < 1)
			{
				throw new EndOfStreamException();
			}

			if (bytesBuffer[i - 1] == 0x0A)
			{
				i--;
				if (i > 0 && bytesBuffer[i - 1] == 0x0D)
				{
					i--;
				}
			}
			else if (bytesBuffer[i - 1] == 0x0D)
			{
				i--;
			}
			stream.Seek(i - readLength, SeekOrigin.Current);

			contentBuffer = new List<byte>(contentBuffer.Take(contentBuffer.Count - 1024 + i));
			result = new StreamObject()
			{
				Data = contentBuffer.ToArray()
			};

			// Reads ten bytes from the end of Data, then skips CR and LF bytes and steps back one,
			// leaving the first other byte for the next parse.
			stream.Read(bytesBuffer, 0, "endstream".Length + 1);
			do
			{
				currentByte = (byte)stream.ReadByte();
			}
			while (currentByte == 0x0A || currentByte == 0x0D);
			stream.Seek(-1, SeekOrigin.Current);
			
			return result;
		}

		#endregion

		/// <summary>
		/// Expects Data to be a 16-byte IV followed by AES-128 CBC ciphertext with PKCS7 padding,
		/// the layout Encrypt produces. The cipher key is the MD5 hash of the given key followed by
		/// the bytes of sAlT, giving the 16 bytes AES-128 needs.
		/// </summary>
		public override void Decrypt(byte[] key)
		{
			var md5 = System.Security.Cryptography.MD5CryptoServiceProvider.Create();
			var finalKey = md5.ComputeHash(
					key.Concat(Encoding.GetEncoding(1252).GetBytes("sAlT")).ToArray());
			if (Data.Length % 16 != 0)
			{
				// Should throw an exception but we'll just discard it instead :(
				return;
			}
			var iv = Data.Take(16).ToArray();
			var rijndael = System.Security.Cryptography.Rijndael.Create();
			rijndael.Mode = System.Security.Cryptography.CipherMode.CBC; //set the mode
			rijndael.Padding = System.Security.Cryptography.PaddingMode.PKCS7; //set the padding mode
			rijndael.KeySize = 128;
			rijndael.BlockSize = 128;
			rijndael.IV = iv;
			rijndael.Key = finalKey;

			var pdfStream = new System.IO.MemoryStream(Data.Skip(16).ToArray());
			var cryptoStream = new System.Security.Cryptography.CryptoStream(
					pdfStream,
					rijndael.CreateDecryptor(finalKey, iv),
					System.Security.Cryptography.CryptoStreamMode.Read);

			var dataBytes = new List<byte>();
			var buffer = new byte[1024];
			int readLength;

			while ((readLength = cryptoStream.Read(buffer, 0, 1024)) > 0)
			{
				dataBytes.AddRange(buffer.Take(readLength));
			}
			this.Data = dataBytes.ToArray();
		}

		#region Instance Functionality

		/// <summary>
		/// GetObjectFromStream strips the CR LF written around Data when reading, so Data
		/// round-trips unchanged.
		/// </summary>
		public override void Save(Stream stream)
		{
			stream.Write(Encoding.ASCII.GetBytes("stream\r\n"), 0, 8);
			stream.Write(Data, 0, Data.Length);
			stream.Write(Encoding.ASCII.GetBytes("\r\nendstream"), 0, 11);
		}

		/// <summary>
		/// Uses the same MD5-derived key as Decrypt with a fresh random IV, and puts the IV in
		/// front of the ciphertext. PKCS7 always pads, so the result is a multiple of 16 and at
		/// least 32 bytes, even for empty Data. The transform gets finalKey and iv as arguments,
		/// not from the properties set below.
		/// </summary>
		public override void Encrypt(byte[] key)
		{
			var md5 = System.Security.Cryptography.MD5CryptoServiceProvider.Create();
			var finalKey = md5.ComputeHash(
					key.Concat(Encoding.GetEncoding(1252).GetBytes("sAlT")).ToArray());
			var iv = new byte[16];
			var rand = new System.Security.Cryptography.RNGCryptoServiceProvider();
			rand.GetBytes(iv);

			var rijndael = System.Security.Cryptography.Rijndael.Create();
			rijndael.Mode = System.Security.Cryptography.CipherMode.CBC; //set the mode
			rijndael.Padding = System.Security.Cryptography.PaddingMode.PKCS7; //set the padding mode
			rijndael.IV = iv;
			rijndael.Key = finalKey;
			rijndael.KeySize = 128;
			rijndael.BlockSize = 128;
			var encData = new MemoryStream(Data.ToArray());
			var cryptoStream = new System.Security.Cryptography.CryptoStream(
					encData,
					rijndael.CreateEncryptor(finalKey, iv),
					System.Security.Cryptography.CryptoStreamMode.Read);

			var dataBytes = new List<byte>();
			var buffer = new byte[1024];
			int readLength;

			while ((readLength = cryptoStream.Read(buffer, 0, 1024)) > 0)
			{
				dataBytes.AddRange(buffer.Take(readLength));
			}
			this.Data = iv.Concat(dataBytes).ToArray();
		}

		#endregion
	}

	internal class NumericObject : PDFObject
	{
		#region Static members

		/// <summary>
		/// Unanchored: an optional sign, then digits with a fraction or digits with an optional
		/// trailing dot, such as -.5, 12 or 3. Callers compare the match length with the text
		/// length to require a whole match.
		/// </summary>
		private static Regex mIsNumberCharRegex;

		static NumericObject()
		{
			mIsNumberCharRegex = new Regex("[\\-\\+]?([0-9]*\\.[0-9]+|[0-9]+\\.?)");
		}

		/// <summary>
		/// Grows the text while all of it matches, drops the byte that broke the match, tests the
		/// rest, and restores the position. For 12 0 R it stops at 12 and a space, keeps 12 and
		/// accepts; for /A it keeps / and rejects.
		/// </summary>
		public static bool IsNextObject(Stream stream)
		{
			var strBuilder = new StringBuilder();
			long start = stream.Position;

			try
			{
				strBuilder.Append((char)stream.ReadByte());
				strBuilder.Append((char)stream.ReadByte());

				while (
						mIsNumberCharRegex.IsMatch(strBuilder.ToString()) &&
						mIsNumberCharRegex.Match(strBuilder.ToString()).Length == strBuilder.Length)
				{
					strBuilder.Append((char)stream.ReadByte());
				}
			}
			catch
			{
				return false;
			}
			stream.Position = start;
			strBuilder.Remove(strBuilder.Length - 1, 1);

			return mIsNumberCharRegex.IsMatch(strBuilder.ToString());
		}

		/// <summary>
		/// Reads at least two bytes, appending while the match covers all the text, then puts the
		/// breaking byte back. For 3.5] the text grows 3., 3.5, 3.5]; the last fails, so the
		/// position returns to ] and Value is 3.5.
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			var strBuilder = new StringBuilder();
			strBuilder.Append((char)stream.ReadByte());
			Match match;
			do
			{
				strBuilder.Append((char)stream.ReadByte());
				match = mIsNumberCharRegex.Match(strBuilder.ToString());
			}
			while (match.Length == strBuilder.Length);

			stream.Seek(-1, SeekOrigin.Current);

			return new NumericObject() { Value= double.Parse(match.Value, CultureInfo.InvariantCulture.NumberFormat) };
		}

		#endregion

		#region Instance Members

		public double Value { get; set; }

		#endregion

		public override void Decrypt(byte[] key) { }

		public override void Save(Stream stream)
		{
			// Invariant culture keeps '.' as the separator; 4.0 is written as 4.
			string valueString = Value.ToString(CultureInfo.InvariantCulture.NumberFormat);
			stream.Write(Encoding.ASCII.GetBytes(valueString), 0, valueString.Length);
		}

        public override void Encrypt(byte[] key) { }
    }

	internal class XRefObject : PDFObject
	{
		#region Static members

		/// <summary>
		/// Static, so it holds the start of the most recently saved table, whichever instance wrote
		/// it.
		/// </summary>
		public static long LastWriteOffset { get; private set; }

		public static bool IsNextObject(Stream stream)
		{
			int readSize;
			byte[] bytes = new byte[4];
			readSize = stream.Read(bytes, 0, 4);
			stream.Seek(-readSize, SeekOrigin.Current);
			return Encoding.GetEncoding(1252).GetString(bytes) == "xref";
		}

		/// <summary>
		/// Skips the xref line, reads a header of first object number and count, then reads that
		/// many 20-byte entries; only this one subsection is read. A header without exactly two
		/// single-space-separated fields, or a count that is negative or above the remaining bytes
		/// divided by 20, yields null; 500 bytes left allow at most 25 entries.
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			StringBuilder strBuilder;
			byte currentByte;

			do
			{
				currentByte = (byte)stream.ReadByte();
			}
			while (currentByte != 0x0D && currentByte != 0x0A);
			if (currentByte == 0x0D && stream.ReadByte() != 0x0A)
			{
				stream.Seek(-1, SeekOrigin.Current);
			}

			strBuilder = new StringBuilder();
			while ((currentByte = (byte)stream.ReadByte()) != 0x0D && currentByte != 0x0A)
			{
				strBuilder.Append((char)currentByte);
			}
			if (currentByte == 0x0D && stream.ReadByte() != 0x0A)
			{
				stream.Seek(-1, SeekOrigin.Current);
			}
			
			var objectIDAndSize = strBuilder.ToString().Trim().Split(' ');
			if (objectIDAndSize.Length != 2)
			{
				return null;
			}
			var result = new XRefObject() { mFirstObjectId = int.Parse(objectIDAndSize[0]) };
			var size = int.Parse(objectIDAndSize[1]);
			if (size < 0 || size > (stream.Length - stream.Position) / 20)
			{
				return null;
			}

			var bytes = new byte[20];
			result.Items = new XRefItem[size];
			for (var i = 0; i < size; i++)
			{
				stream.Read(bytes, 0, 20);

				objectIDAndSize = Encoding.GetEncoding(1252).GetString(bytes).Split(' ');
				result.Items[i] = new XRefItem()
				{
					OffsetOrObjectID = long.Parse(objectIDAndSize[0]),
					GenerationID = int.Parse(objectIDAndSize[1]),
					IsFree = objectIDAndSize[2][0] == 'f'
				};
				result.Items[i].ResolveReference(stream);
			}
			return result;
		}

		#endregion

		public XRefItem[] Items { get; private set; }

		public override void Decrypt(byte[] key)
		{
		}

		private int mFirstObjectId;

		/// <summary>
		/// In-use entries first take the current FileOffset of the library object whose ObjectID
		/// equals RefObjectId. If none does, First throws, the catch keeps the stored offset, and
		/// the line is still written. The table is only as current as those FileOffset values at
		/// the time of this call.
		/// </summary>
		public override void Save(Stream stream)
		{
			LastWriteOffset = stream.Position;
			stream.Write(Encoding.GetEncoding(1252).GetBytes("xref\n"), 0, 5);

			var str = mFirstObjectId.ToString() + " " + Items.Length.ToString() + "\n";
			stream.Write(Encoding.GetEncoding(1252).GetBytes(str), 0, str.Length);
				
			for (int i = 0, cnt = Items.Length; i < cnt; i++)
			{
				if (!Items[i].IsFree)
				{
					try
					{
						Items[i].OffsetOrObjectID = IndirectObjectLibrary.ObjectList
							.Where(o => o.ObjectID == Items[i].RefObjectId)
							.Select(o => o.FileOffset)
							.First();
					}
					catch { }
				}
				// Ten digits, space, five digits, space, flag, space and LF make 20 bytes, the
				// width the parser reads. Free entries keep their stored value, which in PDF is
				// the next free object number.
				str = Items[i].OffsetOrObjectID.ToString("0000000000") + " "
					+ Items[i].GenerationID.ToString("00000") + " "
					+ (Items[i].IsFree ? "f" : "n") + " \n";

				stream.Write(Encoding.GetEncoding(1252).GetBytes(str), 0, str.Length);
			}

		}

		public override void Encrypt(byte[] key) { }

		public class XRefItem
		{
			public long OffsetOrObjectID { get; set; }

			public int GenerationID { get; set; }

			public bool IsFree { get; set; }

			public int RefObjectId { get; set; }

			/// <summary>
			/// For an in-use entry, jumps to its offset and, if an indirect object starts there,
			/// reads its leading number as RefObjectId; otherwise RefObjectId is left as it was.
			/// The finally block restores the position so the table loop continues in place, though
			/// an exception still propagates.
			/// </summary>
			public void ResolveReference(Stream stream)
			{
				if (IsFree)
				{
					return;
				}
				var currentPos = stream.Position;
				try
				{
					stream.Position = OffsetOrObjectID;
					if (!IndirectObject.IsNextObject(stream))
					{
						return;
					}
					RefObjectId = (int)(NumericObject.GetObjectFromStream(stream) as NumericObject).Value;
				
				}
				finally
				{
					stream.Position = currentPos;
				}
				
			}
		}
	}

	internal class NullObject : PDFObject
	{
		#region Static members

		public static bool IsNextObject(Stream stream)
		{
			var buffer4 = new byte[4];
			int read;

			try
			{
				read = stream.Read(buffer4, 0, 4);
			}
			catch 
			{
				return false;
			}

			stream.Seek(-read, SeekOrigin.Current);

			return Encoding.ASCII.GetString(buffer4).Equals("null");
		}

		/// <summary>
		/// After a true IsNextObject the four bytes always spell null; otherwise a null reference
		/// comes back.
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			var buffer4 = new byte[4];
			stream.Read(buffer4, 0, 4);

			return Encoding.ASCII.GetString(buffer4).Equals("null") ? new NullObject() : null;
		}

		#endregion

		public override void Decrypt(byte[] key) { }

		public override void Save(Stream stream)
		{
			stream.Write(Encoding.ASCII.GetBytes("null"), 0, 4);
		}

		public override void Encrypt(byte[] key) { }
	}

	internal class NameObject : PDFObject, IEquatable<NameObject>
	{
		#region Static members

		public static bool IsNextObject(Stream stream)
		{
			var slashBytes = new byte[1];

			try
			{
				stream.Read(slashBytes, 0, 1);
			}
			catch
			{
				return false;
			}
			
			stream.Seek(-1, SeekOrigin.Current);

			return Encoding.ASCII.GetString(slashBytes) == "/";
		}

		/// <summary>
		/// Reads past the slash until one of the listed delimiters, a space, CR or LF, then puts
		/// that byte back and trims it from the name: /Type /Page gives Type, with the stream left
		/// at the space. A tab does not end a name, and #xx escapes stay as written.
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			// Skip "/" character.
			stream.ReadByte();

			var name = "";
			var result = new NameObject();

			do
			{
				name += (char)stream.ReadByte();
			}
			while (!name.EndsWith("[")
					&& !name.EndsWith("]")
					&& !name.EndsWith("<")
					&& !name.EndsWith(">")
					&& !name.EndsWith(" ")
					&& !name.EndsWith("/")
					&& !name.EndsWith("(")
					&& !name.EndsWith(")")
					&& !name.EndsWith("\r")
					&& !name.EndsWith("\n"));

			stream.Seek(-1, SeekOrigin.Current);

			result.Name = name.Substring(0, name.Length - 1);

			return result;
		}

		#endregion

		#region Instance Members

		public string Name { get; set; }

		#endregion

		public override void Decrypt(byte[] key) { }

		public override void Save(Stream stream)
		{
			stream.Write(Encoding.ASCII.GetBytes("/" + Name), 0, Name.Length + 1);
		}

		public bool Equals(NameObject other)
		{
			return this.Name.Equals(other.Name);
		}

		public override void Encrypt(byte[] key) { }
	}

	internal class HexadecimalStringObject : PDFObject
	{

		public string Value { get; set; }

		/// <summary>
		/// Decodes each digit pair, so 4A6F gives 0x4A and 0x6F; this needs an even-length Value,
		/// which GetObjectFromStream ensures.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				var result = new byte[Value.Length / 2];
				for (var i = 0; i < Value.Length; i += 2)
				{
					result[i / 2] = byte.Parse(Value.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
				}
				return result;
			}
		}

		#region Static members

		/// <summary>
		/// Matches a &lt; that is not followed by another &lt;, since &lt;&lt; opens a dictionary.
		/// </summary>
		public static bool IsNextObject(Stream stream)
		{
			var buffer2 = new byte[2];
			int read;

			try
			{
				read = stream.Read(buffer2, 0, 2);
			}
			catch
			{
				return false;
			}
			
			stream.Seek(-read, SeekOrigin.Current);

			if (buffer2[0] != 0x3C)
			{
				return false;
			}
			
			if (buffer2[1] == 0x3C)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Drops the &lt;, collects non-whitespace up to &gt;, and pads an odd count with 0 as PDF
		/// prescribes: &lt;901FA&gt; becomes 901FA0, which decodes to 0x90 0x1F 0xA0.
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			stream.ReadByte();

			var strBuilder = new StringBuilder();
			char currentChar;
			
			while ((currentChar = (char)stream.ReadByte()) != '>')
			{
				if (!char.IsWhiteSpace(currentChar))
				{
					strBuilder.Append(currentChar);
				}
			}
			
			if (strBuilder.Length % 2 != 0)
			{
				strBuilder.Append('0');
			}

			return new HexadecimalStringObject()
			{
				Value = strBuilder.ToString()
			};
		}

		#endregion

		public override void Decrypt(byte[] key) { }

		/// <summary>
		/// Writes Value as stored, so whitespace removed on reading is not put back.
		/// </summary>
		public override void Save(Stream stream)
		{
			stream.Write(Encoding.ASCII.GetBytes("<" + Value + ">"), 0, Value.Length + 2);
		}

		public override void Encrypt(byte[] key) { }
	}
}
