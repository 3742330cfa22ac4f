/*
 * Tests the reader's protected content: PDFs encrypted by CalvaFen with a Talsatec mark or under
 * the ESDNow handler, and zip books made of book.json plus PDFs with an expiry and an optional
 * validation URL. MainForm runs in process, and Watch, a polling timer, records and closes message
 * boxes and hands other windows to a per-test answer. Tests use fixed temp paths, a registry key
 * under HKCU and a private static purchase field. Those shared states make order matter within a
 * test, and the purchase field is reset in finally. Book, BookReader, Crypto and the progress
 * handler are also exercised directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using AxPDFXCviewAxLib;
using CalvaFen;
using Microsoft.Win32;
using Talsatec.BookReader;
using Xunit;

namespace Tests
{
    public class ProtectedTests
    {
        /// <summary>
        /// Built once; book containers copy it as their unencrypted second part.
        /// </summary>
        static readonly string Pdf = Reader.MakePdf("protected.pdf", new[] { "A protected page." }, new[] { "Second page." });

        /// <summary>
        /// Encrypts the test PDF with CalvaFen under the given handler name; a Talsatec file also gets
        /// its mark, /Talsatec true in /Encrypt.
        /// </summary>
        static string Encrypted(string path, string password, string handler, bool mark = false)
        {
            // The handler name is passed straight to Encrypt as its third argument.
            PDFFile file = PDFFile.Load(Pdf).Encrypt(password, -3084, handler);
            if (mark)
            {
                IndirectObject holder;
                // /Talsatec true in /Encrypt is the key that gives the Talsatec type in the
                // CalvaFen type-detection test.
                file.GetEncryptDictionary(out holder)["Talsatec"] = new BooleanObject { Value = true };
            }
            // Targets sit in subfolders of the temp directory, which may not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            file.Save(path);
            return path;
        }

        /// <summary>
        /// A book container expiring in the given number of days: book.json and two PDFs, the first
        /// encrypted with the book's UserPassword.
        /// </summary>
        static string MakeBook(string name, int days, string url = null)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            // ZipArchiveMode.Create refuses an existing file, so any earlier container is removed
            // first.
            File.Delete(path);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("book.json").Open()))
                {
                    // The expiry is today plus days in yyyy-MM-dd; ValidationUrl is JSON null
                    // unless a server address is given.
                    writer.Write("{\"ExpirationDate\":\"" + DateTime.Today.AddDays(days).ToString("yyyy-MM-dd") + "\",\"ValidationUrl\":"
                        + (url == null ? "null" : "\"" + url + "\"") + ",\"UserPassword\":\"book password\",\"EndUserName\":\"Reader\","
                        + "\"OrderId\":\"7\",\"EndUserId\":\"11\",\"CollectionReferenceId\":\"13\",\"Files\":[\"part1.pdf\",\"part2.pdf\"]}");
                }
                // Only part1 is encrypted, with the book's UserPassword; part2 is the plain PDF.
                zip.CreateEntryFromFile(Encrypted(Path.Combine(Path.GetTempPath(), "book-part", "part1.pdf"), "book password", "Standard"), "part1.pdf");
                zip.CreateEntryFromFile(Pdf, "part2.pdf");
            }
            // Names starting "stored" are rebuilt with uncompressed entries to test that reading
            // stored zips also works.
            if (name.StartsWith("stored"))
            {
                // The same entries stored uncompressed, as zip -0 writes them.
                string folder = Path.Combine(Path.GetTempPath(), "stored-book");
                Directory.CreateDirectory(folder);
                ZipFile.ExtractToDirectory(path, folder);
                File.Delete(path);
                // -m moves the files into the zip, emptying the folder so a later extraction there
                // does not collide; the working folder keeps entry names free of paths.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("zip", "-0 -q -m " + path + " book.json part1.pdf part2.pdf") { UseShellExecute = false, WorkingDirectory = folder }).WaitForExit();
            }
            return path;
        }

        /// <summary>
        /// A licence server address that refuses: a port on 127.0.0.1 nothing listens on.
        /// </summary>
        static string ClosedPort()
        {
            // Port 0 lets the system pick a free port; stopping the listener leaves that port
            // closed, so a request to it is refused.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port + "/validate";
        }

        /// <summary>
        /// Answers the windows the reader opens over the main window: message boxes are read and
        /// closed, any other window goes to answer.
        /// </summary>
        static Timer Watch(List<string> messages, Action<Form> answer = null)
        {
            // Every 200 ms, visible windows other than the main form and the progress form are
            // checked.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The window list is copied first because closing a window changes
                // Application.OpenForms during the loop.
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !(f is MainForm) && !(f is Progress)).ToList())
                {
                    if (open.GetType().Name == "MessageBoxForm")
                    {
                        // The message box window is recognised by its class name, and its text is
                        // read by reflection from a private field.
                        messages.Add((string)open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(open));
                        open.Close();
                    }
                    else if (answer != null)
                    {
                        answer(open);
                    }
                }
            };
            timer.Start();
            // Returned so the caller can dispose of it, which stops the polling.
            return timer;
        }

        static List<Control> All(Control control)
        {
            // The control itself comes first, followed by all its descendants depth-first.
            List<Control> all = new List<Control> { control };
            foreach (Control child in control.Controls)
            {
                all.AddRange(All(child));
            }
            return all;
        }

        static void PumpUntil(Func<bool> done)
        {
            // At most 100 rounds of 100 ms, about 10 seconds, ending as soon as done returns true.
            for (int i = 0; i < 100 && !done(); i++)
            {
                Reader.Pump(100);
            }
        }

        /// <summary>
        /// An empty key, a wrong key, and null, which means cancelling the key dialog at once.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("WRONG-KEY-0000")]
        [InlineData(null)]
        public void TalsatecFileAsksForAKeyWhoseActivationStopsAtTheHardwareQuery(string key)
        {
            // A Talsatec-marked file whose password is not stored, so opening it must prompt for a
            // key.
            string path = Encrypted(Path.Combine(Path.GetTempPath(), "talsatec", "marked.pdf"), "unknown", "Standard", true);
            List<string> messages = new List<string>();
            WebRequest request = null;
            bool okEnabled = true;
            int ticks = 0;
            using (Watch(messages, dialog =>
            {
                ticks++;
                // With a key given, the first tick fills it in and presses OK; the dialog stays
                // open while activation runs.
                if (ticks == 1 && key != null)
                {
                    Reader.Get<TextBox>(dialog, "mKeyTextBox").Text = key;
                    Reader.Get<Button>(dialog, "mOkButton").PerformClick();
                }
                else if (ticks == 1 || ticks == 8)
                {
                    request = Reader.Get<WebRequest>(dialog, "mActivateRequest");
                    okEnabled = Reader.Get<Button>(dialog, "mOkButton").Enabled;
                    Reader.Get<Button>(dialog, key == null ? "mCancelButton" : "mCancelActivationButton").PerformClick();
                }
            }))
            using (MainForm form = Reader.Open(path))
            {
                Reader.Pump(500);
                // Ticks stop once the dialog closes, so the count shows it closed right after the
                // cancel.
                Assert.Equal(key == null ? 1 : 8, ticks);
                // No web request exists by the time of the cancel.
                Assert.Null(request);
                // OK stays disabled during activation and enabled only when nothing was submitted.
                Assert.Equal(key == null, okEnabled);
                Assert.Empty(messages);
                Assert.False(Reader.Get<bool>(form, "mHasFile"));
                // The registry value is named after the file, "marked", and no password may have
                // been stored for it.
                Assert.Null(Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Talsatec Software\TalsatecBook\ceb").GetValue("marked"));
            }
        }

        [Fact]
        public void TalsatecFileWithAStoredPasswordOpensReadsAndTurnsPages()
        {
            string path = Encrypted(Path.Combine(Path.GetTempPath(), "talsatec", "stored.pdf"), "stored key", "Standard", true);
            // A value named after the file, "stored", holds its password, so it opens with no key
            // dialog.
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Talsatec Software\TalsatecBook\ceb").SetValue("stored", "stored key");
            using (MainForm form = Reader.Open(path))
            {
                Reader.Get<Button>(form, "mNextPageBtn").PerformClick();
                Reader.Pump(1500);
                // The captured output must contain the second page's text, so reading starts on
                // the page turned to.
                string said = Reader.Output(() => { Reader.Get<Button>(form, "mPlayBtn").PerformClick(); Reader.Pump(300); });
                Assert.Contains(": Second page.", said);
            }
        }

        [Fact]
        public void EsdNowFileIsRefusedUnpaidAndConvertedOnceWhenPaid()
        {
            // A 32-character ASCII password, the length the 92-character stored value in the
            // Crypto test corresponds to.
            string password = "PURCHASED-ESDNOW-PASSWORD-32-BYT";
            string path = Encrypted(Path.Combine(Path.GetTempPath(), "esdnow", "esdnow-book.pdf"), password, "ESDNow");
            // Conversion writes a copy into the temp root and a second file beside it without
            // extension; both are deleted so the test starts unconverted.
            string converted = Path.Combine(Path.GetTempPath(), "esdnow-book.pdf");
            string stored = Path.ChangeExtension(converted, null);
            File.Delete(converted);
            File.Delete(stored);
            List<string> messages = new List<string>();
            // A private static field read by the ESDNow code; null means not purchased.
            FieldInfo purchase = typeof(MainForm).Assembly.GetType("ACAPI20.ESDNow").GetField("mPurchasedPassword", BindingFlags.Static | BindingFlags.NonPublic);
            using (Watch(messages))
            {
                using (MainForm form = Reader.Open(path))
                {
                    // Without a purchase the single message is "Not activated" and nothing is
                    // converted.
                    Assert.Equal(new[] { "Not activated" }, messages);
                    Assert.False(File.Exists(converted));
                }
                // Setting the field acts as a purchase with the file's own password.
                purchase.SetValue(null, Encoding.ASCII.GetBytes(password));
                try
                {
                    List<string> titles = new List<string>();
                    using (MainForm form = Reader.Open(null))
                    {
                        Progress progress = Reader.Get<Progress>(form, "frmProgress");
                        // Every title the progress window takes is recorded to check the order of
                        // steps.
                        progress.TextChanged += (s, e) => titles.Add(progress.Text);
                        Reader.Call(form, "HandleFile", path);
                        PumpUntil(() => Reader.Get<bool>(form, "mHasFile"));
                        // Building, Converting, Saving and Opening in order, and back to Building
                        // once the load is done, as the progress test below traces.
                        Assert.Equal(new[] { "Building", "Converting", "Saving", "Opening", "Building" }, titles);
                        Assert.Equal("Talsatec BookReader - esdnow-book", form.Text);
                        // 92 characters is what Crypto.EncryptStringAES gives for a 32-character
                        // text in the Crypto test.
                        Assert.Equal(92, new FileInfo(stored).Length);

                        // A plain document opened next saves to its own file, not over the book.
                        byte[] bookBytes = File.ReadAllBytes(path);
                        string plain = Reader.MakePdf("esdnow-plain.pdf", new[] { "A plain page." });
                        Reader.Call(form, "HandleFile", plain);
                        // The plain file is deleted after opening, so its reappearance proves Save
                        // wrote to the plain document's path and left the book untouched.
                        File.Delete(plain);
                        Reader.Pump(500);
                        Reader.Get<ToolStripMenuItem>(form, "mMenuFileSave").PerformClick();
                        Assert.True(File.Exists(plain));
                        Assert.Equal(bookBytes, File.ReadAllBytes(path));
                    }
                    // With the converted files in place, opening the book again succeeds at once.
                    using (MainForm form = Reader.Open(path))
                    {
                        Assert.True(Reader.Get<bool>(form, "mHasFile"));
                        Assert.Equal("Talsatec BookReader - esdnow-book", form.Text);
                    }

                    // A purchase whose password does not open the file: the error is shown, the
                    // progress closed, and no document opened.
                    purchase.SetValue(null, Encoding.ASCII.GetBytes("ANOTHER-ESDNOW-PASSWORD-32-BYTES"));
                    // Without the converted files, conversion runs again with the wrong purchased
                    // password.
                    File.Delete(converted);
                    File.Delete(stored);
                    using (MainForm form = Reader.Open(path))
                    {
                        // Waits for the second message, the password error.
                        PumpUntil(() => messages.Count > 1);
                        Assert.False(Reader.Get<Progress>(form, "frmProgress").Visible);
                        Assert.False(Reader.Get<bool>(form, "mHasFile"));
                    }
                }
                finally
                {
                    // The static field would otherwise stay set for other tests.
                    purchase.SetValue(null, null);
                }
                // Across the whole test exactly two messages appeared, in this order.
                Assert.Equal(new[] { "Not activated", "The password is wrong." }, messages);
            }
        }

        /// <summary>
        /// Cases: a valid book, the same stored uncompressed, one expired a day ago, one whose
        /// server refuses, a container cut to 200 bytes that may give any message, and a .zip name
        /// that opens nothing silently.
        /// </summary>
        [Theory]
        [InlineData("valid.dpt", 30, false, null)]
        [InlineData("stored.dpt", 30, false, null)]
        [InlineData("expired.ssp", -1, false, "The book has expired.")]
        [InlineData("refused.spf", 30, true, "The book could not be validated: ")]
        [InlineData("damaged.cpf", 30, false, "")]
        [InlineData("misnamed.zip", 30, false, null)]
        public void BookOpensOnlyWhileValidAndValidated(string name, int days, bool server, string message)
        {
            string path = MakeBook(name, days, server ? ClosedPort() : null);
            if (name.StartsWith("damaged"))
            {
                // Keeps the first 200 bytes so the zip directory at the end is lost.
                File.WriteAllBytes(path, File.ReadAllBytes(path).Take(200).ToArray());
            }
            List<string> messages = new List<string>();
            using (Watch(messages))
            using (MainForm form = Reader.Open(path))
            {
                // Waits until either a document is open or a message has appeared.
                PumpUntil(() => Reader.Get<bool>(form, "mHasFile") || messages.Count > 0);
                Reader.Pump(500);
                int documents;
                Reader.Get<AxCoPDFXCview>(form, "mPdfView").GetDocumentsCount(out documents);
                // Only the .dpt names open a document; every other extension leaves the viewer
                // empty.
                Assert.Equal(name.EndsWith(".dpt") ? 1 : 0, documents);
                Assert.Equal(message == null ? 0 : 1, messages.Count);
                Assert.True(message == null || messages[0].StartsWith(message));
                if (name.EndsWith(".dpt"))
                {
                    string title = Path.GetFileNameWithoutExtension(name);
                    Assert.Equal("Talsatec BookReader - " + title, form.Text);
                    // The container is unpacked into a temp folder named after the book, and the
                    // first listed file is the one shown.
                    Assert.Equal(Path.Combine(Path.GetTempPath(), title, "part1.pdf"), Reader.Get<Book>(form, "currentBook").VirtPath);
                }
            }
        }

        [Fact]
        public void ProtectedBookRefusesSavingAndKeepsExportAndPrintToTheCurrentPage()
        {
            // The Save As path has no extension; the reader appends .spf.
            string spf = Path.Combine(Path.GetTempPath(), "copy"), tif = Path.Combine(Path.GetTempPath(), "page.tif");
            File.Delete(spf + ".spf");
            File.Delete(tif);
            string book = MakeBook("protected-book.dpt", 30);
            List<string> messages = new List<string>(), filters = new List<string>();
            // The first save dialog gets the .spf path and the second the .tif path; each dialog's
            // combo texts are recorded to check the filters offered.
            Timer watch = Watch(messages, dialog =>
            {
                List<Control> all = All(dialog);
                Button save = all.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
                if (save != null)
                {
                    filters.Add(string.Join("|", all.OfType<ComboBox>().Select(c => c.Text)));
                    all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = filters.Count == 1 ? spf : tif;
                    save.PerformClick();
                }
            });
            // Not in a using block; the form and the watch timer are disposed at the end.
            MainForm form = Reader.Open(book);
            AxCoPDFXCview view = Reader.Get<AxCoPDFXCview>(form, "mPdfView");
            PumpUntil(() => Reader.Get<bool>(form, "mHasFile"));
            Reader.Pump(500);
            // The viewer denies printing and saving and turns off the Copy command for a protected
            // book.
            Assert.Equal(1, Reader.Property(form, "General.DenyAllPrintOperations"));
            Assert.Equal(1, Reader.Property(form, "General.DenyAllSaveOperations"));
            Assert.Equal(0, Reader.Property(form, "Commands[\"Copy\"].State"));
            Assert.False(Reader.Get<ToolStripMenuItem>(form, "mMenuFileSave").Enabled);
            Assert.False(Reader.Get<ToolStripMenuItem>(form, "mMenuFileSaveas").Enabled);

            // The handler is called directly since its menu item is disabled; it records the
            // chosen path yet writes no file.
            Reader.Call(form, "mMenuFileSaveas_Click", null, EventArgs.Empty);
            Assert.Equal(spf + ".spf", Reader.Get<string>(form, "mFilePath"));
            Assert.False(File.Exists(spf + ".spf"));

            Reader.Get<ToolStripMenuItem>(form, "mMenuExportSubToImage").PerformClick();
            // Waits until the exported image exists and is not empty.
            PumpUntil(() => File.Exists(tif) && new FileInfo(tif).Length > 0);
            Reader.Pump(500);
            Assert.Contains("*.tif", filters[1]);
            // The export range is "1", the current page only.
            Assert.Equal("1", Reader.Property(form, "Export.Image.RangeText"));
            using (Bitmap image = new Bitmap(tif))
            {
                Assert.Equal(ImageFormat.Tiff.Guid, image.RawFormat.Guid);
                Color pixel = image.GetPixel(image.Width / 2, image.Height / 2);
                // The centre pixel has equal red, green and blue, a grey shade.
                Assert.True(pixel.R == pixel.G && pixel.G == pixel.B);
            }

            string output = Reader.Output(() => Reader.Get<ToolStripMenuItem>(form, "mMenuFilePrint").PerformClick());
            // Printing is limited to page "1", and afterwards the deny-print setting is back at 1.
            Assert.Contains("pages \"1\"", output);
            Assert.Equal(1, Reader.Property(form, "General.DenyAllPrintOperations"));

            // Annotations: exported through the viewer's JavaScript when a changed document
            // closes, imported again when it opens and the file exists.
            int id = Reader.Get<int>(form, "mDocId");
            // Marking the document as modified makes closing it export annotations.
            view.SetDocumentProperty(id, "Modified", 1);
            output = Reader.Output(() => { view.CloseDocument(id); Reader.Pump(500); });
            string folder = Reader.Get<string>(form, "mAnnotationsDirectory");
            Assert.Contains("this.exportAsFDF(true, true, null, true, \"" + folder + "/annotations_", output);
            // Exactly one message box has appeared by this point.
            Assert.Single(messages);
            // The file name uses GetHashString of the book title, so the reader finds an existing
            // annotation file when it reopens the book.
            File.WriteAllText(folder + "/annotations_" + typeof(MainForm).GetMethod("GetHashString", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "protected-book" }) + ".fdf", "");
            // Reopening the book gives a new document id; the wait ends when mDocId changes.
            output = Reader.Output(() => { Reader.Call(form, "HandleFile", book); PumpUntil(() => Reader.Get<int>(form, "mDocId") != id); Reader.Pump(500); });
            Assert.Contains("this.importAnFDF(\"" + folder + "/annotations_", output);
            form.Dispose();
            watch.Dispose();
        }

        [Theory]
        [InlineData(30, false, null)]
        [InlineData(0, false, null)]
        [InlineData(-1, false, "The book has expired.")]
        [InlineData(30, true, "The book could not be validated: ")]
        public void BookIsValidUntilItsExpiryAndOnlyWithTheServersConsent(int days, bool server, string error)
        {
            // The book is built directly, with no container, with either no validation URL or a
            // closed port.
            Book book = new Book("book.dpt") { ExpirationDate = DateTime.Today.AddDays(days).ToString("yyyy-MM-dd"), ValidationUrl = server ? ClosedPort() : null };
            List<string> errors = new List<string>();
            BookValidationError handler = errors.Add;
            BookReader.BookValidationErrorCall += handler;
            try
            {
                BookReader.ValidateBook(book);
            }
            finally
            {
                BookReader.BookValidationErrorCall -= handler;
            }
            // Valid exactly when no error was raised; an expiry of today (0 days) is still valid.
            Assert.Equal(error == null, book.Valid);
            Assert.Equal(error == null ? 0 : 1, errors.Count);
            Assert.True(error == null || errors[0].StartsWith(error));
        }

        [Fact]
        public void ContainerIsReadInFourStagesIntoVirtualFiles()
        {
            List<BookProgressStage> stages = new List<BookProgressStage>();
            // The method group subscribes the list to the static event; it is removed in finally.
            BookProgress handler = stages.Add;
            BookReader.BookProgressCall += handler;
            Book book;
            try
            {
                // The book expires tomorrow and has no validation URL, so validation passes.
                book = BookReader.OpenProtectedFile(MakeBook("read.cpf", 1));
            }
            finally
            {
                BookReader.BookProgressCall -= handler;
            }
            string folder = Path.Combine(Path.GetTempPath(), "read");
            Assert.True(book.Valid);
            // The four stages arrive once each in this order.
            Assert.Equal(new[] { BookProgressStage.Opened, BookProgressStage.Read, BookProgressStage.Validated, BookProgressStage.Extracted }, stages.ToArray());
            Assert.Equal("book password", book.UserPassword);
            Assert.Equal("13", book.CollectionReferenceId);
            Assert.Equal(Path.Combine(folder, "part1.pdf"), book.VirtPath);
            // The map keys follow the order of Files in book.json.
            Assert.Equal(new[] { "part1.pdf", "part2.pdf" }, book.PDFFileMaps.Keys);
            // part2 was stored unencrypted, so its extracted bytes equal the source PDF.
            Assert.Equal(File.ReadAllBytes(Pdf), File.ReadAllBytes(book.PDFFileMaps["part2.pdf"]));
        }

        /// <summary>
        /// The empty text and a 14-character text both give 48 characters and 32 characters give
        /// 92, so the length grows in steps rather than per character.
        /// </summary>
        [Theory]
        [InlineData("ABCDEFGHIJKLMNOPQRSTUVWXYABCDEFG", 92)]
        [InlineData("", 48)]
        [InlineData("mot de passe é", 48)]
        public void CryptoReadsBackWhatItStored(string text, int length)
        {
            string stored = Crypto.EncryptStringAES(text);
            Assert.Equal(length, stored.Length);
            Assert.Equal(text, Crypto.DecryptStringAES(stored));
        }

        [Fact]
        public void ProgressTitleFollowsTheCompletedOperations()
        {
            using (MainForm form = Reader.Open(null))
            {
                List<string> titles = new List<string>();
                // Each event is followed by reading the title: half-way events leave it alone and
                // each completion advances it.
                foreach (bool complete in new[] { false, true, false, true, false, true, false, true })
                {
                    Reader.Call(form, "PDFFile_TaskProgress", null, new TaskEventArgs(complete ? 1 : 0.5, complete));
                    titles.Add(Reader.Get<Progress>(form, "frmProgress").Text);
                }
                // Trace: zero completions give Building, then Converting, Saving and Opening, and
                // the fourth completion returns to Building.
                Assert.Equal(new[] { "Building", "Converting", "Converting", "Saving", "Saving", "Opening", "Opening", "Building" }, titles);
                // After the fourth completion the load timer is running.
                Assert.True(Reader.Get<Timer>(form, "tmrLoad").Enabled);
            }
        }

        [Fact]
        public void DocumentInfoIsFoundByItsIdWhateverItsPathAndFlags()
        {
            HashSet<PDFInstanceInfo> opened = new HashSet<PDFInstanceInfo> { new PDFInstanceInfo("book.pdf", 3) };
            // Equality and hashing use only the id, 3, so a different path with both flags set is
            // still found in the set.
            Assert.Contains(new PDFInstanceInfo("copy.pdf", 3) { Modified = true, IsProtected = true }, opened);
        }
    }
}
