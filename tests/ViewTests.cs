/*
 * Drives the book reader's main form through its View, Edit, Annotations, File, Options and Help
 * menus, and checks that each action reaches the embedded PDF viewer control and comes back into
 * menu checks, enabled states and stored Settings. Small helpers fetch private members by name
 * through Reader, click menu items, read properties of the current document, and run code inside
 * the modal loop that a click opens by using a timer. Many tests open a fresh MainForm on the
 * shared two-page Pdf inside a using block. Tests that depend on a setting assign it first,
 * because the form reads Settings.Default when it opens. The final group calls the underlying
 * methods directly with chosen inputs and checks their results.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using AxPDFXCviewAxLib;
using Talsatec.BookReader;
using Xunit;
using Settings = Talsatec.BookReader.Properties.Settings;

namespace Tests
{
    /// <summary>
    /// All tests share the static Pdf file and the process-wide Settings.Default. For that reason,
    /// a test that relies on a setting assigns it itself instead of relying on what an earlier test
    /// left behind.
    /// </summary>
    public class ViewTests
    {
        /// <summary>
        /// Built once for the class with two pages. The Print and F13 tests compare this exact path
        /// against the viewer's output and the XML source attribute.
        /// </summary>
        static readonly string Pdf = Reader.MakePdf("view.pdf", new[] { "A page to view. It has two sentences." }, new[] { "Second page." });

        /// <summary>
        /// Returns the form's private viewer field. Tests set viewer properties on it directly,
        /// outside the menus, to act as if a change came from the viewer side.
        /// </summary>
        static AxCoPDFXCview View(MainForm form)
        {
            return Reader.Get<AxCoPDFXCview>(form, "mPdfView");
        }

        /// <summary>
        /// PerformClick runs the item's click handlers before returning. The item is returned so
        /// that the caller can then check its Enabled or Checked state.
        /// </summary>
        static ToolStripItem Click(MainForm form, string name)
        {
            ToolStripItem item = Reader.Get<ToolStripItem>(form, name);
            item.PerformClick();
            return item;
        }

        static bool Checked(MainForm form, string name)
        {
            return Reader.Get<ToolStripMenuItem>(form, name).Checked;
        }

        /// <summary>
        /// Scopes a property path to the form's current document id. For example, mDocId 3 and the
        /// name "Pages.Zoom" produce "Documents[#3].Pages.Zoom".
        /// </summary>
        static object Doc(MainForm form, string name)
        {
            return Reader.Property(form, "Documents[#" + Reader.Get<int>(form, "mDocId") + "]." + name);
        }

        /// <summary>
        /// Runs the action on the first tick of the modal loop a click starts.
        /// </summary>
        static void WhileModal(Action action)
        {
            // The timer must be started before the click, because a click that shows a modal
            // dialog does not return until that dialog closes, and the tick arrives inside the
            // dialog's own loop. Stopping the timer before the action runs means it fires only
            // once, even when the action starts another modal loop of its own.
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) => { timer.Stop(); action(); };
            timer.Start();
        }

        static string EventLogDir()
        {
            // A fresh GUID directory for each call keeps one test's log files apart from
            // another's. The "local:" value of MONO_EVENTLOG_TYPE sends Mono's EventLog writes
            // into that directory.
            string dir = Path.Combine(Path.GetTempPath(), "eventlog-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
            return dir;
        }

        static string Logged(string dir)
        {
            // The variable is cleared first so that later log writes no longer land in dir. If
            // nothing created the directory, the result is "", which makes the caller's
            // Assert.Contains fail with a message rather than throw a directory error.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            return Directory.Exists(dir) ? string.Join("\n", Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(File.ReadAllText)) : "";
        }

        static object CallStatic(string type, string name, params object[] args)
        {
            // Looks up the type by full name in the MainForm assembly and invokes a static method
            // whether it is public or not. The null target passed to Invoke fits a static call.
            return typeof(MainForm).Assembly.GetType(type).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, args);
        }

        [Fact]
        public void ZoomMenuStepsFitsAndChecksFollowTheViewer()
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // Starting at 15, one zoom-out step of ten gives 5. A second step is then expected
                // to leave the zoom-out item disabled, and a zoom-in brings the zoom back to 15
                // and enables the item again.
                View(form).SetDocumentProperty(0, "Pages.Zoom", 15.0);
                Click(form, "mMenuViewZoomout");
                Assert.Equal(5.0, Doc(form, "Pages.Zoom"));
                ToolStripItem zoomOut = Click(form, "mMenuViewZoomout");
                Assert.False(zoomOut.Enabled);
                Click(form, "mMenuViewZoomin");
                Assert.Equal(15.0, Doc(form, "Pages.Zoom"));
                Assert.True(zoomOut.Enabled);
                Click(form, "mMenuViewFitwidth");
                // The test pairs ZoomMode 2 with Fit width and ZoomMode 3 with Whole page, and
                // exactly one of the two checks must be on after each click.
                Assert.Equal(2, Doc(form, "Pages.ZoomMode"));
                Assert.True(Checked(form, "mMenuViewFitwidth") && !Checked(form, "mMenuViewWholepage"));
                Click(form, "mMenuViewWholepage");
                Assert.Equal(3, Doc(form, "Pages.ZoomMode"));
                Assert.True(!Checked(form, "mMenuViewFitwidth") && Checked(form, "mMenuViewWholepage"));
                // Setting a numeric zoom from the viewer side must clear both fit checks. This
                // shows that the checks follow the viewer's zoom mode and not the last menu click.
                View(form).SetDocumentProperty(0, "Pages.Zoom", 50.0);
                Assert.False(Checked(form, "mMenuViewFitwidth") || Checked(form, "mMenuViewWholepage"));
                Reader.Call(form, "ZoomToDefault");   // what Ctrl+Num0 runs
                Assert.Equal(3, Doc(form, "Pages.ZoomMode"));
                Assert.True(Checked(form, "mMenuViewWholepage"));
            }
        }

        [Fact]
        public void SidePanesShowOneAtATime()
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // Showing Thumbnails after Bookmarks must hide Bookmarks in the viewer and move
                // the menu check, so at most one side pane is shown.
                Click(form, "mMenuViewBookmarks");
                Assert.Equal(1, Doc(form, "View.Panes[\"Bookmarks\"].Visible"));
                Assert.True(Checked(form, "mMenuViewBookmarks"));
                Click(form, "mMenuViewThumbnails");
                Assert.Equal(1, Doc(form, "View.Panes[\"Thumbnails\"].Visible"));
                Assert.Equal(0, Doc(form, "View.Panes[\"Bookmarks\"].Visible"));
                Assert.True(Checked(form, "mMenuViewThumbnails") && !Checked(form, "mMenuViewBookmarks"));
            }
        }

        [Fact]
        public void BarsAndPanesFollowTheViewerIntoMenuAndSettings()
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // Each row holds a menu item name, a viewer property path and a setting name.
                // After a click, the viewer's Visible must read 1 whatever the check was before,
                // while the menu check and the stored setting both flip.
                foreach (string[] bar in new[] {
                    new[] { "mMenuViewSearch", "View.Panes[\"Search\"].Visible", "SearchBarVisible" },
                    new[] { "mMenuViewToolbarsFind", "View.Bars[\"Find\"].Visible", "FindVisible" },
                    new[] { "mMenuViewToolbarsZoom", "View.Bars[\"Zoom\"].Visible", "ZoomVisible" },
                    new[] { "mMenuViewToolbarsRotate", "View.Bars[\"RotateView\"].Visible", "RotateViewVisible" } })
                {
                    bool before = Checked(form, bar[0]);
                    bool setting = (bool)Settings.Default[bar[2]];
                    Click(form, bar[0]);
                    Assert.Equal(1, Reader.Property(form, bar[1]));
                    Assert.Equal(!before, Checked(form, bar[0]));
                    Assert.Equal(!setting, (bool)Settings.Default[bar[2]]);
                }
                // The loop has just left the Find bar visible. Sending F through Reader.Key with
                // these arguments must hide it again.
                Reader.Key(form, (int)Keys.F, 257, true);
                Assert.Equal(0, Reader.Property(form, "View.Bars[\"Find\"].Visible"));
                // The comment toolbar is the form's own mShapesTlb strip and not a viewer bar, so
                // the setting, the strip's Visible and the menu check must all flip together.
                bool toolbar = Settings.Default.AnnotationToolbarVisible;
                Click(form, "mMenuViewToolbarsComment");
                Assert.Equal(!toolbar, Settings.Default.AnnotationToolbarVisible);
                Assert.Equal(!toolbar, Reader.Get<ToolStrip>(form, "mShapesTlb").Visible);
                Assert.Equal(!toolbar, Checked(form, "mMenuViewToolbarsComment"));
            }
        }

        [Fact]
        public void PanAndZoomLeavesOnlyZoomOnWhileShown()
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // The setting is forced off so that the first click turns Pan and Zoom on. While
                // it is shown, Print reads 0 and ZoomIn reads 1.
                Settings.Default.PanAndZoomVisible = false;
                Click(form, "mMenuViewPan");
                Assert.True(Checked(form, "mMenuViewPan"));
                Assert.Equal(0, Reader.Property(form, "Commands[\"Print\"].State"));
                Assert.Equal(1, Reader.Property(form, "Commands[\"ZoomIn\"].State"));
                Click(form, "mMenuViewPan");
                Assert.False(Checked(form, "mMenuViewPan"));
                // After it is hidden, Print comes back to 1 but ToggleLaunchBar stays at 0, so
                // hiding does not switch every command on.
                Assert.Equal(1, Reader.Property(form, "Commands[\"Print\"].State"));
                Assert.Equal(0, Reader.Property(form, "Commands[\"ToggleLaunchBar\"].State"));
            }
        }

        [Fact]
        public void UpdateToolbarsRestoresTheSavedBarsAtStart()
        {
            // Both settings are set before Reader.Open because the form restores its saved bars as
            // it starts. Setting them afterwards would test nothing.
            Settings.Default.ZoomVisible = Settings.Default.AnnotationToolbarVisible = true;
            using (MainForm form = Reader.Open(Pdf))
            {
                Assert.True(Checked(form, "mMenuViewToolbarsZoom") && Checked(form, "mMenuViewToolbarsComment"));
                Assert.True(Reader.Get<ToolStrip>(form, "mShapesTlb").Visible);
            }
        }

        [Fact]
        public void EditCommandsGoToTheViewerAndFollowTheirStates()
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // The output must name each command with its id. The ids are matched as text
                // prefixes such as "(id 102".
                string output = Reader.Output(() =>
                {
                    foreach (string item in new[] { "mMenuEditUndo", "mMenuEditRedo", "mMenuEditCopy", "mMenuEditSelectall" })
                        Click(form, item);
                });
                Assert.Contains("command Undo (id 102", output);
                Assert.Contains("command Redo (id 103", output);
                Assert.Contains("command Copy (id 105", output);
                Assert.Contains("command SelectAll (id 104", output);
                // Undo is marked Offline in the viewer and the menu-update timer's handler is
                // invoked directly rather than waiting for the timer. Undo must turn disabled
                // while Redo stays enabled, so each item follows its own command.
                View(form).SetProperty("Commands[\"Undo\"].State", "Offline");
                Reader.Call(form, "mUpdateMenusTmr_Tick", null, EventArgs.Empty);
                Assert.False(Reader.Get<ToolStripMenuItem>(form, "mMenuEditUndo").Enabled);
                Assert.True(Reader.Get<ToolStripMenuItem>(form, "mMenuEditRedo").Enabled);
            }
        }

        [Fact]
        public void AnnotationButtonsCheckThemselvesAloneAndSetTheTool()
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // The green highlight must make Highlight the active tool and set the colour of
                // the first style. Assert.Single over the strip's buttons proves no other button
                // stays checked.
                ToolStripButton green = (ToolStripButton)Click(form, "mToolHighlightGreenBtn");
                Assert.Equal("Highlight", Reader.Property(form, "Tools.Active"));
                Assert.Equal(0xFF00, Reader.Property(form, "Commenting.Highlight.Styles[0].SColor"));
                Assert.Single(Reader.Get<ToolStrip>(form, "mShapesTlb").Items.OfType<ToolStripButton>().Where(b => b.Checked));
                // Choosing StrikeOut must move the single check from the green button to the
                // strike button.
                ToolStripButton strike = (ToolStripButton)Click(form, "mToolStrikeBtn");
                Assert.Equal("StrikeOut", Reader.Property(form, "Tools.Active"));
                Assert.True(strike.Checked && !green.Checked);
            }
        }

        [Fact]
        public void AnnotationsMenuExportsAndImportsThroughTheViewer()
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // Both clicks run inside one Output call, so a single string must contain both the
                // export command and the import command.
                string output = Reader.Output(() => { Click(form, "mMenuAnnotationsSaveAs"); Click(form, "mMenuAnnotationsLoad"); });
                Assert.Contains("command ExportAnnots (id 106", output);
                Assert.Contains("command ImportAnnots (id 107", output);
            }
        }

        [Fact]
        public void FileSaveSaveAsAndExportGoThroughTheViewer()
        {
            // A separate file is used so that deleting it leaves the shared Pdf untouched for
            // other tests.
            string path = Reader.MakePdf("save.pdf", new[] { "Saved page." });
            using (MainForm form = Reader.Open(path))
            {
                // The file is deleted after opening, so File.Exists can only pass if Save wrote
                // it. Marking the document Modified gives Save something to store and lets its
                // reset to 0 be seen.
                File.Delete(path);
                View(form).SetDocumentProperty(0, "Modified", 1);
                Click(form, "mMenuFileSave");
                Assert.True(File.Exists(path));
                Assert.Equal(0, Doc(form, "Modified"));
                File.Delete(path);
                // Save as is expected to write the same path again, because the file is deleted
                // just before it.
                Click(form, "mMenuFileSaveas");
                Assert.True(File.Exists(path));
                string output = Reader.Output(() => Click(form, "mMenuExportSubToImage"));
                Assert.Contains("command ExportToImage (id 101", output);
                // After an image export, the range is expected to be type 1 with empty range text.
                Assert.Equal(1, Reader.Property(form, "Export.Image.RangeType"));
                Assert.Equal("", Reader.Property(form, "Export.Image.RangeText"));
            }
        }

        [Fact]
        public void PrintPrintsTheWholeUnprotectedDocument()
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // Switching Print to Offline and then Online, with a menu-update tick after each,
                // shows that the Print item follows the viewer's command state before printing.
                View(form).SetProperty("Commands[\"Print\"].State", "Offline");
                Reader.Call(form, "mUpdateMenusTmr_Tick", null, EventArgs.Empty);
                Assert.False(Reader.Get<ToolStripMenuItem>(form, "mMenuFilePrint").Enabled);
                View(form).SetProperty("Commands[\"Print\"].State", "Online");
                Reader.Call(form, "mUpdateMenusTmr_Tick", null, EventArgs.Empty);
                string output = Reader.Output(() => Click(form, "mMenuFilePrint"));
                Assert.Contains("printing of document 1 (" + Pdf + "), pages \"all\"", output);
                // Once printed, nothing goes on enabling Print behind the viewer's state.
                Reader.Pump(300);
                // Pump lets pending work finish, and then both timers are stopped. After that,
                // only the explicit tick below changes menu states, and the longer Pump gives any
                // other delayed code time to run before Print is checked.
                Reader.Get<Timer>(form, "mUpdateMenusTmr").Stop();
                Reader.Get<Timer>(form, "tmrUI").Stop();
                View(form).SetProperty("Commands[\"Print\"].State", "Offline");
                Reader.Call(form, "mUpdateMenusTmr_Tick", null, EventArgs.Empty);
                Reader.Pump(1500);
                Assert.False(Reader.Get<ToolStripMenuItem>(form, "mMenuFilePrint").Enabled);
            }
        }

        [Fact]
        public void AccessibilityDialogStoresChoicesAndOkSendsTheOverrides()
        {
            // These values are saved before the form opens, so the dialog starts with Custom mode,
            // no override and background index 3.
            Settings.Default.ColourMode = "Custom";
            Settings.Default.OverrideDocumentColours = false;
            Settings.Default.BackgroundColourIdx = 3;
            Settings.Default.Save();
            using (MainForm form = Reader.Open(Pdf))
            {
                Color swatch = Color.Empty;
                bool custom = false;
                // Runs inside the dialog. It records the Custom radio, ticks the override, picks
                // index 13, and draws item 13 through the dialog's DrawItem handler into a 40 by
                // 16 bitmap. The centre pixel at (20, 8) is taken as the swatch colour before OK
                // closes the dialog.
                WhileModal(() =>
                {
                    AccessibilitySettingsDialog dialog = Application.OpenForms.OfType<AccessibilitySettingsDialog>().Single();
                    custom = Reader.Get<RadioButton>(dialog, "mUseCustomRdo").Checked;
                    Reader.Get<CheckBox>(dialog, "mOverrideColoursChk").Checked = true;
                    ComboBox box = Reader.Get<ComboBox>(dialog, "mPageBackgroundCbo");
                    box.SelectedIndex = 13;
                    using (Bitmap bitmap = new Bitmap(40, 16))
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        Reader.Call(dialog, "ColorCbo_DrawItem", box, new DrawItemEventArgs(g, box.Font, new Rectangle(0, 0, 40, 16), 13, DrawItemState.None));
                        swatch = bitmap.GetPixel(20, 8);
                    }
                    Reader.Get<Button>(dialog, "mOkBtn").PerformClick();
                });
                // The click returns only after OK closes the dialog, so the values captured in the
                // closure are ready by then. Index 13 must draw Color.Blue and must reach the
                // viewer as a custom background of 0, 0, 255.
                Click(form, "mMenuOptionsAccessibility");
                Assert.True(custom);
                Assert.Equal(Color.Blue.ToArgb(), swatch.ToArgb());
                Assert.Equal(13, Settings.Default.BackgroundColourIdx);
                Assert.Equal(1, Reader.Property(form, "PageDisplay.Colors.Overrides.Use"));
                Assert.Equal("Custom", Reader.Property(form, "PageDisplay.Colors.Overrides.Mode"));
                Assert.Equal(Color.FromArgb(0, 0, 255), Reader.Property(form, "PageDisplay.Colors.Overrides.Custom.Background"));

                // Changing the combo writes the setting straight away, as the inner assertion
                // shows, yet Cancel is expected to bring the index back to 3. That is the value
                // saved before the form opened, not the 13 chosen with OK.
                WhileModal(() =>
                {
                    AccessibilitySettingsDialog dialog = Application.OpenForms.OfType<AccessibilitySettingsDialog>().Single();
                    Reader.Get<ComboBox>(dialog, "mPageBackgroundCbo").SelectedIndex = 5;
                    Assert.Equal(5, Settings.Default.BackgroundColourIdx);
                    Reader.Get<Button>(dialog, "mCancelBtn").PerformClick();
                });
                Click(form, "mMenuOptionsAccessibility");
                Assert.Equal(3, Settings.Default.BackgroundColourIdx);
            }
        }

        [Fact]
        public void ACancelledColourPickKeepsTheSavedCustomColour()
        {
            Settings.Default.BackgroundColourIdx = AccessibilitySettingsDialog.ButtonColors.Length + 1;   // the custom entry
            Settings.Default.Save();
            using (MainForm form = Reader.Open(Pdf))
            {
                Exception error = null;
                int kept = -1;
                WhileModal(() =>
                {
                    AccessibilitySettingsDialog dialog = Application.OpenForms.OfType<AccessibilitySettingsDialog>().Single();
                    ComboBox box = Reader.Get<ComboBox>(dialog, "mPageBackgroundCbo");
                    // Queued before the selection so that, when picking the entry opens another
                    // modal form, the timer cancels that form. The form is found as the only modal
                    // form other than the dialog.
                    WhileModal(() => Application.OpenForms.Cast<Form>().Single(f => f.Modal && f != dialog).DialogResult = DialogResult.Cancel);
                    // Record.Exception catches any throw here so that it can be checked after the
                    // dialog closes instead of escaping from the timer tick.
                    error = Record.Exception(() => box.SelectedIndex = AccessibilitySettingsDialog.ButtonColors.Length);   // "More colours...", then Cancel
                    kept = box.SelectedIndex;
                    Reader.Get<Button>(dialog, "mOkBtn").PerformClick();
                });
                Click(form, "mMenuOptionsAccessibility");
                Assert.Null(error);
                // After the cancelled pick, both the combo and the stored setting must still point
                // at the custom entry.
                Assert.Equal(AccessibilitySettingsDialog.ButtonColors.Length + 1, kept);
                Assert.Equal(AccessibilitySettingsDialog.ButtonColors.Length + 1, Settings.Default.BackgroundColourIdx);
            }
        }

        [Fact]
        public void F13WritesTheHighlightsXmlFile()
        {
            // A fixed temp file name is used, and it is deleted first so that loading it proves
            // this run wrote it.
            string file = Path.Combine(Path.GetTempPath(), "br-highlights.xml");
            File.Delete(file);
            using (MainForm form = Reader.Open(Pdf))
            {
                // Raising the viewer's keyboard event with these arguments is expected to write
                // the file at once. With no highlights made, it must hold one Section with colour
                // "none".
                Reader.Call(View(form), "RaiseKeyboard", 124, 256);
                XElement root = XDocument.Load(file).Root;
                Assert.Equal("Captured", root.Name.LocalName);
                Assert.Equal(Pdf, (string)root.Attribute("source"));
                Assert.Equal("none", (string)root.Elements("Section").Single().Attribute("colour"));
            }
        }

        [Fact]
        public void HelpFailureIsLoggedAndAboutShowsTitleAndVersion()
        {
            // The log directory is set before the form opens, so anything logged during the test
            // lands there.
            string dir = EventLogDir();
            string resources = Path.Combine(Application.StartupPath, "Resources");
            using (MainForm form = Reader.Open(Pdf))
            {
                // An empty help file named by the form's language code is placed under Resources.
                // Both the key event and the menu item must then leave a Win32Exception in the
                // log, and the finally block removes the file even if a call throws.
                string chm = Path.Combine(resources, "help_" + Reader.Get<string>(form, "mLanguageCode") + ".chm");
                Directory.CreateDirectory(resources);
                File.WriteAllText(chm, "");
                try
                {
                    Reader.Call(View(form), "RaiseKeyboard", 112, 257);
                    Click(form, "mMenuHelpHelp");
                }
                finally
                {
                    File.Delete(chm);
                }
                string caption = null;
                // Reads the caption of the last open form, which is the About box, and closes it
                // so that the click below can return.
                WhileModal(() =>
                {
                    Form box = Application.OpenForms.Cast<Form>().Last();
                    caption = box.Text;
                    box.Close();
                });
                Click(form, "mMenuHelpAbout");
                Assert.Equal(MainForm.mI18N["MainForm.Text"], caption);
            }
            // Read after the form is disposed, so the variable is also cleared only once every
            // write from the form has had its chance.
            string log = Logged(dir);
            Assert.Contains("Win32Exception", log);
        }

        static bool Playing(MainForm form)
        {
            // Reads the private mState object and its SpeechState field by reflection, and
            // compares the field's name as text.
            object state = Reader.Get<object>(form, "mState");
            return state.GetType().GetField("SpeechState").GetValue(state).ToString() == "Playing";
        }

        static IntPtr Send(MainForm form, string name)
        {
            // The form keeps its message ids in uint fields. Asserting a non-zero id stops the
            // test from sending an unregistered message.
            uint id = Reader.Get<uint>(form, name);
            Assert.NotEqual(0u, id);
            object[] args = { Message.Create(form.Handle, (int)id, IntPtr.Zero, IntPtr.Zero) };
            // WndProc takes the Message by reference, so Invoke writes the updated struct back
            // into args. That is why the Result is read from args[0] and not from a local copy.
            form.GetType().GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
            return ((Message)args[0]).Result;
        }

        [Fact]
        public void CompanionMessagesAreAnsweredByWndProc()
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // A voice must be set before playback can start.
                form.SetVoiceSettings("Emma", 0, false);
                // Before playback, PLAY answers 1 and STOP answers 0. Once the _EX message has
                // started playback, the two answers swap.
                Assert.Equal(new IntPtr(1), Send(form, "WM_CLAROBOOK"));
                Assert.Equal(IntPtr.Zero, Send(form, "WM_CLAROBOOK_STOP"));
                Assert.Equal(new IntPtr(1), Send(form, "WM_CLAROBOOK_PLAY"));
                // PostMessage has no queue to deliver the _EX message to: it is sent here.
                Send(form, "WM_CLAROBOOK_PLAY_EX");
                Assert.True(Playing(form));
                Assert.Equal(IntPtr.Zero, Send(form, "WM_CLAROBOOK_PLAY"));
                Assert.Equal(new IntPtr(1), Send(form, "WM_CLAROBOOK_STOP"));
                Send(form, "WM_CLAROBOOK_STOP_EX");
                Assert.False(Playing(form));
            }
        }

        [Fact]
        public void ExitSavesSettingsAndClosesEveryDocument()
        {
            // No using block here: Exit must close and dispose the form itself, which the final
            // assertion checks.
            MainForm form = Reader.Open(Pdf);
            AxCoPDFXCview view = View(form);
            Settings.Default.Volume = 35;
            string output = Reader.Output(() => Click(form, "mMenuFileExit"));
            Reader.Pump(300);
            // The Volume was set only in memory. Reload discards in-memory values, so reading 35
            // afterwards proves that Exit saved it.
            Settings.Default.Reload();
            Assert.Equal(35, Settings.Default.Volume);
            Assert.Contains("PDFXCview: saving settings", output);
            int count;
            // The viewer is kept from before Exit so that its document count can still be read
            // after the form is disposed.
            view.GetDocumentsCount(out count);
            Assert.Equal(0, count);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void SettingsLeftAtTheirDefaultsSurviveARestart()
        {
            // Reset, toggling the Rotate bar and then exiting must leave the stored ColourMode at
            // "Windows" and RotateViewVisible on once Reload reads the file again.
            Settings.Default.Reset();
            MainForm form = Reader.Open(Pdf);
            Click(form, "mMenuViewToolbarsRotate");
            Click(form, "mMenuFileExit");
            Reader.Pump(300);
            Settings.Default.Reload();
            // The accessibility dialog parses ColourMode when it opens.
            Assert.Equal("Windows", Settings.Default.ColourMode);
            Assert.True(Settings.Default.RotateViewVisible);
        }

        [Fact]
        public void ErrorsAreWrittenToTheEventLog()
        {
            string dir = EventLogDir();
            // The exception has an inner one, and the log must carry both messages.
            ErrorLogger.LogError(false, new InvalidOperationException("outer", new ArgumentException("inner")));
            string log = Logged(dir);
            Assert.Contains("Message: outer", log);
            Assert.Contains("Message: inner", log);
        }

        // The rules the jobs rest on.

        [Theory]
        [InlineData("View.Bars", "Zoom", 0, 1)]
        [InlineData("View.Panes", "Search", 1, 0)]
        [InlineData("View.Bars", "RotateView", 2, 0)]
        public void ToggleDocumentViewPropertyFlipsVisible(string prefix, string name, int before, int after)
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // The value is written with the "[#name]" path form and read back with the quoted
                // form. The row with 2 flipping to 0 shows that any non-zero value counts as
                // visible.
                View(form).SetProperty(prefix + "[#" + name + "].Visible", before);
                Reader.Call(form, "ToggleDocumentViewProperty", prefix, name);
                Assert.Equal(after, Reader.Property(form, prefix + "[\"" + name + "\"].Visible"));
            }
        }

        [Theory]
        [InlineData(75.0, "ZoomIn", 85.0)]
        [InlineData(87.6, "ZoomIn", 97.0)]
        [InlineData(75.0, "ZoomOut", 65.0)]
        [InlineData(10.0, "ZoomOut", 10.0)]
        [InlineData(5.0, "ZoomOut", 5.0)]
        public void ZoomStepsByTenAndStopsAtTen(double zoom, string step, double after)
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // Steps are ten in either direction. The case starting at 87.6 expects a whole
                // 97.0 and not 97.6, and at 10 or below a zoom-out leaves the zoom unchanged.
                View(form).SetDocumentProperty(0, "Pages.Zoom", zoom);
                Reader.Call(form, step);
                Assert.Equal(after, Doc(form, "Pages.Zoom"));
            }
        }

        [Fact]
        public void PermittedFeaturesTurnAllOnThenTheProtectedSetOff()
        {
            using (MainForm form = Reader.Open(Pdf))
            {
                // All features are switched off first, so the states read afterwards come only
                // from TurnOnPermittedFeatures. ToggleMenuBar is expected to stay off even then.
                Reader.Call(form, "TurnOffAllFeatures");
                Reader.Call(form, "TurnOnPermittedFeatures");
                Assert.Equal(1, Reader.Property(form, "Commands[\"Print\"].State"));
                Assert.Equal(1, Reader.Property(form, "Commands[\"ToggleFieldsPane\"].State"));
                Assert.Equal(0, Reader.Property(form, "Commands[\"ToggleMenuBar\"].State"));
                // Setting the private mProtected flag by reflection must switch Print,
                // SnapshotTool and ToggleFieldsPane off while ZoomIn stays on.
                typeof(MainForm).GetField("mProtected", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, true);
                Reader.Call(form, "TurnOnPermittedFeatures");
                Assert.Equal(0, Reader.Property(form, "Commands[\"Print\"].State"));
                Assert.Equal(0, Reader.Property(form, "Commands[\"SnapshotTool\"].State"));
                Assert.Equal(1, Reader.Property(form, "Commands[\"ZoomIn\"].State"));
                Assert.Equal(0, Reader.Property(form, "Commands[\"ToggleFieldsPane\"].State"));
            }
        }

        [Fact]
        public void XmlWriterWritesASectionPerColour()
        {
            string file = Path.Combine(Path.GetTempPath(), "xmlwriter.xml");
            // XMLWriter keeps static state, so the source and the data must be set before
            // WriteToPath.
            XMLWriter.SourcePath("book.pdf");
            XMLWriter.Data(new Dictionary<string, List<string>> { { "YELLOW_RTF", new List<string> { " a ", "b" } }, { "BLUE_RTF", new List<string>() } });
            XMLWriter.WriteToPath(file);
            XElement root = XDocument.Load(file).Root;
            Assert.Equal("book.pdf", (string)root.Attribute("source"));
            // Sections must follow the dictionary's insertion order. Entries are trimmed, so " a "
            // becomes "a", and an empty list still writes an empty Section.
            Assert.Equal(new[] { "YELLOW_RTF", "BLUE_RTF" }, root.Elements("Section").Select(s => (string)s.Attribute("colour")));
            Assert.Equal(new[] { "a", "b" }, root.Elements("Section").First().Elements("p").Select(p => p.Value));
            Assert.Empty(root.Elements("Section").Last().Elements());
        }

        [Fact]
        public void FullDisplayStringMarksEachInnerException()
        {
            // The chain A, B, C has two inner exceptions, so two start markers are expected. The
            // outer message must come first, B must come before C, and an end marker must be
            // followed by a blank line.
            Exception ex = new Exception("A", new Exception("B", new Exception("C")));
            string text = (string)CallStatic("Talsatec.BookReader.Program", "ToFullDisplayString", ex);
            Assert.StartsWith("Message: A" + Environment.NewLine, text);
            Assert.Equal(2, text.Split(new[] { "Inner Exception Start" }, StringSplitOptions.None).Length - 1);
            Assert.True(text.IndexOf("Message: B") < text.IndexOf("Message: C"));
            Assert.Contains("Inner Exception End " + Environment.NewLine + Environment.NewLine, text);
        }
    }
}
