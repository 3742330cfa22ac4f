/*
 * Runs CalvaFen's load, decrypt, encrypt and save steps on PDFs built with PdfPig, then opens the
 * results with PdfPig to check the page text and title. Encrypted inputs come from the qpdf
 * command-line tool with user password "user" and owner password "owner". The remaining tests feed
 * hand-written PDF fragments to the parser and check how each object is written back. They also
 * check the key derivation against known algorithms and the static progress event. Every step
 * writes to a fresh temporary file, so tests share no files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using CalvaFen;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Tests
{
	public class CalvaFenTests
	{
		/// <summary>
		/// Text placed on page 1 of every generated PDF and expected back from PdfPig after each
		/// round trip.
		/// </summary>
		private const string mText = "Hello CalvaFen";

		private static string TempFile(string extension)
		{
			// The "N" format gives 32 hex digits without dashes, so each call yields a new file
			// name in the temp directory.
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
		}

		/// <summary>
		/// Makes a one-page PDF with PdfPig and, given qpdf encryption arguments, encrypts it with qpdf
		/// </summary>
		private static string MakePdf(string encryption)
		{
			PdfDocumentBuilder builder = new PdfDocumentBuilder();
			PdfPageBuilder page = builder.AddPage(PageSize.A4);
			// Helvetica at 12 points, placed 700 points up from the bottom of the A4 page, so
			// PdfPig extracts exactly mText as the page text.
			page.AddText(mText, 12, new PdfPoint(25, 700), builder.AddStandard14Font(Standard14Font.Helvetica));
			// Parentheses and a backslash must be escaped inside a PDF literal string, so the
			// re-encryption test can check that escaping survives a decrypt and encrypt cycle.
			builder.DocumentInformation.Title = "Title (with) \\ parentheses";
			string path = TempFile(".pdf");
			File.WriteAllBytes(path, builder.Build());
			// Callers pass null for a plain, unencrypted document and skip qpdf.
			if (encryption == null)
			{
				return path;
			}

			string encrypted = TempFile(".pdf");
			// qpdf takes the user password, then the owner password, then the key length and
			// options before "--". The weak-crypto flag lets it write the RC4 variants used by
			// some cases.
			Process qpdf = Process.Start(new ProcessStartInfo("qpdf", "--allow-weak-crypto --encrypt user owner " + encryption + " -- " + path + " " + encrypted) { UseShellExecute = false });
			qpdf.WaitForExit();
			// A non-zero exit code fails here, so later steps never work on a missing or partial
			// file.
			Assert.Equal(0, qpdf.ExitCode);
			return encrypted;
		}

		private static string PageText(string path, string password)
		{
			// A null password opens unencrypted files; a wrong one makes PdfPig throw, which one
			// test relies on.
			using (PdfDocument document = PdfDocument.Open(path, new ParsingOptions() { Password = password }))
			{
				return document.GetPage(1).Text;
			}
		}

		[Fact]
		public void LoadAndSaveKeepsTheDocument()
		{
			string path = MakePdf(null), saved = TempFile(".pdf"), savedAgain = TempFile(".pdf");

			// The first save turns PdfPig's output into CalvaFen's own layout; the second load and
			// save must then reproduce those bytes exactly.
			PDFFile.Load(path).Save(saved);
			PDFFile.Load(saved).Save(savedAgain);

			Assert.Equal(mText, PageText(saved, null));
			Assert.Equal(File.ReadAllBytes(saved), File.ReadAllBytes(savedAgain));
		}

		/// <summary>
		/// Each case gives the password passed to Decrypt and the qpdf options: AES-128, the owner
		/// password on AES-128, RC4-128, 40-bit RC4, and an unencrypted input with a placeholder
		/// password.
		/// </summary>
		[Theory]
		[InlineData("user", "128 --use-aes=y")]
		[InlineData("owner", "128 --use-aes=y")]
		[InlineData("user", "128 --use-aes=n")]
		[InlineData("user", "40")]
		[InlineData("none", null)]
		public void DecryptedAndReencryptedFileOpensWithTheNewPassword(string password, string encryption)
		{
			string saved = TempFile(".pdf");

			// The same arguments as in every other call here re-encrypt the file with user
			// password "new" under the Standard handler.
			PDFFile.Load(MakePdf(encryption)).Decrypt(password).Encrypt("new", -3084, "Standard").Save(saved);

			Assert.Equal(mText, PageText(saved, "new"));
			using (PdfDocument document = PdfDocument.Open(saved, new ParsingOptions() { Password = "new" }))
			{
				// The title needs its escaped parentheses and backslash decrypted and re-encrypted
				// unchanged, or PdfPig reads a different string.
				Assert.Equal("Title (with) \\ parentheses", document.Information.Title);
			}
			// The old user password must no longer open the file; any exception type from PdfPig
			// is accepted.
			Assert.ThrowsAny<Exception>(() => PageText(saved, "user"));
		}

		[Fact]
		public void ParsingReachesTheEndOfAPaddedFile()
		{
			string path = MakePdf("128 --use-aes=y"), saved = TempFile(".pdf");
			// Four NUL bytes after the final %%EOF leave the parser with trailing data that is not
			// PDF.
			File.AppendAllText(path, "\0\0\0\0");

			// Running on a task with a 10-second wait makes a parser that loops at the padded end
			// fail the test rather than hang the run.
			Task<PDFType> type = Task.Run(() => PDFParser.CheckPDFForType(path));
			Assert.True(type.Wait(10000));
			// A /Standard filter is ordinary encryption, so the type stays Normal despite the
			// padding.
			Assert.Equal(PDFType.Normal, type.Result);
			// The whole chain gets the same time limit, since a loop in Load or Save would hang
			// just as well.
			Assert.True(Task.Run(() => PDFFile.Load(path).Decrypt("user").Encrypt("new", -3084, "Standard").Save(saved)).Wait(10000));
			Assert.Equal(mText, PageText(saved, "new"));
		}

		[Fact]
		public void WrongPasswordIsRefused()
		{
			PDFFile file = PDFFile.Load(MakePdf("128 --use-aes=y"));

			// A wrong password is rejected by Decrypt itself with this specific exception type,
			// not later at Save.
			Assert.Throws<UnauthorizedAccessException>(() => file.Decrypt("wrong"));
		}

		/// <summary>
		/// Cases: no /Encrypt; an indirect /Standard dictionary; an indirect /ESDNow filter; an
		/// inline dictionary marked /Talsatec true; an ESDNow case with CRLF line ends and an xref
		/// table; and "BOOK" content that only the .dpt extension makes Dedidcon.
		/// </summary>
		[Theory]
		[InlineData("%PDF-1.4\ntrailer\n<< /Size 1 >>", ".pdf", PDFType.Normal)]
		[InlineData("%PDF-1.4\n1 0 obj\n<< /Filter /Standard /V 4 >>\nendobj\ntrailer\n<< /Encrypt 1 0 R >>", ".pdf", PDFType.Normal)]
		[InlineData("%PDF-1.4\n1 0 obj\n<< /Filter /ESDNow /V 4 >>\nendobj\ntrailer\n<< /Encrypt 1 0 R >>", ".pdf", PDFType.ESDNow)]
		[InlineData("%PDF-1.4\ntrailer\n<< /Encrypt << /Filter /Standard /Talsatec true >> >>", ".pdf", PDFType.Talsatec)]
		[InlineData("%PDF-1.4\r\nxref\r\n0 1\r\n0000000000 65535 f\r\ntrailer\r\n<< /Encrypt << /Filter /ESDNow >> >>", ".pdf", PDFType.ESDNow)]
		[InlineData("BOOK", ".dpt", PDFType.Dedidcon)]
		[InlineData("BOOK", ".txt", PDFType.Normal)]
		public void CheckPDFForTypeTellsTheTypesApart(string content, string extension, PDFType expected)
		{
			string path = TempFile(extension);
			// Every case gets a closing %%EOF, as a real file would have.
			File.WriteAllText(path, content + "\n%%EOF\n");

			Assert.Equal(expected, PDFParser.CheckPDFForType(path));
			// PDFIsProtected must agree with the type: true exactly when CheckPDFForType finds
			// anything but Normal.
			Assert.Equal(expected != PDFType.Normal, PDFParser.PDFIsProtected(path));
		}

		/// <summary>
		/// Output writes "&lt;&lt;" followed by one key/value pair per line. It drops padding in
		/// arrays and strips whitespace from hex strings. It keeps escaped and nested parentheses,
		/// and writes stream data between CRLF line ends. An indirect /Length is replaced by the
		/// byte count found by scanning to endstream.
		/// </summary>
		[Theory]
		[InlineData("<</Type/Page/Kids[ 1 0 R 2 0 R ]/Count 2>>", "<</Type /Page\n/Kids [1 0 R 2 0 R]\n/Count 2\n>>")]
		[InlineData("<< /Length 3 /Filter /FlateDecode >>\r\nstream\r\nabc\r\nendstream", "<</Length 3\n/Filter /FlateDecode\n>>\nstream\r\nabc\r\nendstream")]
		[InlineData("12 0 obj\n<< /A (x\\)y) /B <41> >>\nendobj", "12 0 obj\n<</A (x\\)y)\n/B <41>\n>>\nendobj\n")]
		[InlineData("<< /A (x (y) z) >>", "<</A (x (y) z)\n>>")]
		[InlineData("<< /B <41 42\n43> >>", "<</B <414243>\n>>")]
		[InlineData("<< /Length 9 0 R >>\r\nstream\r\nabc\r\nendstream", "<</Length 3\n>>\nstream\r\nabc\r\nendstream")]
		public void ObjectIsParsedAndSaved(string input, string expected)
		{
			MemoryStream output = new MemoryStream();

			// The peeks of the object classes need the bytes that follow an object in a file.
			PDFObject.ParseNextObject(new MemoryStream(Encoding.ASCII.GetBytes(input + "\n%%EOF\n"))).Save(output);

			Assert.Equal(expected, Encoding.ASCII.GetString(output.ToArray()));
		}

		[Fact]
		public void StreamEndingAcrossTwoReadsIsFound()
		{
			string data = new string('x', 1018);
			MemoryStream output = new MemoryStream();

			// "endstream" starts 1019 bytes into the data, across the parser's 1024-byte reads.
			Assert.True(Task.Run(() => PDFObject.ParseNextObject(new MemoryStream(Encoding.ASCII.GetBytes("<< /Length 9 0 R >>\nstream\n" + data + "\nendstream\n%%EOF\n"))).Save(output)).Wait(10000));
			// The indirect /Length becomes 1018 because the newline before endstream is not
			// counted as data; the output also switches the line ends around the data to CRLF.
			Assert.Equal("<</Length 1018\n>>\nstream\r\n" + data + "\r\nendstream", Encoding.ASCII.GetString(output.ToArray()));
		}

		[Fact]
		public void IndirectObjectEncryptsWithTheKeyOfTheObject()
		{
			// A fixed 16-byte key, bytes 1 to 16, keeps the expected per-object key reproducible.
			byte[] key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
			// Object 258, generation 1, holds a literal string whose octal escape \143 is 'c', so
			// the plain text is "secret".
			IndirectObject obj = (IndirectObject)PDFObject.ParseNextObject(new MemoryStream(Encoding.ASCII.GetBytes("258 1 obj (se\\143ret) endobj")));

			// Encrypt on an indirect object derives the key from this object's number and
			// generation before encrypting its string value.
			obj.Encrypt(key);

			// PDF reference, algorithm 1 with AESV2: MD5 of the key, the object number (3 bytes), the generation (2 bytes) and "sAlT"
			byte[] data = LiteralStringObject.UnEscapeByteString(((LiteralStringObject)obj.Value).Bytes);
			// 258 is 1*256 + 2, so its low three bytes are 2, 1, 0; generation 1 gives 1, 0.
			byte[] objectKey = MD5.Create().ComputeHash(key.Concat(new byte[] { 2, 1, 0, 1, 0 }).Concat(Encoding.ASCII.GetBytes("sAlT")).ToArray());
			// The first 16 bytes of the encrypted string are the AES-CBC IV; the rest is
			// ciphertext, unpadded by the decryptor's default PKCS7 mode.
			byte[] plain = Aes.Create().CreateDecryptor(objectKey, data.Take(16).ToArray()).TransformFinalBlock(data, 16, data.Length - 16);
			Assert.Equal("secret", Encoding.ASCII.GetString(plain));
		}

		/// <summary>
		/// AES-128 from qpdf is revision 4 with a 16-byte key; 40-bit RC4 is revision 2 with a
		/// 5-byte key.
		/// </summary>
		[Theory]
		[InlineData("128 --use-aes=y", 4, 16)]
		[InlineData("40", 2, 5)]
		public void OwnerAndUserKeysMatchQpdf(string encryption, int revision, int length)
		{
			string path = MakePdf(encryption);
			PDFFile file = PDFFile.Load(path);
			IndirectObject holder;
			// The /Encrypt dictionary is read from the trailer; holder receives the indirect
			// object containing it and is unused here.
			DictionaryObject encrypt = file.GetEncryptDictionary(out holder);
			byte[] o = ((HexadecimalStringObject)encrypt["O"]).Bytes, u = ((HexadecimalStringObject)encrypt["U"]).Bytes;
			// Code page 1252 maps each byte to one character, so the regex can find the first /ID
			// hex string in the raw file.
			string id = System.Text.RegularExpressions.Regex.Match(File.ReadAllText(path, Encoding.GetEncoding(1252)), @"/ID\s*\[\s*<(\w+)>").Groups[1].Value;
			byte[] user = Encoding.ASCII.GetBytes("user");
			// /P is a signed 32-bit permission value, so it is cast to int before being passed to
			// the key computation.
			int p = (int)((NumericObject)encrypt["P"]).Value;

			// The file key comes from the user password padded to 32 bytes, then /O, /P and the
			// first ID, cut to the key length for the revision.
			byte[] key = PDFFile.ComputeFileKey(user, o, p, new HexadecimalStringObject() { Value = id }.Bytes, length, revision);

			// /O depends only on the two passwords, the key length and the revision, so
			// recomputing it must reproduce qpdf's bytes.
			Assert.Equal(o, PDFFile.ComputeOwnerKey(Encoding.ASCII.GetBytes("owner"), user, length, revision));
			// Revision 2 defines all 32 bytes of /U; from revision 3 on, only the first 16 are a
			// hash and the rest is arbitrary, so only those are compared.
			Assert.Equal(u.Take(revision == 2 ? 32 : 16), PDFFile.ComputeUserKey(key, new HexadecimalStringObject() { Value = id }.Bytes, revision).Take(revision == 2 ? 32 : 16));
		}

		[Fact]
		public void EveryStepReportsProgressAndCompletion()
		{
			List<TaskEventArgs> events = new List<TaskEventArgs>();
			// TaskProgress is static, so the handler is removed in finally to keep these events
			// from reaching other tests.
			EventHandler<TaskEventArgs> handler = (sender, e) => events.Add(e);
			PDFFile.TaskProgress += handler;
			try
			{
				PDFFile.Load(MakePdf("128 --use-aes=y")).Decrypt("user").Encrypt("new", -3084, "Standard").Save(TempFile(".pdf"));
			}
			finally
			{
				PDFFile.TaskProgress -= handler;
			}

			// One Complete event per step (load, decrypt, encrypt, save), the last being final,
			// plus at least one partial report, with every progress value in [0, 1].
			Assert.Equal(4, events.Count(e => e.Complete));
			Assert.True(events.Last().Complete);
			Assert.True(events.Count > 4);
			Assert.All(events, e => Assert.InRange(e.Progress, 0, 1));
		}
	}
}
