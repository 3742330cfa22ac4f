/*
 * Reads and writes "startxref n". Save writes the offset of the cross-reference table written
 * last, not the one read.
 */
namespace CalvaFen
{
	using System;
	using System.Text;

	using System.IO;

	/// <summary>
	/// XRef Start Object - "startxref" and an offset
	/// </summary>
	internal class XRefStartObject : PDFObject
	{
		/// <summary>
		/// Determine if next object is a startxref keyword
		/// </summary>
		public static bool IsNextObject(Stream stream)
		{
			byte[] buffer = new byte[9];
			int read = stream.Read(buffer, 0, 9);
			stream.Seek(-read, SeekOrigin.Current);

			return Encoding.ASCII.GetString(buffer, 0, read) == "startxref";
		}

		/// <summary>
		/// Retrieve startxref object
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			stream.Seek(9, SeekOrigin.Current);
			while (char.IsWhiteSpace((char)stream.ReadByte()))
			{
			}
			stream.Seek(-1, SeekOrigin.Current);

			// The offset read is dropped: Save writes the offset of the table written last.
			NumericObject.GetObjectFromStream(stream);

			return new XRefStartObject();
		}

		public override void Decrypt(byte[] key) { }

		/// <summary>
		/// Save to stream
		/// </summary>
		public override void Save(Stream stream)
		{
			string str = "startxref\n" + XRefObject.LastWriteOffset;
			stream.Write(Encoding.ASCII.GetBytes(str), 0, str.Length);
		}

		public override void Encrypt(byte[] key) { }
	}
}
