/*
 * Parses, writes and encrypts a bracketed list of objects. It hands each element to
 * PDFObject.ParseNextObject and keeps the results as Children. Save writes the elements separated
 * by single spaces, and Encrypt and Decrypt pass the key down to every child.
 */
namespace CalvaFen
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Linq;

	using System.IO;


	/// <summary>
	/// Array Object - delimited by []'s
	/// </summary>
	internal class ArrayObject : PDFObject
	{
		/// <summary>
		/// Determine if next object is an array
		/// </summary>
		public static bool IsNextObject(Stream stream)
		{
			// read first character
			byte[] buffer = new byte[1];
			try
			{
				stream.Read(buffer, 0, 1);
			}
			catch
			{
				return false;
			}
			stream.Seek(-1, SeekOrigin.Current);
			
			return Encoding.ASCII.GetString(buffer) == "[";
		}

		/// <summary>
		/// Retrieve array object
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			List<PDFObject> objs = new List<PDFObject>();
			
			// Consumes the '[' that IsNextObject only peeked at.
			stream.ReadByte();
			char curChar;
			int read;

			// Reaching the end of the stream before ']' throws EndOfStreamException. For "[]" the
			// loop never runs and Children is an empty array.
			while ((read = stream.ReadByte()) != ']')
			{
				if (read == -1)
				{
					throw new EndOfStreamException();
				}

				curChar = (char)read;
				// handle empty spaces
				if (char.IsWhiteSpace(curChar))
				{
					continue;
				}
				stream.Seek(-1, SeekOrigin.Current);

				objs.Add(PDFObject.ParseNextObject(stream));
			}

			return new ArrayObject() { Children = objs.ToArray() };
		}

        /// <summary>
        /// Decrypt using the RC4 or AES algorithms
        /// </summary>
        public override void Decrypt(byte[] key)
        {            
            for (int i = 0; i < Children.Length; i++)
			{
				Children[i].Decrypt(key);
			}
        }

		/// <summary>
		/// Save to stream
		/// </summary>
		public override void Save(Stream stream)
        {
            stream.WriteByte((byte)'[');

            for (int i = 0; i < Children.Length; i++)
            {
                Children[i].Save(stream);
                if (i < Children.Length - 1)
                {
                    stream.WriteByte((byte)' ');
                }
            }

            stream.WriteByte((byte)']');
        }

		/// <summary>
        /// Encrypt using the RC4 or AES algorithms
		/// </summary>
        public override void Encrypt(byte[] key)
		{
            for (int i = 0; i < Children.Length; i++)
            {
                Children[i].Encrypt(key);
            }
		}
	}
}
