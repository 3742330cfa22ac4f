/*
 * Reads and writes a reference of the form "13 0 R" and looks up the object it names. IsNextObject
 * peeks ahead without consuming anything, and GetObjectFromStream then reads up to the 'R'.
 * Resolve searches IndirectObjectLibrary, so a reference only resolves once its target has been
 * added there. Encrypt and Decrypt leave a reference unchanged.
 */
namespace CalvaFen
{
	using System;
	using System.Text;
	using System.Linq;

	using System.IO;

	using System.Text.RegularExpressions;


	/// <summary>
	/// Indirect Reference  
	/// </summary>
	internal class IndirectReference : PDFObject
	{
		#region Properties

		#region Object ID
		/// <summary>
		/// Gets or sets the object id number
		/// </summary>
		public int ObjectID
		{
			get;
			set;
		}
		#endregion

		#region Generation ID
		/// <summary>
		/// Gets or sets the generation id number
		/// </summary>
		public int GenerationID
		{
			get;
			set;
		}
		#endregion	

		#endregion
		
		/// <summary>
		/// Matches one char at a time, either a digit, a space or 'R'.
		/// </summary>
		private static Regex mReferenceRegex = new Regex(@"[0-9 R]");

		/// <summary>
		/// Determine if next object is an indirect reference
		/// </summary>
		public static bool IsNextObject(Stream stream)
		{
			int read = 0;
			StringBuilder sb = new StringBuilder();
			byte[] buffer = new byte[64];

			read = stream.Read(buffer, 0, 64);
			// Seeks back by the number of bytes actually read, so a short read near the end of the
			// stream still restores the position.
			stream.Seek(-read, SeekOrigin.Current);
			
			// we can only store 64 bytes so try to match as much as possible
			for (int i = 0; i < 64; i++)
			{
				// The char that stops the scan is appended before the break, so "13 0 obj" yields
				// "13 0 o", which does not end in R.
				sb.Append((char)buffer[i]);
				
				if (buffer[i] == 'R')
				{
					break;
				}

				if (!mReferenceRegex.IsMatch(((char)buffer[i]).ToString()))
				{
					break;
				}
			}

			// reference format is "13 0 R" - check for two "spaces" and the "R"
			if (sb.ToString().EndsWith("R"))
			{
				// "13 0 R" has exactly two spaces and is accepted, while "13  0 R", with a double
				// space, is rejected.
				return sb.ToString().Count<char>(c => c == ' ') == 2;
			}
			return false;
		}

		/// <summary>
		/// Retrieve indirect reference
		/// </summary>
		public static PDFObject GetObjectFromStream(Stream stream)
		{
			char curChar;
			StringBuilder sb = new StringBuilder();

			while (mReferenceRegex.IsMatch((curChar = (char)stream.ReadByte()).ToString()))
			{
				sb.Append(curChar);

				if (curChar == 'R')
				{
					// Together with the Seek below, this leaves the position just after the 'R'.
					// When the loop stops on a non-matching char, the same Seek puts that char
					// back.
					stream.ReadByte(); // ignore trailing char
					break;
				}
			}

			stream.Seek(-1, SeekOrigin.Current);

			string[] parts = sb.ToString().Split(' ');

			// The text must split into exactly the object number, the generation number and R; for
			// example, "13 0 R" gives 13 and 0.
			if (parts.Length != 3)
			{
				throw new FormatException();
			}

			return new IndirectReference()
			{
				ObjectID = Int32.Parse(parts[0]),
				GenerationID = Int32.Parse(parts[1])
			};
		}

		/// <summary>
		/// Resolve the indirect reference
		/// </summary>
		public IndirectObject Resolve()
		{
			foreach (IndirectObject obj in IndirectObjectLibrary.ObjectList)
			{
				// A reference matches only when both numbers are equal, and the first match in
				// list order is returned. It returns null when no object matches.
				if (obj.ObjectID == this.ObjectID && obj.GenerationID == this.GenerationID)
				{
					return obj;
				}
			}

			return null;
		}

		/// <summary>
        /// Decrypt using the RC4 or AES algorithms
        /// </summary>
        public override void Decrypt(byte[] key)
        {
            // do nothing since IndirectReference objects are not encrypted
        }

		/// <summary>
		/// Save to stream
		/// </summary>
		public override void Save(Stream stream)
        {
            string str = ObjectID + " " + GenerationID + " R";

            // Every char here is ASCII, so str.Length equals the number of encoded bytes.
            stream.Write(Encoding.ASCII.GetBytes(str), 0, str.Length);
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
