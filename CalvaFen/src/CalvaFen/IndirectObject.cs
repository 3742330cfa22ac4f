/*
 * Reads and writes "n g obj value endobj". Decrypt and Encrypt pass down the per-object key, the
 * document key followed by the object number (3 bytes, low byte first) and the generation (2
 * bytes), and turn hexadecimal strings into literal ones first, since only those are encrypted.
 * Save records the offset it writes at, which XRefObject.Save reads from IndirectObjectLibrary.
 */
namespace CalvaFen
{
	using System;
	using System.Text;
	using System.Linq;

	using System.IO;

	using System.Text.RegularExpressions;

	/// <summary>
	/// Indirect Object - "n g obj" ... "endobj"
	/// </summary>
	internal class IndirectObject : PDFObject
	{
		#region Properties
		/// <summary>
		/// Gets or sets the object id number
		/// </summary>
		public int ObjectID
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the generation id number
		/// </summary>
		public int GenerationID
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the value
		/// </summary>
		public PDFObject Value
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the offset the object was read from or last written at
		/// </summary>
		public long FileOffset
		{
			get;
			private set;
		}
		#endregion

		private static Regex mHeaderRegex = new Regex(@"^(\d+)\s+(\d+)\s+obj");

		/// <summary>
		/// Determine if next object is an indirect object
		/// </summary>
		public static bool IsNextObject(Stream stream)
		{
			return ReadHeader(stream).Success;
		}

		private static Match ReadHeader(Stream stream)
		{
			byte[] buffer = new byte[32];
			int read = stream.Read(buffer, 0, 32);
			stream.Seek(-read, SeekOrigin.Current);

			return mHeaderRegex.Match(Encoding.ASCII.GetString(buffer, 0, read));
		}

		/// <summary>
		/// Retrieve indirect object, adding it to IndirectObjectLibrary if asked
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream, bool addToLibrary)
		{
			Match header = ReadHeader(stream);
			IndirectObject result = new IndirectObject()
			{
				FileOffset = stream.Position,
				ObjectID = int.Parse(header.Groups[1].Value),
				GenerationID = int.Parse(header.Groups[2].Value)
			};

			stream.Seek(header.Length, SeekOrigin.Current);
			result.Value = PDFObject.ParseNextObject(stream);

			// skip "endobj"
			long position = stream.Position;
			byte[] buffer = new byte[16];
			int read = stream.Read(buffer, 0, 16);
			int i = buffer.Take(read).ToArray().IndexOfString("endobj");
			stream.Position = i < 0 ? position : position + i + 6;

			if (addToLibrary)
			{
				IndirectObjectLibrary.ObjectList.Add(result);
			}

			return result;
		}

		/// <summary>
		/// Gets the key of this object from the document key
		/// </summary>
		public byte[] GetObjectKey(byte[] key)
		{
			return key.Concat(new byte[] { (byte)ObjectID, (byte)(ObjectID >> 8), (byte)(ObjectID >> 16),
				(byte)GenerationID, (byte)(GenerationID >> 8) }).ToArray();
		}

		/// <summary>
		/// Replaces hexadecimal strings by literal ones with the same bytes
		/// </summary>
		private static PDFObject ToLiteral(PDFObject obj)
		{
			HexadecimalStringObject hex = obj as HexadecimalStringObject;
			if (hex != null)
			{
				return new LiteralStringObject(hex.Bytes);
			}
			for (int i = 0; obj != null && obj.Children != null && i < obj.Children.Length; i++)
			{
				obj.Children[i] = ToLiteral(obj.Children[i]);
			}

			return obj;
		}

		/// <summary>
		/// Decrypt using the AES algorithm with the key of this object
		/// </summary>
		public override void Decrypt(byte[] key)
		{
			Value = ToLiteral(Value);
			Value.Decrypt(GetObjectKey(key));
		}

		/// <summary>
		/// Save to stream
		/// </summary>
		public override void Save(Stream stream)
		{
			FileOffset = stream.Position;

			string str = ObjectID + " " + GenerationID + " obj\n";
			stream.Write(Encoding.ASCII.GetBytes(str), 0, str.Length);
			Value.Save(stream);
			stream.Write(Encoding.ASCII.GetBytes("\nendobj\n"), 0, 8);
		}

		/// <summary>
		/// Encrypt using the AES algorithm with the key of this object
		/// </summary>
		public override void Encrypt(byte[] key)
		{
			Value = ToLiteral(Value);
			Value.Encrypt(GetObjectKey(key));
		}
	}
}
