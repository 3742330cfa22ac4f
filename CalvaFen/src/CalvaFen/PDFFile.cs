/*
 * Loads a whole PDF file as a list of top-level objects (comments, indirect objects, xref tables,
 * the trailer dictionary and startxref), decrypts it with the standard security handler (revision
 * 4 with AESV2, revisions 2 and 3 with RC4), encrypts it again with AESV2 and saves it. Each of
 * Load, Decrypt, Encrypt and Save raises TaskProgress while it runs and once more with Complete
 * set when it ends.
 */
namespace CalvaFen
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Security.Cryptography;

	using System.IO;

	/// <summary>
	/// PDF file
	/// </summary>
	public class PDFFile
	{
		/// <summary>
		/// Pads passwords to 32 bytes (PDF reference, algorithm 2)
		/// </summary>
		private static readonly byte[] mPadding = {
			0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
			0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };

		private static int mLastPercent = -1;

		private List<PDFObject> mObjects = new List<PDFObject>();

		/// <summary>
		/// Raised while Load, Decrypt, Encrypt and Save run, and when each ends
		/// </summary>
		public static event EventHandler<TaskEventArgs> TaskProgress;

		private PDFFile()
		{
		}

		private static void OnTaskProgress(double progress, bool complete)
		{
			EventHandler<TaskEventArgs> handler = TaskProgress;

			// Reports at most once per whole percent, and always at the end.
			if (handler != null && (complete || (int)(progress * 100) != mLastPercent))
			{
				mLastPercent = complete ? -1 : (int)(progress * 100);
				handler(null, new TaskEventArgs(progress, complete));
			}
		}

		/// <summary>
		/// Loads and parses a whole file
		/// </summary>
		public static PDFFile Load(string path)
		{
			return Read(path, true);
		}

		internal static PDFFile Read(string path, bool report)
		{
			PDFFile result = new PDFFile();
			int read;

			// ParseNextObject adds every indirect object to the process-wide library; keep only this file's.
			IndirectObjectLibrary.ObjectList.Clear();
			using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
			{
				// ParseNextObject is only called on a byte that is not white space, since its checks
				// misplace the position at the very end of the stream.
				while ((read = stream.ReadByte()) != -1)
				{
					if (char.IsWhiteSpace((char)read))
					{
						continue;
					}
					stream.Seek(-1, SeekOrigin.Current);

					PDFObject obj = PDFObject.ParseNextObject(stream);
					if (obj == null)
					{
						break;
					}
					result.mObjects.Add(obj);
					if (report)
					{
						OnTaskProgress((double)stream.Position / stream.Length, false);
					}
				}
			}
			if (report)
			{
				OnTaskProgress(1, true);
			}

			return result;
		}

		/// <summary>
		/// Gets the trailer dictionary, the last dictionary outside indirect objects
		/// </summary>
		private DictionaryObject Trailer
		{
			get
			{
				return mObjects.OfType<DictionaryObject>().LastOrDefault() ?? new DictionaryObject();
			}
		}

		/// <summary>
		/// Gets the /Encrypt dictionary, or null, and the indirect object holding it, if any
		/// </summary>
		internal DictionaryObject GetEncryptDictionary(out IndirectObject holder)
		{
			PDFObject encrypt = Trailer["Encrypt"];
			IndirectReference reference = encrypt as IndirectReference;

			holder = reference == null ? null : mObjects.OfType<IndirectObject>()
				.FirstOrDefault(o => o.ObjectID == reference.ObjectID && o.GenerationID == reference.GenerationID);

			return (holder != null ? holder.Value : encrypt) as DictionaryObject;
		}

		/// <summary>
		/// Checks the password against /Encrypt, decrypts every string and stream and removes
		/// /Encrypt; a wrong password throws UnauthorizedAccessException
		/// </summary>
		public PDFFile Decrypt(string password)
		{
			IndirectObject holder;
			DictionaryObject encrypt = GetEncryptDictionary(out holder);

			if (encrypt != null)
			{
				byte[] key = GetFileKey(encrypt, Encoding.GetEncoding(1252).GetBytes(password));
				if (key == null)
				{
					throw new UnauthorizedAccessException("The password is wrong.");
				}

				// AESV2 needs the crypt filter the streams use to name it; anything else is RC4.
				DictionaryObject filters = encrypt["CF"] as DictionaryObject;
				NameObject filter = encrypt["StmF"] as NameObject;
				DictionaryObject cf = filters == null || filter == null ? null : filters[filter.Name] as DictionaryObject;
				bool aes = cf != null && cf["CFM"] is NameObject && ((NameObject)cf["CFM"]).Name == "AESV2";

				IndirectObject[] objects = mObjects.OfType<IndirectObject>().Where(o => o != holder).ToArray();
				for (int i = 0; i < objects.Length; i++)
				{
					if (aes)
					{
						objects[i].Decrypt(key);
					}
					else
					{
						byte[] objectKey = MD5.Create().ComputeHash(objects[i].GetObjectKey(key));
						objects[i].Value = DecryptRC4(objects[i].Value, objectKey.Take(Math.Min(key.Length + 5, 16)).ToArray());
					}
					OnTaskProgress((double)i / objects.Length, false);
				}

				mObjects.Remove(holder);
				foreach (XRefObject xref in mObjects.OfType<XRefObject>())
				{
					foreach (XRefObject.XRefItem item in xref.Items.Where(x => holder != null && !x.IsFree && x.RefObjectId == holder.ObjectID))
					{
						item.IsFree = true;
						item.OffsetOrObjectID = 0;
					}
				}
				Trailer.Remove("Encrypt");
			}
			OnTaskProgress(1, true);

			return this;
		}

		private static PDFObject DecryptRC4(PDFObject obj, byte[] key)
		{
			if (obj is LiteralStringObject || obj is HexadecimalStringObject)
			{
				return new LiteralStringObject(ARC4.Transform(GetBytes(obj), key));
			}
			DictionaryObject dictionary = obj as DictionaryObject;
			if (dictionary != null && dictionary.Stream != null)
			{
				dictionary.Stream.Data = ARC4.Transform(dictionary.Stream.Data, key);
			}
			for (int i = 0; obj != null && obj.Children != null && i < obj.Children.Length; i++)
			{
				obj.Children[i] = DecryptRC4(obj.Children[i], key);
			}

			return obj;
		}

		/// <summary>
		/// Writes a new standard handler /Encrypt (revision 4, AESV2, 128 bits) with a random owner
		/// password and encrypts every string and stream
		/// </summary>
		public PDFFile Encrypt(string userPassword, int permissions, string handler)
		{
			DictionaryObject trailer = Trailer;
			RandomNumberGenerator random = RandomNumberGenerator.Create();

			if (!(trailer["ID"] is ArrayObject))
			{
				byte[] newId = new byte[16];
				random.GetBytes(newId);
				trailer["ID"] = new ArrayObject() { Children = new PDFObject[] { Hex(newId), Hex(newId) } };
			}
			byte[] id = GetBytes(trailer["ID"].Children[0]);
			byte[] user = Encoding.GetEncoding(1252).GetBytes(userPassword);
			byte[] owner = new byte[32];
			random.GetBytes(owner);

			byte[] o = ComputeOwnerKey(owner, user, 16, 4);
			byte[] key = ComputeFileKey(user, o, permissions, id, 16, 4);

			DictionaryObject filter = new DictionaryObject();
			filter["CFM"] = new NameObject() { Name = "AESV2" };
			filter["AuthEvent"] = new NameObject() { Name = "DocOpen" };
			filter["Length"] = new NumericObject() { Value = 16 };
			DictionaryObject filters = new DictionaryObject();
			filters["StdCF"] = filter;

			DictionaryObject encrypt = new DictionaryObject();
			encrypt["Filter"] = new NameObject() { Name = handler };
			encrypt["V"] = new NumericObject() { Value = 4 };
			encrypt["R"] = new NumericObject() { Value = 4 };
			encrypt["Length"] = new NumericObject() { Value = 128 };
			encrypt["CF"] = filters;
			encrypt["StmF"] = new NameObject() { Name = "StdCF" };
			encrypt["StrF"] = new NameObject() { Name = "StdCF" };
			encrypt["O"] = Hex(o);
			encrypt["U"] = Hex(ComputeUserKey(key, id, 4));
			encrypt["P"] = new NumericObject() { Value = permissions };
			trailer["Encrypt"] = encrypt;

			IndirectObject[] objects = mObjects.OfType<IndirectObject>().ToArray();
			for (int i = 0; i < objects.Length; i++)
			{
				objects[i].Encrypt(key);
				OnTaskProgress((double)i / objects.Length, false);
			}
			OnTaskProgress(1, true);

			return this;
		}

		/// <summary>
		/// Writes the objects, the xref table with their new offsets and the trailer
		/// </summary>
		public void Save(string path)
		{
			// XRefObject.Save takes the offsets from IndirectObjectLibrary, which may hold another file's objects.
			IndirectObjectLibrary.ObjectList.Clear();
			IndirectObjectLibrary.ObjectList.AddRange(mObjects.OfType<IndirectObject>());

			using (FileStream stream = new FileStream(path, FileMode.Create))
			{
				for (int i = 0; i < mObjects.Count; i++)
				{
					if (mObjects[i] is DictionaryObject)
					{
						stream.Write(Encoding.ASCII.GetBytes("trailer\n"), 0, 8);
					}
					mObjects[i].Save(stream);
					stream.WriteByte((byte)'\n');
					OnTaskProgress((double)i / mObjects.Count, false);
				}
			}
			OnTaskProgress(1, true);
		}

		#region Standard security handler

		private static HexadecimalStringObject Hex(byte[] bytes)
		{
			return new HexadecimalStringObject() { Value = BitConverter.ToString(bytes).Replace("-", "") };
		}

		private static byte[] GetBytes(PDFObject str)
		{
			HexadecimalStringObject hex = str as HexadecimalStringObject;

			return hex != null ? hex.Bytes : LiteralStringObject.UnEscapeByteString(((LiteralStringObject)str).Bytes);
		}

		private static byte[] Pad(byte[] password)
		{
			return password.Concat(mPadding).Take(32).ToArray();
		}

		private static byte[] Xor(byte[] key, int value)
		{
			return key.Select(b => (byte)(b ^ value)).ToArray();
		}

		/// <summary>
		/// Gets the file key from the user or the owner password, or null if it is neither
		/// </summary>
		private byte[] GetFileKey(DictionaryObject encrypt, byte[] password)
		{
			int revision = (int)((NumericObject)encrypt["R"]).Value;
			int length = revision == 2 || encrypt["Length"] == null ? 5 : (int)((NumericObject)encrypt["Length"]).Value / 8;
			int p = (int)((NumericObject)encrypt["P"]).Value;
			byte[] o = GetBytes(encrypt["O"]);
			byte[] u = GetBytes(encrypt["U"]);
			byte[] id = GetBytes(Trailer["ID"].Children[0]);
			int compared = revision == 2 ? 32 : 16;

			// algorithm 7: the owner password decrypts /O to the user password
			byte[] ownerKey = GetOwnerRC4Key(password, length, revision);
			byte[] user = o;
			for (int i = revision == 2 ? 0 : 19; i >= 0; i--)
			{
				user = ARC4.Transform(user, Xor(ownerKey, i));
			}

			foreach (byte[] candidate in new byte[][] { password, user })
			{
				byte[] key = ComputeFileKey(candidate, o, p, id, length, revision);
				if (ComputeUserKey(key, id, revision).Take(compared).SequenceEqual(u.Take(compared)))
				{
					return key;
				}
			}

			return null;
		}

		/// <summary>
		/// Computes the file key (algorithm 2)
		/// </summary>
		internal static byte[] ComputeFileKey(byte[] user, byte[] o, int p, byte[] id, int length, int revision)
		{
			MD5 md5 = MD5.Create();
			byte[] hash = md5.ComputeHash(Pad(user).Concat(o).Concat(BitConverter.GetBytes(p)).Concat(id).ToArray());

			for (int i = 0; revision >= 3 && i < 50; i++)
			{
				hash = md5.ComputeHash(hash.Take(length).ToArray());
			}

			return hash.Take(length).ToArray();
		}

		private static byte[] GetOwnerRC4Key(byte[] owner, int length, int revision)
		{
			MD5 md5 = MD5.Create();
			byte[] hash = md5.ComputeHash(Pad(owner));

			for (int i = 0; revision >= 3 && i < 50; i++)
			{
				hash = md5.ComputeHash(hash);
			}

			return hash.Take(length).ToArray();
		}

		/// <summary>
		/// Computes /O (algorithm 3)
		/// </summary>
		internal static byte[] ComputeOwnerKey(byte[] owner, byte[] user, int length, int revision)
		{
			byte[] key = GetOwnerRC4Key(owner, length, revision);
			byte[] result = Pad(user);

			for (int i = 0; i < (revision == 2 ? 1 : 20); i++)
			{
				result = ARC4.Transform(result, Xor(key, i));
			}

			return result;
		}

		/// <summary>
		/// Computes /U (algorithms 4 and 5), padded with zeros to 32 bytes
		/// </summary>
		internal static byte[] ComputeUserKey(byte[] key, byte[] id, int revision)
		{
			if (revision == 2)
			{
				return ARC4.Transform(mPadding, key);
			}

			byte[] result = MD5.Create().ComputeHash(mPadding.Concat(id).ToArray());
			for (int i = 0; i < 20; i++)
			{
				result = ARC4.Transform(result, Xor(key, i));
			}

			return result.Concat(new byte[16]).ToArray();
		}

		#endregion
	}
}
