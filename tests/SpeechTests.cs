/*
 * Exercises the reading window's speech features from end to end: play and stop, sentence and page
 * navigation, volume and rate keys, word echo, the speech settings dialog, the language picker and
 * the sentence splitter. Each test opens a window on a generated PDF through Reader. It drives the
 * window with button clicks, key-up messages or viewer notifications handed straight to the form's
 * handler. It then pumps the message loop so timers and engine callbacks run, and checks private
 * fields and console output. Spoken text is detected as console lines of the form "SAPI: voice:
 * text", so the actions whose speech is checked must run inside Reader.Output. Several tests write
 * to the shared Settings.Default, and only some of them restore it in finally blocks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AcaSpeakNet;
using AxPDFXCviewAxLib;
using Talsatec.BookReader;
using Talsatec.TalsatecRead.Hooks;
using Xunit;

namespace Tests
{
    public class SpeechTests
    {
        /// <summary>
        /// Three pages: the first holds three sentences over two lines, the second has no text, and
        /// the third has a bullet line and one more sentence. The empty middle page lets a test
        /// show that reading passes over a page with nothing to say.
        /// </summary>
        static readonly string Book = Reader.MakePdf("speech.pdf",
            new[] { "First page here. It has two sentences.", "Another line follows." },
            new string[0],
            new[] { "* A bullet line.", "Third page ends." });

        static AxCoPDFXCview View(MainForm form)
        {
            return Reader.Get<AxCoPDFXCview>(form, "mPdfView");
        }

        static void Notify(MainForm form, string name)
        {
            // Calls the form's viewer event handler directly with an event carrying the given
            // name, so the form's code for that notification runs without the viewer raising it.
            Reader.Call(form, "pdfMain_OnEvent", View(form), new _IPDFXCviewEvents_OnEventEvent(4, name));
        }

        static object State(MainForm form, string name)
        {
            // mState is read as a plain object and its public fields by name;
            // ASelectionStartsAtTheSentenceHoldingItsOffset writes the object back after changing
            // it.
            object state = Reader.Get<object>(form, "mState");
            return state.GetType().GetField(name).GetValue(state);
        }

        static MainForm Open(string voice)
        {
            MainForm form = Reader.Open(Book);
            // Opens the shared book, then fixes the voice by name with rate 0, so tests do not
            // depend on whatever voice the settings held.
            form.SetVoiceSettings(voice, 0, false);
            return form;
        }

        [Fact]
        public void ANewUsersPlayReadsEachSentenceThenTheNextPageWithTextAndStops()
        {
            // No voice has been chosen yet: SAPI speaks with its own default voice.
            Talsatec.BookReader.Properties.Settings.Default.SelectedVoiceName = "";
            // With an empty voice name the default voice is used; the filter below expects it to
            // print as Emma.
            using (MainForm form = Reader.Open(Book))
            {
                string said = Reader.Output(() => { Reader.Get<Button>(form, "mPlayBtn").PerformClick(); Reader.Pump(3000); });
                // The prefix "SAPI: Emma: " is 12 characters and trims to 11, so the length test
                // drops the empty start sentence. Substring(12) keeps the spoken text, e.g. "SAPI:
                // Emma: First page here." gives "First page here.".
                string[] lines = said.Split('\n').Where(l => l.StartsWith("SAPI: Emma: ") && l.Trim().Length > 11).Select(l => l.Substring(12).Trim()).ToArray();
                // The second page adds nothing, and the bullet line on the third page is read as
                // its own sentence before the last one.
                Assert.Equal(new[] { "First page here.", "It has two sentences.", "Another line follows.", "* A bullet line.", "Third page ends." }, lines);
                Assert.Contains("getAnnot(2,", said);   // each highlight is replaced by the next one
                // After the last sentence of the last page, reading ends in Stopped and the Play
                // button is usable again.
                Assert.Equal("Stopped", State(form, "SpeechState").ToString());
                Assert.True(Reader.Get<Button>(form, "mPlayBtn").Enabled);
            }
        }

        [Fact]
        public void TheAcaSpeakEngineReadsOnFromItsOwnThread()
        {
            using (MainForm form = Open("Alice"))
            {
                AcaSpeak engine = Reader.Get<AcaSpeak>(form, "mAcaSpeakEngine");
                System.Collections.Generic.List<int> ends = new System.Collections.Generic.List<int>();
                // A second EndStream handler only counts the ends the engine reports; the form's
                // own handler still moves reading on.
                engine.EndStream += () => ends.Add(1);
                Reader.Get<ToolStripMenuItem>(form, "mMenuSpeakPlay").PerformClick();
                Reader.Pump(8000);
                // At least one end per text sentence of the book; >= leaves room for any further
                // ends.
                Assert.True(ends.Count >= 5, "sentences spoken: " + ends.Count);
                Assert.Equal("Stopped", State(form, "SpeechState").ToString());
                // Reading finished on page index 2, the third page, after passing over the empty
                // one.
                Assert.Equal(2, (int)Reader.Call(form, "CurrentPageIndex"));
            }
        }

        [Theory]
        [InlineData((int)VirtualKey.RETURN, true, (int)VirtualKey.ESCAPE, false)]
        [InlineData((int)VirtualKey.F14, false, (int)VirtualKey.F15, false)]
        [InlineData((int)VirtualKey.NUMPAD5, true, (int)VirtualKey.NUMPAD5, true)]
        public void KeysPlayAndStop(int play, bool playCtrl, int stop, bool stopCtrl)
        {
            using (MainForm form = Open("Emma"))
            {
                // Pumping 300 ms is enough for the first sentence to reach SAPI and appear in the
                // captured output.
                string said = Reader.Output(() => { Reader.Key(form, play, 257, playCtrl); Reader.Pump(300); });
                Assert.Contains("SAPI: Emma: First page here.", said);
                Assert.Equal("Playing", State(form, "SpeechState").ToString());
                said = Reader.Output(() => { Reader.Key(form, stop, 257, stopCtrl); Reader.Pump(500); });
                Assert.Equal("Stopped", State(form, "SpeechState").ToString());
                // Once stopped, the next sentence must not be spoken.
                Assert.DoesNotContain("SAPI: Emma: Another", said);
            }
        }

        [Fact]
        public void AClickChoosesTheSentenceThePlayStartsAt()
        {
            using (MainForm form = Open("Emma"))
            {
                AxCoPDFXCview view = View(form);
                Func<Point, double[]> page = p =>
                {
                    object r;
                    // TranslateScreenPoint maps a screen point into page 0 coordinates and returns
                    // them as an x, y array.
                    view.DoVerb("Documents[#" + Reader.Get<int>(form, "mDocId") + "].Pages[0]", "TranslateScreenPoint", new object[] { p.X, p.Y }, out r);
                    return (double[])r;
                };
                Point origin = view.PointToScreen(new Point(0, 0));
                double[] a = page(origin), b = page(new Point(origin.X + 100, origin.Y + 100));
                // Screen pixels per page unit, taken from two points 100 pixels apart: if they map
                // 75 units apart, scale is 100 / 75 ≈ 1.33.
                double scale = 100 / (b[0] - a[0]);
                // MakePdf puts line i's baseline at 780 - 20i from the page bottom, so the second
                // line sits at 760. Here y = 842 - 782 + 20 = 80 is measured from the top of the
                // 842-high page, 2 units above that baseline, and x = 55 is just right of the text
                // start at 50. The click therefore lands on "Another line follows.".
                Cursor.Position = new Point(origin.X + (int)((55 - a[0]) * scale), origin.Y + (int)((842 - 782 + 20 - a[1]) * scale));
                // The mouse message is stored on the viewer first, because the notification
                // handler reads it back from that property.
                view.SetProperty("Notifications.Mouse.msg", 514);
                Notify(form, "Notifications.Mouse");
                Reader.Pump(500);
                string said = Reader.Output(() => { Reader.Get<Button>(form, "mPlayBtn").PerformClick(); Reader.Pump(300); });
                Assert.Contains("SAPI: Emma: Another line follows.", said);
                // Play starts from the clicked sentence, not from the top of the page.
                Assert.DoesNotContain("First page here.", said);
            }
        }
    
        [Fact]
        public void CtrlRightSkipsToTheNextSentence()
        {
            using (MainForm form = Open("Emma"))
            {
                Reader.Get<Button>(form, "mPlayBtn").PerformClick();
                Reader.Pump(300);
                // Ctrl+Right is sent while the first sentence is playing, and the skip must show
                // up within 400 ms.
                string said = Reader.Output(() => { Reader.Key(form, (int)VirtualKey.RIGHT, 257, true); Reader.Pump(400); });
                Assert.Contains("SAPI: Emma: Another line follows.", said);
            }
        }

        [Fact]
        public void VolumeKeysAndRateReachTheVoices()
        {
            using (MainForm form = Open("Alice"))
            {
                Reader.Get<TrackBar>(form, "trbVolume").Value = 50;
                // Ctrl+NumPad8 raises the slider from 50 by one step, and the SAPI voice gets 60.
                Reader.Key(form, (int)VirtualKey.NUMPAD8, 257, true);
                Assert.Equal(60, Reader.Get<SpeechLib.SpVoice>(form, "mVoice").Volume);
                Reader.Key(form, (int)VirtualKey.NUMPAD2, 257, true);
                Reader.Key(form, (int)VirtualKey.NUMPAD2, 257, true);
                // Two Ctrl+NumPad2 presses take 60 down to 40, and the setting is saved as well.
                Assert.Equal(40, Talsatec.BookReader.Properties.Settings.Default.Volume);
                form.SetVoiceSettings("Alice", 3, false);
                Reader.Call(form, "SpeakThis", "Faster.");
                AcaSpeak engine = Reader.Get<AcaSpeak>(form, "mAcaSpeakEngine");
                Assert.Equal(160, engine.Speed);   // rate 3 is faster than the default speed 100
                // The engine volume is the slider value times 100: 40 × 100 = 4000.
                Assert.Equal(4000, engine.Volume);
            }
        }

        [Fact]
        public void EchoSpeaksEachFinishedWordWhileAnEditorIsOpen()
        {
            using (MainForm form = Open("Emma"))
            {
                Talsatec.BookReader.Properties.Settings.Default.EchoWords = true;
                // OnStart marks a text editor as open; the pump lets the form handle it before
                // typing starts.
                Notify(form, "TextEditor::OnStart");
                Reader.Pump(700);
                // Each character is sent as a char message (258), and the space ends the word
                // "cat".
                string said = Reader.Output(() => { foreach (char c in "cat ") Reader.Key(form, c, 258); Reader.Pump(300); });
                Assert.Contains("SAPI: Emma: cat", said);
                Notify(form, "TextEditor::OnStop");
                said = Reader.Output(() => { foreach (char c in "dog ") Reader.Key(form, c, 258); Reader.Pump(300); });
                // After OnStop, finished words are no longer echoed.
                Assert.DoesNotContain("dog", said);
            }
        }

        [Fact]
        public void PlaySpeaksTheSelectedFieldOrAnnotation()
        {
            using (MainForm form = Open("Emma"))
            {
                // The stand-in selects no field or annotation: FocusGained finds none and Play reads the page.
                Notify(form, "Global::FocusGained");
                // speakingSource 0 means Play reads the page.
                Assert.Equal(0, Reader.Get<int>(form, "speakingSource"));
                form.GetType().GetField("echoContent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, "A note.");
                form.GetType().GetField("echoContentAvailable", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, true);
                // These three fields together make Play speak echoContent instead of the page;
                // source 2 is the annotation case that the test name refers to.
                form.GetType().GetField("speakingSource", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, 2);
                string said = Reader.Output(() => { Reader.Get<Button>(form, "mPlayBtn").PerformClick(); Reader.Pump(300); });
                Assert.Contains("SAPI: Emma: A note.", said);
                Assert.DoesNotContain("First page", said);
            }
        }

        [Fact]
        public void GetAllSAPIVoicesFailsQuietlyUnderMono()
        {
            // Running on a task lets a hang fail after 5 s instead of blocking the test run.
            System.Threading.Tasks.Task<SAPI5Voice[]> task = System.Threading.Tasks.Task.Run(() => SAPI5Voice.GetAllSAPIVoices());
            Assert.True(task.Wait(5000));
            Assert.Empty(task.Result);   // Dispatcher.Invoke fails and the catch returns what was built
        }

        [Theory]
        [InlineData(new[] { "One. Two three.", "Four" }, new[] { "", "One.", " Two three.", "" })]
        [InlineData(new[] { "Pi is 3.5 e.g. here. Yes" }, new[] { "", "Pi is 3.5 e.g. here.", " Yes" })]
        [InlineData(new[] { "It goes on and", "- bullet. and on" }, new[] { "", "It goes on and", "- bullet.", " and on" })]
        public void SplitIntoSentencesBreaksAtTerminatorsBulletsAndCapitals(string[] lines, string[] expected)
        {
            using (MainForm form = Reader.Open(Reader.MakePdf("split.pdf", lines)))
            {
                object[] sentences = ((Array)Reader.Call(form, "SplitIntoSentences")).Cast<object>().ToArray();
                object result;
                // Each sentence is an Offset and Length into the page text, which the viewer's
                // Text Get verb turns back into a string.
                string[] texts = sentences.Select(x => { int o = (int)x.GetType().GetField("Offset").GetValue(x), l = (int)x.GetType().GetField("Length").GetValue(x);
                    View(form).DoVerb("Documents[#" + Reader.Get<int>(form, "mDocId") + "].Pages[0].Text", "Get", new object[] { o, l, 1 }, out result); return (string)result; }).ToArray();
                // Only the first expected.Length sentences are compared, each with trailing
                // whitespace removed.
                Assert.Equal(expected, texts.Take(expected.Length).Select(t => t.TrimEnd()).ToArray());
            }
        }

        [Theory]
        [InlineData("Emma", 0)]
        [InlineData("Jac", 1)]
        [InlineData("Nobody", -1)]
        public void IndexOfVoiceMatchesByPrefix(string name, int index)
        {
            using (MainForm form = Reader.Open(Book))
            {
                // Matching is by prefix: "Jac" finds the voice at index 1, and a name no voice
                // starts with gives -1.
                Assert.Equal(index, (int)Reader.Call(form, "IndexOfVoice", name));
            }
        }

        [Theory]
        [InlineData(95, 100)]
        [InlineData(5, 0)]
        public void VolumeStepsClampAtTheSliderEnds(int start, int end)
        {
            using (MainForm form = Reader.Open(Book))
            {
                Reader.Get<TrackBar>(form, "trbVolume").Value = start;
                // The start value picks the direction: 95 goes up and stops at 100, and 5 goes
                // down and stops at 0.
                Reader.Call(form, start > 50 ? "VolumeUp" : "VolumeDown");
                Assert.Equal(end, Reader.Get<TrackBar>(form, "trbVolume").Value);
            }
        }

        [Fact]
        public void CtrlLeftGoesBackToThePreviousSentence()
        {
            using (MainForm form = Open("Emma"))
            {
                Reader.Get<Button>(form, "mPlayBtn").PerformClick();
                // Waits, at most 300 pumps of 10 ms, until the second text sentence is reached, so
                // that Ctrl+Left has a sentence to go back to.
                for (int i = 0; i < 300 && Reader.Get<int>(form, "mSentenceIndex") < 2; i++)   // sentence 0 is the empty start
                    Reader.Pump(10);
                string said = Reader.Output(() => { Reader.Key(form, (int)VirtualKey.LEFT, 257, true); Reader.Pump(300); });
                Assert.Contains("SAPI: Emma: First page here.", said);
            }
        }

        [Fact]
        public void LeftAndRightTurnPagesWithAPauseBetweenSkips()
        {
            using (MainForm form = Open("Emma"))
            {
                foreach (int msg in new[] { 256, 257, 256, 257 })
                    Reader.Key(form, (int)VirtualKey.RIGHT, msg);   // the second press falls in the pause
                // Ending on page 1 rather than 2 shows that only one of the two Right presses
                // turned a page.
                Assert.Equal(1, (int)Reader.Call(form, "CurrentPageIndex"));
                Reader.Pump(500);
                // After 500 ms the pause is over and a single Left key-up is accepted.
                Reader.Key(form, (int)VirtualKey.LEFT, 257);
                Assert.Equal(0, (int)Reader.Call(form, "CurrentPageIndex"));
            }
        }

        [Fact]
        public void SpeedKeysChangeTheRateThroughTheSettingsDialog()
        {
            Talsatec.BookReader.Properties.Settings.Default.SelectedVoiceName = "Emma";
            Talsatec.BookReader.Properties.Settings.Default.SelectedVoiceRate = 0;
            using (MainForm form = Reader.Open(Book))
            {
                Reader.Key(form, (int)VirtualKey.NUMPAD6, 257, true);
                Reader.Key(form, (int)VirtualKey.NUMPAD6, 257, true);
                Reader.Key(form, (int)VirtualKey.NUMPAD4, 257, true);
                // From rate 0, two Ctrl+NumPad6 presses and one Ctrl+NumPad4 press leave 1 on both
                // the voice and the saved setting.
                Assert.Equal(1, Reader.Get<SpeechLib.SpVoice>(form, "mVoice").Rate);
                Assert.Equal(1, Talsatec.BookReader.Properties.Settings.Default.SelectedVoiceRate);
            }
        }
        static Form ShowSpeechDialog(MainForm form)
        {
            Reader.Get<ToolStripMenuItem>(form, "mMenuOptionsSpeech").PerformClick();
            Reader.Pump(300);
            // The form keeps the dialog in a field, and later lines reuse controls fetched on the
            // first show, so each show uses the same instance.
            return Reader.Get<Form>(form, "speechSettingsForm");
        }

        /// <summary>
        /// A voice picked as the user picks it: the selection, then SelectionChangeCommitted.
        /// </summary>
        static void Choose(ComboBox voices, string item)
        {
            voices.SelectedItem = item;
            // Setting SelectedItem in code does not raise SelectionChangeCommitted, so the commit
            // is invoked by hand as a user's pick would raise it.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(voices, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void SpeechDialogListsBothEnginesAndOkAppliesTheChoice()
        {
            using (MainForm form = Open("Emma"))
            {
                Form dialog = ShowSpeechDialog(form);
                ComboBox voices = Reader.Get<ComboBox>(dialog, "cboVoice");
                // Claire is spoken by the engine's own voices and Sanne by SAPI, so both lists
                // must be merged into one combo box.
                Assert.Contains("Claire - french", voices.Items.Cast<string>());
                Assert.Contains("Sanne - Dutch (Netherlands)", voices.Items.Cast<string>());
                Assert.False(Reader.Get<CheckBox>(dialog, "chkUseTalsatecReadSettings").Enabled);   // no INI file
                // There is one panel control per voice language entry.
                Assert.Equal(SpeechSettingsDialog.VoiceLanguageEntries().Count, Reader.Get<FlowLayoutPanel>(dialog, "pnlSecondaryLanguages").Controls.Count);
                Choose(voices, "Claire - french");
                Reader.Get<TrackBar>(dialog, "trbVoiceRate").Value = 3;
                Reader.Get<ComboBox>(dialog, "cboHighlightBackgroundColour").SelectedIndex = 2;
                Reader.Get<CheckBox>(dialog, "chkEchoWords").Checked = true;
                Reader.Get<Button>(dialog, "btnOK").PerformClick();
                Reader.Call(form, "SpeakThis", "Bonjour.");
                AcaSpeak engine = Reader.Get<AcaSpeak>(form, "mAcaSpeakEngine");
                // Rate 3 gives engine speed 160, as in VolumeKeysAndRateReachTheVoices.
                Assert.Equal(160, engine.Speed);
                Assert.Equal(Reader.Get<TrackBar>(form, "trbVolume").Value * 100, engine.Volume);
                Assert.Equal("Claire", Talsatec.BookReader.Properties.Settings.Default.SelectedVoiceName);
                Assert.Equal(ColourPickerComboBox.HighlightColours[2], Talsatec.BookReader.Properties.Settings.Default.BackgroundHighlightColour);
                Assert.True(Talsatec.BookReader.Properties.Settings.Default.EchoWords);
                ShowSpeechDialog(form);
                Choose(voices, "Sanne - Dutch (Netherlands)");
                Reader.Get<Button>(dialog, "btnOK").PerformClick();
                // The reused dialog switches back to a SAPI voice, and the speech appears under
                // Sanne's name.
                Assert.Contains("SAPI: Sanne: Hallo.", Reader.Output(() => { Reader.Call(form, "SpeakThis", "Hallo."); Reader.Pump(100); }));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CancelAndClosingRevertTheSpeechDialog(bool cancel)
        {
            using (MainForm form = Open("Emma"))
            {
                Form dialog = ShowSpeechDialog(form);
                Reader.Get<TrackBar>(dialog, "trbVoiceRate").Value = 5;
                // The voice is changed without a commit, so only the dialog's own state moves.
                Reader.Get<ComboBox>(dialog, "cboVoice").SelectedItem = "Claire - french";
                if (cancel)
                    Reader.Get<Button>(dialog, "btnCancel").PerformClick();
                else
                    dialog.Close();
                Assert.False(dialog.Visible);
                // Cancel and Close both put the rate and voice back to their values before the
                // dialog was shown.
                Assert.Equal(0, Reader.Get<TrackBar>(dialog, "trbVoiceRate").Value);
                Assert.StartsWith("Emma", (string)Reader.Get<ComboBox>(dialog, "cboVoice").SelectedItem);
                // mVoiceType still reads 1 after the revert.
                Assert.Equal(1, Reader.Get<int>(form, "mVoiceType"));
            }
        }

        [Theory]
        [InlineData(CloseReason.UserClosing, true)]
        [InlineData(CloseReason.FormOwnerClosing, false)]
        [InlineData(CloseReason.WindowsShutDown, false)]
        public void TheSpeechDialogVetoesOnlyTheUsersOwnClose(CloseReason reason, bool vetoed)
        {
            using (MainForm form = Open("Emma"))
            {
                FormClosingEventArgs closing = new FormClosingEventArgs(reason, false);
                // OnFormClosing is invoked directly with each reason. Cancelling only the user's
                // close keeps the form from being closed for good, so the dialog can be shown
                // again; closes by the owner or by shutdown go through.
                typeof(Form).GetMethod("OnFormClosing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ShowSpeechDialog(form), new object[] { closing });
                Assert.Equal(vetoed, closing.Cancel);
            }
        }

        [Fact]
        public void TheSpeechDialogNamesTheLanguageOfAHexLanguageCode()
        {
            const string token = @"SOFTWARE\Microsoft\Speech\Voices\Tokens\StandInAstrid";
            // Writes a voice token into HKLM, with a default value, a Name and a hex Language
            // attribute. This needs write access to the machine registry.
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(token))
            using (Microsoft.Win32.RegistryKey attributes = key.CreateSubKey("Attributes"))
            {
                key.SetValue("", "Astrid");
                attributes.SetValue("Name", "Astrid");
                attributes.SetValue("Language", "41D");   // Swedish, as SAPI writes it
            }
            try
            {
                using (MainForm form = Open("Emma"))
                {
                    Form dialog = ShowSpeechDialog(form);
                    Assert.Contains("Astrid - Swedish (Sweden)", Reader.Get<ComboBox>(dialog, "cboVoice").Items.Cast<string>());
                    Reader.Get<Button>(dialog, "btnCancel").PerformClick();
                }
            }
            finally
            {
                // The token is removed even if an assertion fails, so other tests do not list the
                // extra voice.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(token);
            }
        }

        [Fact]
        public void TalsatecReadSettingsComeFromItsIniFile()
        {
            string ini = Path.Combine(Application.StartupPath, "TalsatecRead.ini");
            // The INI file sits next to the executable, and its [Speech] section gives the voice,
            // speed and volume.
            File.WriteAllText(ini, "[Speech]\r\nVoice1=Jack\r\nSpeechSpeed1=2\r\nSpeechVolume1=30\r\n");
            try
            {
                using (MainForm form = Open("Emma"))
                {
                    Form dialog = ShowSpeechDialog(form);
                    CheckBox use = Reader.Get<CheckBox>(dialog, "chkUseTalsatecReadSettings");
                    // The checkbox is enabled only when the file exists, unlike in
                    // SpeechDialogListsBothEnginesAndOkAppliesTheChoice.
                    Assert.True(use.Enabled);
                    use.Checked = true;
                    Reader.Get<Button>(dialog, "btnOK").PerformClick();
                    SpeechLib.SpVoice voice = Reader.Get<SpeechLib.SpVoice>(form, "mVoice");
                    Assert.Equal("Jack", voice.Voice.GetAttribute("Name"));
                    Assert.Equal(2, voice.Rate);
                    // OK applies the INI values to the SAPI voice: Jack, rate 2, volume 30.
                    Assert.Equal(30, voice.Volume);
                }
            }
            finally
            {
                File.Delete(ini);
                // Deleting the file alone would leave the saved setting on for later windows, so
                // it is reset here as well.
                Talsatec.BookReader.Properties.Settings.Default.UseTalsatecReadSettings = false;
            }
        }

        [Fact]
        public void TheLanguagePickerShowsFlagsAndSwitchesTheVoice()
        {
            Talsatec.BookReader.Properties.Settings.Default.SecondaryLanguagesEnabled = true;
            Talsatec.BookReader.Properties.Settings.Default.DutchNLCurrentVoice = "Sanne";
            try
            {
                using (MainForm form = Open("Emma"))
                {
                    LanguagePickerComboBox picker = Reader.Get<LanguagePickerComboBox>(form, "lpcboLanguages");
                    Assert.True(picker.Visible);
                    // The picker lists the same entries, in the same order, as the settings
                    // dialog.
                    Assert.Equal(SpeechSettingsDialog.VoiceLanguageEntries(), picker.Items.Cast<VoiceLanguageEntry>());
                    int dutch = picker.Items.Cast<VoiceLanguageEntry>().ToList().FindIndex(x => x.LCID == 1043);
                    using (Bitmap image = new Bitmap(40, 30))
                    using (Graphics g = Graphics.FromImage(image))
                    {
                        picker.GetType().GetMethod("OnDrawItem", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(picker,
                            new object[] { new DrawItemEventArgs(g, picker.Font, new Rectangle(0, 0, 40, 30), dutch, DrawItemState.None) });
                        // The item is drawn into a 40×30 bitmap, and the middle column of pixels
                        // is checked for more than two distinct colours.
                        Assert.True(Enumerable.Range(0, 30).Select(y => image.GetPixel(20, y)).Distinct().Count() > 2);   // red, white and blue on the background
                    }
                    picker.SelectedIndex = dutch;
                    // Choosing Dutch sends speech to the Dutch voice set in the settings, Sanne.
                    Assert.Contains("SAPI: Sanne: Hallo.", Reader.Output(() => { Reader.Call(form, "SpeakThis", "Hallo."); Reader.Pump(100); }));
                }
            }
            finally
            {
                Talsatec.BookReader.Properties.Settings.Default.SecondaryLanguagesEnabled = false;
            }
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(20, 2)]
        [InlineData(1000, 0)]
        public void ASelectionStartsAtTheSentenceHoldingItsOffset(int offset, int sentence)
        {
            using (MainForm form = Open("Emma"))
            {
                object state = Reader.Get<object>(form, "mState");
                FieldInfo start = state.GetType().GetField("ReadingStart");
                // The enum value is built from its number because the type is reached only through
                // reflection.
                start.SetValue(state, Enum.ToObject(start.FieldType, 2));   // SelectionMade
                state.GetType().GetField("StartReadingAt").SetValue(state, offset);
                // The changed state is written back into the form, so that HighlightAndSpeak sees
                // it.
                form.GetType().GetField("mState", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, state);
                Reader.Call(form, "HighlightAndSpeak");
                // "First page here. " takes 17 characters, so offset 20 falls in "It has two
                // sentences.", sentence 2. Offset 0 gives sentence 1, since sentence 0 is the
                // empty start, and 1000 lies past all the text and gives 0.
                Assert.Equal(sentence, Reader.Get<int>(form, "mSentenceIndex"));
            }
        }

        [Theory]
        [InlineData("British", LocaleID.English_UK, "Emma", "Emma")]
        [InlineData("FRENCH", LocaleID.France_French_FR, "", "NONE")]
        [InlineData("klingon", LocaleID.NotPermitted, "Emma", null)]
        public void VoiceLanguageEntriesMapLanguagesToTheirSettings(string language, LocaleID id, string voice, string loaded)
        {
            // Language names match whatever their case; an unknown name maps to NotPermitted.
            Assert.Equal(id, VoiceLanguageEntry.LocaleIDForLanguageString(language));
            VoiceLanguageEntry entry = new VoiceLanguageEntry((int)id, new System.Collections.Generic.List<string>());
            entry.SetDefaultSecondaryLanguage(voice);
            VoiceLanguageEntry.LoadDefaultEntries(new System.Collections.Generic.List<VoiceLanguageEntry> { entry });
            // After loading, a known voice stays as set, an empty name becomes "NONE", and a
            // NotPermitted entry is left with null.
            Assert.Equal(loaded, entry.SelectedVoiceName);
        }
}
}
