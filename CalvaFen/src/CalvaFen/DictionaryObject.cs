/*
 * Parses, writes and encrypts "<< /Name value ... >>" and the stream that may follow it. Children
 * holds the names and values in turn, in file order. A stream with a direct /Length is read to that
 * length, since the scan for "endstream" may keep more, or take the last byte or two of the data for
 * the end of line before "endstream", and Save writes /Length from the data it holds.
 */
namespace CalvaFen
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Linq;

	using System.IO;

	/// <summary>
	/// Dictionary Object - delimited by &lt;&lt;&gt;&gt;'s
	/// </summary>
	internal class DictionaryObject : PDFObject
	{
		public DictionaryObject()
		{
			Children = new PDFObject[0];
		}

		#region Properties
		/// <summary>
		/// Gets or sets the stream that follows the dictionary, or null
		/// </summary>
		public StreamObject Stream
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the value of a name; null when absent
		/// </summary>
		public PDFObject this[string name]
		{
			get
			{
				int i = IndexOf(name);
				return i < 0 ? null : Children[i + 1];
			}
			set
			{
				int i = IndexOf(name);
				if (i >= 0)
				{
					Children[i + 1] = value;
				}
				else
				{
					Children = Children.Concat(new PDFObject[] { new NameObject() { Name = name }, value }).ToArray();
				}
			}
		}
		#endregion

		/// <summary>
		/// Determine if next object is a dictionary
		/// </summary>
		public static bool IsNextObject(Stream stream)
		{
			return PeekString(stream, 2) == "<<";
		}

		/// <summary>
		/// Retrieve dictionary object and the stream that follows it
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			List<PDFObject> objs = new List<PDFObject>();
			DictionaryObject result = new DictionaryObject();

			stream.Seek(2, SeekOrigin.Current);
			while (SkipWhiteSpace(stream) != ">>")
			{
				PDFObject obj = PDFObject.ParseNextObject(stream);
				if (obj == null)
				{
					throw new EndOfStreamException();
				}
				objs.Add(obj);
			}
			stream.Seek(2, SeekOrigin.Current);
			result.Children = objs.ToArray();

			long position = stream.Position;
			if (SkipWhiteSpace(stream) == "st" && StreamObject.IsNextObject(stream))
			{
				// The data starts after "stream" and its end of line, CR LF or LF.
				long start = stream.Position + (PeekString(stream, 8) == "stream\r\n" ? 8 : 7);
				result.Stream = (StreamObject)StreamObject.GetObjectFromStream(stream);
				NumericObject length = result["Length"] as NumericObject;
				if (length != null && length.Value <= result.Stream.Data.Length + 2)
				{
					position = stream.Position;
					stream.Position = start;
					result.Stream.Data = new BinaryReader(stream).ReadBytes((int)length.Value);
					stream.Position = position;
				}
			}
			else
			{
				stream.Position = position;
			}

			return result;
		}

		/// <summary>
		/// Skips white space and returns the next two chars without reading them; empty at the end
		/// </summary>
		private static string SkipWhiteSpace(Stream stream)
		{
			int read;
			while ((read = stream.ReadByte()) != -1 && char.IsWhiteSpace((char)read))
			{
			}
			if (read != -1)
			{
				stream.Seek(-1, SeekOrigin.Current);
			}

			return PeekString(stream, 2);
		}

		private static string PeekString(Stream stream, int length)
		{
			byte[] buffer = new byte[length];
			int read = stream.Read(buffer, 0, length);
			stream.Seek(-read, SeekOrigin.Current);

			return Encoding.ASCII.GetString(buffer, 0, read);
		}

		private int IndexOf(string name)
		{
			for (int i = 0; i < Children.Length - 1; i += 2)
			{
				if (((NameObject)Children[i]).Name == name)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Removes a name and its value
		/// </summary>
		public void Remove(string name)
		{
			int i = IndexOf(name);
			if (i >= 0)
			{
				Children = Children.Where((c, j) => j != i && j != i + 1).ToArray();
			}
		}

		/// <summary>
		/// Decrypt using the RC4 or AES algorithms
		/// </summary>
		public override void Decrypt(byte[] key)
		{
			for (int i = 1; i < Children.Length; i += 2)
			{
				Children[i].Decrypt(key);
			}
			if (Stream != null)
			{
				Stream.Decrypt(key);
			}
		}

		/// <summary>
		/// Save to stream
		/// </summary>
		public override void Save(Stream stream)
		{
			if (Stream != null)
			{
				this["Length"] = new NumericObject() { Value = Stream.Data.Length };
			}

			stream.Write(Encoding.ASCII.GetBytes("<<"), 0, 2);
			for (int i = 0; i < Children.Length; i++)
			{
				Children[i].Save(stream);
				stream.WriteByte((byte)(i % 2 == 0 ? ' ' : '\n'));
			}
			stream.Write(Encoding.ASCII.GetBytes(">>"), 0, 2);

			if (Stream != null)
			{
				stream.WriteByte((byte)'\n');
				Stream.Save(stream);
			}
		}

		/// <summary>
		/// Encrypt using the RC4 or AES algorithms
		/// </summary>
		public override void Encrypt(byte[] key)
		{
			for (int i = 1; i < Children.Length; i += 2)
			{
				Children[i].Encrypt(key);
			}
			if (Stream != null)
			{
				Stream.Encrypt(key);
			}
		}
	}
}
