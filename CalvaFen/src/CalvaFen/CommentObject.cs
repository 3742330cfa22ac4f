/*
 * Reads and writes a comment that starts with '%' and runs to the end of the line. The text is
 * stored without the '%' or the line end. Save writes the comment back ending with a carriage
 * return. Encrypt and Decrypt leave a comment unchanged.
 */
namespace CalvaFen
{
	using System;
	using System.Text;
	using System.Linq;

	using System.IO;

	/// <summary>
	/// Comment Object - starts with '%'
	/// </summary>
	internal class CommentObject : PDFObject
	{
		#region Properties

		#region Comment
		/// <summary>
		/// Gets comment string
		/// </summary>
		public string Comment
		{
			get;
			private set;
		}
		#endregion

		#endregion

		/// <summary>
		/// Determine if the next object is a comment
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
			
			return Encoding.ASCII.GetString(buffer) == "%";
		}

		/// <summary>
		/// Retrieve comment
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			int curByte;
			StringBuilder comment = new StringBuilder();

			// ignore first character
			stream.ReadByte();

			// get comment from stream
			while ((curByte = stream.ReadByte()) != -1 && curByte != '\r' && curByte != '\n')
			{
				comment.Append((char)curByte);
			}

			// do no need to backtrack line end character

			return new CommentObject()
			{
				Children = null,
				Comment = comment.ToString()
			};
		}

		/// <summary>
        /// Decrypt using the RC4 or AES algorithms
        /// </summary>
        public override void Decrypt(byte[] key)
        {
            // do nothing
        }

		/// <summary>
		/// Save to stream
		/// </summary>
        public override void Save(Stream stream)
        {
            // The byte count is the comment length plus the '%' and the '\r'. This is correct only
            // because code page 1252 encodes each char as one byte.
            stream.Write(Encoding.GetEncoding(1252).GetBytes("%" + Comment + "\r"), 0, Comment.Length + 2);
        }
		
		/// <summary>
		/// Encrypt using the RC4 or AES algorithms
		/// </summary>
		public override void Encrypt(byte[] key)
		{
			// do nothing
		}
	}
}
