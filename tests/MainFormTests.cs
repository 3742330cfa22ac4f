/*
 * Drives the reader's MainForm in process through the Reader helper. The tests use it to open a
 * form, read members by name, call non-public methods, send keys, pump messages and generate PDFs.
 * One test launches BookReader.exe under mono instead. Tests cover opening files from the command
 * line, the menu, Ctrl+O and drag-and-drop, and page navigation. Others cover recovery from
 * missing or damaged files, language-code folding and I18N lookups. The rest test the
 * BinaryUtility, IniFile and Language helpers. File dialogs are answered by a WinForms timer that
 * ticks while the dialog's modal loop pumps messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AxPDFXCviewAxLib;
using Talsatec.BookReader;
using Xunit;
using Lang = Talsatec.Internationalisation.Language;

namespace Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// Static and built once per test class; the first page has two sentences and the second
        /// one.
        /// </summary>
        static readonly string TwoPages = Reader.MakePdf("two-pages.pdf", new[] { "First page. It has two sentences." }, new[] { "Second page." });

        /// <summary>
        /// Calls the form's handler directly with the viewer control as sender, as the viewer would
        /// raise the event.
        /// </summary>
        static void Notify(MainForm form, int type, string name)
        {
            AxCoPDFXCview view = Reader.Get<AxCoPDFXCview>(form, "mPdfView");
            Reader.Call(form, "pdfMain_OnEvent", view, new _IPDFXCviewEvents_OnEventEvent(type, name));
        }

        /// <summary>
        /// The index is zero-based: after one step forward from the first page it reads 1.
        /// </summary>
        static int CurrentPage(MainForm form)
        {
            return (int)Reader.Call(form, "CurrentPageIndex");
        }

        [Fact]
        public void StartRepairsSettingsAndEndsAtTheTrialCheck()
        {
            // The settings file lives under XDG_DATA_HOME in a folder named after the assembly and
            // version.
            string config = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Talsatec BookReader_evidencehere", "1.0.0.0", "user.config");
            Directory.CreateDirectory(Path.GetDirectoryName(config));
            // An unclosed XML fragment makes the saved settings unreadable at start-up.
            File.WriteAllText(config, "<configuration><userSettings>");
            // The file path is quoted because it is passed in a single argument string.
            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo("mono", "BookReader.exe \"" + TwoPages + "\"");
            start.UseShellExecute = false;
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
            {
                // The main window would keep the process in Application.Run.
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
                // A zero exit code with the config gone shows that start-up removed the unreadable
                // settings instead of failing on them.
                Assert.False(File.Exists(config));
            }
        }

        [Fact]
        public void OpensAFileGivenOnTheCommandLine()
        {
            using (MainForm form = Reader.Open(TwoPages))
            {
                // The caption is the product name, " - ", and the file name without extension.
                Assert.Equal("Talsatec BookReader - two-pages", form.Text);
                Assert.Equal("&File", Reader.Get<ToolStripMenuItem>(form, "mMenuFile").Text);
                // The page box is one-based while the label shows the total count.
                Assert.Equal("1", Reader.Get<TextBox>(form, "mGoToPageTxt").Text);
                Assert.Equal("/ 2", Reader.Get<Label>(form, "lblPageCount").Text);
                Assert.True(Reader.Get<Button>(form, "mPlayBtn").Enabled);
            }
        }

        /// <summary>
        /// Answers the next file dialog that comes up with the given path, as a user would type it.
        /// </summary>
        static void AnswerFileDialog(string path)
        {
            // Polls every 200 ms; the ticks run on the UI thread inside the dialog's modal loop,
            // so the dialog can be filled in while it blocks the caller.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                List<Control> all = new List<Control>();
                Action<Control> walk = null;
                walk = c => { all.Add(c); foreach (Control child in c.Controls) walk(child); };
                // Only visible windows other than the main form are searched, so the dialog's
                // controls are found however deeply nested.
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !(f is MainForm)))
                {
                    walk(open);
                }
                // The mnemonic '&' is removed before comparing, and until a button reads "Open"
                // the tick returns and polling continues.
                Button openButton = all.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Open");
                if (openButton == null)
                {
                    return;
                }
                // Stopping before the click keeps a later tick from answering some other dialog.
                timer.Stop();
                // The editable combo box is the file-name field; the filter combo boxes use
                // DropDownList.
                all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                openButton.PerformClick();
            };
            timer.Start();
        }

        [Fact]
        public void FileOpenAndCtrlOOpenTheChosenFile()
        {
            using (MainForm form = Reader.Open(null))
            {
                // The answer is armed before the click, since the click does not return until the
                // modal dialog closes.
                AnswerFileDialog(TwoPages);
                Reader.Get<ToolStripMenuItem>(form, "mMenuFileOpen").PerformClick();
                Reader.Pump(1000);
                Assert.Equal("Talsatec BookReader - two-pages", form.Text);
                AnswerFileDialog(Reader.MakePdf("chosen.pdf", new[] { "Chosen." }));
                // The key path must bring up a second file dialog, answered with chosen.pdf.
                Reader.Key(form, (int)Keys.O, 257, true);
                Reader.Pump(1500);
                Assert.Equal("Talsatec BookReader - chosen", form.Text);
            }
        }

        [Fact]
        public void DroppedFileOpensAndOthersAreRefused()
        {
            string other = Reader.MakePdf("dropped.pdf", new[] { "Dropped." });
            string text = Path.Combine(Path.GetTempPath(), "notes.txt");
            File.WriteAllText(text, "no pdf");
            using (MainForm form = Reader.Open(null))
            {
                AxCoPDFXCview view = Reader.Get<AxCoPDFXCview>(form, "mPdfView");
                // The viewer's drop prompt is given the text file's path, then event type 3 for
                // that prompt is delivered.
                view.SetProperty("Prompts.ConfirmDropFile.FileName", text);
                Notify(form, 3, "Prompts.ConfirmDropFile");
                Reader.Pump(600);
                // The caption stays bare, so the text file was refused.
                Assert.Equal("Talsatec BookReader", form.Text);
                view.SetProperty("Prompts.ConfirmDropFile.FileName", other);
                Notify(form, 3, "Prompts.ConfirmDropFile");
                Reader.Pump(1000);
                Assert.Equal("Talsatec BookReader - dropped", form.Text);
            }
        }

        [Fact]
        public void PagesChangeByButtonsAndThePageBox()
        {
            using (MainForm form = Reader.Open(TwoPages))
            {
                // Trace: next from page index 0 gives 1, a step forward at the last page stays at
                // 1, previous gives 0, and a step back from the first page stays at 0.
                Reader.Get<Button>(form, "mNextPageBtn").PerformClick();
                Assert.Equal(1, CurrentPage(form));
                Reader.Call(form, "GotoNeighbourPage", 1);
                Assert.Equal(1, CurrentPage(form));
                Reader.Get<Button>(form, "mPreviousPageBtn").PerformClick();
                Reader.Call(form, "GotoNeighbourPage", -1);
                Assert.Equal(0, CurrentPage(form));
                TextBox box = Reader.Get<TextBox>(form, "mGoToPageTxt");
                // The box takes one-based numbers, so "2" and Enter go to index 1.
                box.Text = "2";
                Reader.Call(form, "mGoToPageTxt_KeyPress", box, new KeyPressEventArgs('\r'));
                Assert.Equal(1, CurrentPage(form));
                // Page 3 does not exist in a two-page file, so the index stays at 1.
                box.Text = "3";
                Reader.Call(form, "mGoToPageTxt_KeyPress", box, new KeyPressEventArgs('\r'));
                Assert.Equal(1, CurrentPage(form));
            }
        }

        [Fact]
        public void MissingOrDamagedFilesLeaveTheWindowUsable()
        {
            string damaged = Path.Combine(Path.GetTempPath(), "damaged.pdf");
            // Only a header with no objects or trailer.
            File.WriteAllText(damaged, "%PDF-1.4 nothing else");
            using (MainForm form = Reader.Open(Path.Combine(Path.GetTempPath(), "missing.pdf")))
            {
                // The missing file is recorded as the last error while the form still opens.
                Assert.IsType<FileNotFoundException>(Reader.Errors.Last());
                // After the damaged file the caption stays bare and Play stays disabled.
                Reader.Call(form, "HandleFile", damaged);
                Reader.Pump(300);
                Assert.Equal("Talsatec BookReader", form.Text);
                Assert.False(Reader.Get<Button>(form, "mPlayBtn").Enabled);
                // A good file afterwards enables Play again, so the failed load left no lasting
                // state.
                Reader.Call(form, "HandleFile", TwoPages);
                Reader.Pump(600);
                Assert.True(Reader.Get<Button>(form, "mPlayBtn").Enabled);
            }
        }

        /// <summary>
        /// Regional codes of nl and fr fold to the language, en-us stays, sv is kept as it is, and
        /// de-at ends at en-gb.
        /// </summary>
        [Theory]
        [InlineData("nl-be", "nl")]
        [InlineData("fr-ca", "fr")]
        [InlineData("en-us", "en-us")]
        [InlineData("de-at", "en-gb")]
        [InlineData("sv", "sv")]
        public void DoI18NFoldsRegionalCodes(string code, string folded)
        {
            using (MainForm form = Reader.Open(null))
            {
                // The private field is set by reflection so DoI18N runs on an arbitrary code.
                typeof(MainForm).GetField("mLanguageCode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, code);
                Reader.Call(form, "DoI18N");
                Assert.Equal(folded, Reader.Get<string>(form, "mLanguageCode"));
            }
        }

        [Fact]
        public void I18NLooksUpWithFallbacks()
        {
            // English defaults to country gb, us overrides K and adds F.B, and fr has only country
            // fr and no default country.
            string xml = "<internationalisation defaultLanguage=\"en\"><language code=\"en\" defaultcountry=\"gb\">"
                + "<country code=\"gb\"><item key=\"K\">colour</item></country><country code=\"us\"><item key=\"K\">color</item><item key=\"F.B\">Go</item></country>"
                + "</language><language code=\"fr\"><country code=\"fr\"><item key=\"K\">couleur</item></country></language></internationalisation>";
            Func<string, I18N> load = locale => new I18N(new MemoryStream(Encoding.UTF8.GetBytes(xml)), locale);
            // Trace: en-us finds "color"; en-au has no country of its own and uses en's default
            // gb; de-de has no language and uses the default language en with gb.
            Assert.Equal("color", load("en-us")["K"]);
            Assert.Equal("colour", load("en-au")["K"]);
            Assert.Equal("colour", load("de-de")["K"]);
            // A key found nowhere comes back as the key itself.
            Assert.Equal("Missing", load("en-gb")["Missing"]);
            Assert.True(load("en-us").Contains("K"));
            // Contains reports false for de-de and de although the indexer returned "colour" for
            // de-de, so Contains does not take the same fallback.
            Assert.False(load("de-de").Contains("K"));
            Assert.False(load("de").Contains("K"));
            // fr names no default country.
            Assert.False(load("fr-ca").Contains("K"));
            // Apply looks controls up by "form name.control name", here "F.B", which only en-us
            // defines.
            using (Form form = new Form { Name = "F" })
            {
                Button button = new Button { Name = "B" };
                form.Controls.Add(button);
                load("en-us").Apply(form);
                Assert.Equal("Go", button.Text);
            }
        }

        [Fact]
        public void UpdateUIEnablesOnlyWhatAFileAllows()
        {
            using (MainForm form = Reader.Open(null))
            {
                // With no file open, Play is disabled.
                Reader.Call(form, "UpdateUI");
                Assert.False(Reader.Get<Button>(form, "mPlayBtn").Enabled);
                // After a file is loaded, saving, printing and the next-page button are enabled.
                Reader.Call(form, "HandleFile", TwoPages);
                Reader.Call(form, "UpdateUI");
                Assert.True(Reader.Get<ToolStripMenuItem>(form, "mMenuFileSave").Enabled);
                Assert.True(Reader.Get<ToolStripMenuItem>(form, "mMenuFilePrint").Enabled);
                Assert.True(Reader.Get<Button>(form, "mNextPageBtn").Enabled);
            }
        }

        [Fact]
        public void BinaryReplaceSwapsEveryMatch()
        {
            Func<string, byte[]> b = s => Encoding.ASCII.GetBytes(s);
            var rules = new[] { Tuple.Create(b("ab"), b("X")), Tuple.Create(b("cc"), b("YY")) };
            // Trace: "cabdabcca" splits into c, ab→X, d, ab→X, cc→YY, a, giving "cXdXYYa".
            Assert.Equal("cXdXYYa", Encoding.ASCII.GetString(BinaryUtility.Replace(b("cabdabcca"), rules).ToArray()));
            MemoryStream output = new MemoryStream();
            // The stream overload writes through the writer; "xab" gives "xX".
            BinaryUtility.Replace(new BinaryReader(new MemoryStream(b("xab"))), new BinaryWriter(output), rules);
            Assert.Equal("xX", Encoding.ASCII.GetString(output.ToArray()));
            // A match that starts inside a broken partial match.
            Assert.Equal("aX", Encoding.ASCII.GetString(BinaryUtility.Replace(b("aab"), b("ab"), b("X")).ToArray()));
            // "xxx" fails against "xxa" at the third byte; the real match starts one byte later,
            // leaving one x and then Y.
            Assert.Equal("xY", Encoding.ASCII.GetString(BinaryUtility.Replace(b("xxxab"), b("xxab"), b("Y")).ToArray()));
        }

        [Fact]
        public void IniFileWritesAndReadsBack()
        {
            Ini.IniFile ini = new Ini.IniFile(Path.Combine(Path.GetTempPath(), "test.ini"));
            ini.IniWriteValue("Speech", "Voice1", "Emma");
            // A second write to the same key replaces the value.
            ini.IniWriteValue("Speech", "Voice1", "Jack");
            Assert.Equal("Jack", ini.IniReadValue("Speech", "Voice1", "x"));
            // A key never written returns the default passed in.
            Assert.Equal("60", ini.IniReadValue("Speech", "SpeechVolume1", "60"));
        }

        [Fact]
        public void LanguageLookupsFallBack()
        {
            // en-gb gives 2057, while the unknown region in de-xx falls back to language de.
            Assert.Equal(2057, Lang.FromLanguageCode("en-gb").LCID);
            Assert.Equal("de", Lang.FromLanguageCode("de-xx").LanguageCode);
            // A one-letter code matches nothing and gives null.
            Assert.Null(Lang.FromLanguageCode("e"));
            // 0x4809 and 1033 (0x0409) share 0x009 in the low ten bits of an LCID, which hold the
            // primary language; 0x12FF's low bits 0x2FF give null.
            Assert.Equal(1033, Lang.FromLCID(0x4809).LCID);
            Assert.Null(Lang.FromLCID(0x12FF));
            // A lower-cased locale string must find the same entry as the LCID.
            Assert.Equal(Lang.FromLCID(1033), Lang.FromLocale(Lang.FromLCID(1033).Locale.ToLower()));
            // The expected LCID is taken from CultureInfo, and both the bare and the regional code
            // must give it.
            int japanese = new System.Globalization.CultureInfo("ja-JP").LCID;
            Assert.Equal(japanese, Lang.FromLanguageCode("ja").LCID);
            Assert.Equal(japanese, Lang.FromLanguageCode("ja-JP").LCID);
        }
    }
}
