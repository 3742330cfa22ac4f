/*
 * Reads and writes the keywords true and false. IsNextObject peeks five bytes and restores the
 * position, and GetObjectFromStream consumes exactly the keyword. Encrypt and Decrypt leave the
 * value unchanged.
 */
namespace CalvaFen
{
	using System;
	using System.Text;

	using System.IO;

	/// <summary>
	/// Boolean Object - 'true' or 'false'
	/// </summary>
	internal class BooleanObject : PDFObject
	{
		#region Properties
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public bool Value
		{
			get;
			set;
		}
		#endregion

		/// <summary>
		/// Determine if the next object is a boolean object
		/// </summary>
		public static bool IsNextObject(Stream stream)
		{
			byte[] buffer = new byte[5];
			int read;

			try
			{
				read = stream.Read(buffer, 0, 5);
			}
			catch
			{
				return false;
			}
			stream.Seek(-read, SeekOrigin.Current);

			string str = Encoding.ASCII.GetString(buffer);
			// Five bytes are read so that "false" fits, while "true" only needs its first four.
			return str.StartsWith("true") || str.StartsWith("false");
		}

		/// <summary>
		/// Retrieve boolean object
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			byte[] buffer = new byte[5];
			// Assumes IsNextObject has already returned true, because any text not starting with
			// "true" is parsed as false.
			stream.Read(buffer, 0, 5);
			string str = Encoding.ASCII.GetString(buffer);
			BooleanObject obj = new BooleanObject();

			if (str.StartsWith("true"))
			{
				// Only four bytes belong to "true", so the fifth byte is returned to the stream
				// for the next parse.
				stream.Seek(-1, SeekOrigin.Current);
				obj.Value = true;
			}
			else
			{
				obj.Value = false;
			}

			return obj;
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
            if (Value)
            {
                stream.Write(Encoding.ASCII.GetBytes("true"), 0, 4);
            }
            else
            {
                stream.Write(Encoding.ASCII.GetBytes("false"), 0, 5);
            }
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
