/*
 * Tells the kinds of book file apart. A ZIP archive, or a file without a PDF header, is Dedidcon
 * when its extension is one of the book containers (.dpt, .ssp, .spf, .cpf). A PDF whose trailer
 * /Encrypt has /Filter /ESDNow is ESDNow; one with /Filter /Standard and the entry /Talsatec true
 * is Talsatec; any other file is Normal. Nothing yields Valletec.
 */
namespace CalvaFen
{
	using System;
	using System.IO;
	using System.Linq;

	/// <summary>
	/// Checks book files
	/// </summary>
	public static class PDFParser
	{
		private static readonly string[] mContainerExtensions = { ".dpt", ".ssp", ".spf", ".cpf" };

		/// <summary>
		/// Gets the kind of a book file
		/// </summary>
		public static PDFType CheckPDFForType(string path)
		{
			byte[] head = new byte[1024];
			using (FileStream stream = File.OpenRead(path))
			{
				head = head.Take(stream.Read(head, 0, head.Length)).ToArray();
			}
			if (head.IndexOfString("PK\x03\x04") == 0 || head.IndexOfString("%PDF-") < 0)
			{
				return mContainerExtensions.Contains(Path.GetExtension(path).ToLowerInvariant()) ? PDFType.Dedidcon : PDFType.Normal;
			}

			IndirectObject holder;
			DictionaryObject encrypt = PDFFile.Read(path, false).GetEncryptDictionary(out holder);
			NameObject filter = encrypt == null ? null : encrypt["Filter"] as NameObject;
			BooleanObject mark = encrypt == null ? null : encrypt["Talsatec"] as BooleanObject;

			if (filter != null && filter.Name == "ESDNow")
			{
				return PDFType.ESDNow;
			}
			if (filter != null && filter.Name == "Standard" && mark != null && mark.Value)
			{
				return PDFType.Talsatec;
			}

			return PDFType.Normal;
		}

		/// <summary>
		/// Determine if a book file is of any kind but Normal
		/// </summary>
		public static bool PDFIsProtected(string path)
		{
			return CheckPDFForType(path) != PDFType.Normal;
		}
	}
}
