/*
 * Handles the main window's user actions around a PDF viewer control and a speech engine: menu and
 * toolbar clicks, arrow-key navigation, the go-to-page box, printing, saving, annotation tools and
 * colour overrides for accessibility. Most actions go through mPdfView, using property paths and
 * named verbs addressed by mDocId and the current page index. Several one-shot timers defer work
 * to a later UI tick, and each one disables itself before doing anything, so every tick runs once
 * per enabling. Progress from background file tasks is passed to the progress dialog with Invoke,
 * and a count of finished tasks sets the dialog's title and starts the final load timer. Shared
 * flags such as mBlock, mProtected, mHasFile, mInit and mGoToPageTxtFocus link handlers that
 * otherwise run separately.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows;
using System.Speech.Synthesis;
using System.Speech.AudioFormat;
using SpeechLib;

using CalvaFen;
using PDFXCviewAxLib;

namespace Talsatec.BookReader
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Shows the speech settings dialog centred over the main form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void speechSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Hides the dialog first, so choosing the menu item while the dialog is already open
            // moves it and shows it again instead of leaving it where it was.
            speechSettingsForm.Visible = false;
            // Centres the dialog over this form: left = form left + half the form width - half the
            // dialog width. For example, a form at X 100 that is 800 wide with a dialog 400 wide
            // gives 100 + 400 - 200 = 300. The same sum is done vertically with the heights.
            speechSettingsForm.Location = new System.Drawing.Point(Location.X + Width / 2 - speechSettingsForm.Width / 2, Location.Y + Height / 2 - speechSettingsForm.Height / 2);
            // A manual start position makes Show use the Location just computed instead of letting
            // Windows place the dialog.
            speechSettingsForm.StartPosition = FormStartPosition.Manual;
            // Showing it modeless with this form as owner keeps it above the main window while the
            // main window stays usable.
            speechSettingsForm.Show(this);
        }

        /// <summary>
        /// Fires when file operations like build, convert, save and open are performed.
        /// This event is used as a way of tracking the progress of each operation and
        /// updating the progress bar based on if it's completed or not.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="tea">TaskEventArgs objec containing variables Progress and Complete.
        ///                   Progress represents a double between 0-1 which represents the percetange of completion the operation.
        ///                   Complete is a boolean to let us know if the operation is completed.</param>
        /// <see cref="UpdateFormProgressHandler" />
        /// <see cref="UpdateFormTitleHandler" />
        private void PDFFile_TaskProgress(object sender, TaskEventArgs tea)
        {
            // Every failure in this handler, including one from Invoke, is reported in a message
            // box instead of being thrown back into the task that raised the event.
            try
            {
                // mFuncComplete counts finished operations across successive events. It picks the
                // dialog title below and starts the load after the fourth completion.
                if (tea.Complete)
                {
                    ++mFuncComplete;
                }

                int progress = 0;

                // The very first report shows a fixed 5 percent, so the bar visibly moves before
                // real progress arrives. Later reports use the task's own fraction.
                if (!mInitProgress)
                {
                    progress = 5;
                    mInitProgress = true;
                }
                else
                {
                    // Progress is a fraction from 0 to 1, scaled to a whole percent and truncated.
                    // For example, 0.427 becomes 42.
                    progress = (int)(tea.Progress * 100);
                }

                // Delegates to the two handlers are stored so they can be passed to Invoke when
                // the event arrives on a thread other than the dialog's.
                updateFormProgress = UpdateFormProgressHandler;
                updateFormTitle = UpdateFormTitleHandler;

                // The event may be raised off the UI thread. Windows Forms controls may only be
                // touched on the thread that created them, so in that case the update is passed to
                // that thread with Invoke.
                if (frmProgress.InvokeRequired)
                {
                    frmProgress.Invoke(updateFormProgress, new object[] { progress });
                }
                else
                {
                    frmProgress.UpdateProgress(progress);
                }
                // The title follows the number of completed operations: none gives Building, one
                // Converting, two Saving and three Opening. Any other count keeps the default,
                // Building.
                String title = "Building";
                switch (mFuncComplete)
                {
                    case 0:
                        title = "Building";
                        break;

                    case 1:
                        title = "Converting";
                        break;

                    case 2:
                        title = "Saving";
                        break;

                    case 3:
                        title = "Opening";
                        break;
                }
                // The title is passed across threads the same way as the progress value, so both
                // updates reach the dialog in the order they were made.
                if (frmProgress.InvokeRequired)
                {
                    frmProgress.Invoke(updateFormTitle, new object[] { title });
                }
                else
                {
                    frmProgress.Text = title;
                }

                // After the fourth completion the sequence is finished. tmrLoad is started on the
                // UI thread and the counter goes back to 0, so the next file starts again at
                // Building.
                if (mFuncComplete == 4)
                {
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(() => tmrLoad.Enabled = true));
                    }
                    else
                    {
                        tmrLoad.Enabled = true;
                    }
                    mFuncComplete = 0;
                    mInitProgress = true;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Handler for setting the value of the progress bar.
        /// The invoke of this handler is in PDFFile_TaskProgress().
        /// </summary>
        /// <param name="progress">param: int progress</param>
        /// <see cref="PDFFile_TaskProgress"/>
        private void UpdateFormProgressHandler(int progress)
        {
            frmProgress.UpdateProgress(progress);
        }

        /// <summary>
        /// Handler for updating the title of the progress bar dialog.
        /// The invoke of this Handler is in PDFFile_TaskProgress().
        /// </summary>
        /// <param name="title">Title of the progress bar dialog. (String title)</param>
        /// <see cref="PDFFile_TaskProgress"/>
        private void UpdateFormTitleHandler(string title)
        {
            frmProgress.Text = title;
        }

        /// <summary>
        /// Handler for displaying an error message on top of all other windows.
        /// </summary>
        /// <param name="errorMessage">Error message. (String)</param>
        private void ShowErrorMessageHandler(string errorMessage)
        {
            // A new top-most form is used as the owner, so the message box opens above other
            // applications' windows and not only above this one.
            MessageBox.Show(new Form() { TopMost = true }, errorMessage);
        }

        /// <summary>
        /// Hides the progress bar dialog.
        /// </summary>
        private void HideFormProgressHandler()
        {
            frmProgress.Hide();
        }

        /// <summary>
        /// Moves/Skips to the next sentence of a given page.
        /// </summary>
        /// <see cref="TTSState"/>
        /// <see cref="ReadFrom"/>
        private void SkipToNextSentence()
        {
            // Reading is restarted through timer and not called directly. The state must be set
            // before the timer is enabled, so that its tick sees Playing and ContinueReading.
            DoStop();
            mState.SpeechState = TTSState.Playing;
            mState.ReadingStart = ReadFrom.ContinueReading;
            tmrNextSpeak.Enabled = true;
        }

        /// <summary>
        /// Moves/Skips to the previous sentence of a given page.
        /// If there is no previous sentence it stops.
        /// </summary>
        /// <see cref="TTSState"/>
        /// <see cref="ReadFrom"/>
        /// <see cref="DoStop"/>
        private void BackToPreviousSentence()
        {
            DoStop();
            // Moves the sentence index back by two before continuing. If the result falls below
            // zero (for example index 1 gives -1), the index is set to 0 and reading stays stopped
            // instead of restarting.
            mSentenceIndex -= 2;
            if (mSentenceIndex < 0)
            {
                mSentenceIndex = 0;
                DoStop();
                return;
            }
            mState.SpeechState = TTSState.Playing;
            mState.ReadingStart = ReadFrom.ContinueReading;
            tmrNextSpeak.Enabled = true;
        }

        /// <summary>
        /// Increases the speed of the sentence being read by a specifc amount.
        /// </summary>
        /// <see cref="SpeechSettingsDialog"/>
        private void IncreaseVoiceSpeedAmount()
        {
            speechSettingsForm.IncreaseVoiceSpeed();
        }
        
        /// <summary>
        /// Decrease the speed of the sentence being read by a specifc amount.
        /// </summary>
        /// <see cref="SpeechSettingsDialog"/>
        private void DecreaseVoiceSpeedAmount()
        {
            speechSettingsForm.DecreaseVoiceSpeed();
        }

        /// <summary>
        /// Disables the navigation and playback controls of the mainform.
        /// </summary>
        private void DisableGUI()
        {
            // DisableGUI and EnableGUI switch the same eight controls. A control added to one
            // method must be added to the other so the two stay mirror images.
            mNextPageBtn.Enabled = false;
            mPlayBtn.Enabled = false;
            mPreviousPageBtn.Enabled = false;
            mStopBtn.Enabled = false;
            mPageLbl.Enabled = false;
            mGoToPageTxt.Enabled = false;
            mMenuDocumentNextpage.Enabled = false;
            mMenuDocumentPreviouspage.Enabled = false;
        }

        /// <summary>
        /// Enables the navigation and playback controls of the mainform.
        /// </summary>
        private void EnableGUI()
        {
        	mNextPageBtn.Enabled = true;
            mPlayBtn.Enabled = true;
            mPreviousPageBtn.Enabled = true;
            mStopBtn.Enabled = true;
            mPageLbl.Enabled = true;
            mGoToPageTxt.Enabled = true;
            mMenuDocumentNextpage.Enabled = true;
            mMenuDocumentPreviouspage.Enabled = true;
        }

        /// <summary>
        /// Event called at the start when this form is first loaded.
        /// It starts the voice and toolbar timers, turns off the menu bars,
        /// sets the document mode and sets up the secondary languages.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Voice setup and toolbar setup are left to one-shot timers, so they run on a later
            // tick after Load has returned instead of inside it.
            tmrInitVoice.Enabled = true;
            tmrUpdateToolbars.Enabled = true;
            TurnOffMenuBars();
            SetDocumentMode(0);
            // The language combo is filled before this handler subscribes to its selection event.
            // Setting SelectedItem during that call therefore cannot reach
            // lpcboLanguages_VoiceEntrySelectionWasChanged.
            UpdateSecondaryLanguages(Properties.Settings.Default.UseTalsatecReadSettings);
            lpcboLanguages.VoiceEntrySelectionWasChanged += lpcboLanguages_VoiceEntrySelectionWasChanged;
        }

        /// <summary>
        /// When the timer ticks it stops, updates the toolbars and sets
        /// the Mainform init variable to true.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmrUpdateToolbars_Tick(object sender, EventArgs e)
        {
            // Disabling first makes this timer one-shot. mInit is set only after the toolbars have
            // been updated, so code that checks it sees a finished setup.
            tmrUpdateToolbars.Enabled = false;
            UpdateToolbars();
            mInit = true;
        }

        /// <summary>
        /// Check if the current document grants the given operation. 
        /// </summary>
        /// <param name="operation">Operation we are trying to check.</param>
        /// <returns>True if the operation is ganrted or false otherwise (boolean)</returns>
        private bool CheckOperationPermission(int operation)
        {
            try
            {
                Object lRetVal = null;
                // The viewer verb gets the operation flags in both argument slots. The result
                // counts as granted only when it is exactly 1.
                object[] lOpGrantedParams = { operation, operation };
                mPdfView.DoDocumentVerb(mDocId, null, "IsOperationGranted", lOpGrantedParams, out lRetVal, 0);
                return (int)lRetVal == 1;
            }
            catch
            {
                // Any failure, including a result that is not an int, is treated as not granted,
                // so callers fall back to denying the operation.
                return false;
            }
        }

        /// <summary>
        /// Checks if the current page has text.
        /// </summary>
        /// <see cref="PDFState"/>
        private void CheckForInitialText()
        {
            
            object lProperty = null;
            object lDef = null;
            PDFXCviewAxLib.IPDFXCsmartp lSP = null;
            try
            {
                // Asks the viewer for a handle to the current page's text, addressed by document
                // id and zero-based page index. If this fails, the page is treated as having no
                // text and the method ends.
                mPdfView.DoVerb("Documents[#" + mDocId + "].Pages[" + CurrentPageIndex() + "].Text", ".SP", lDef, out lProperty);
                lSP = (PDFXCviewAxLib.IPDFXCsmartp)lProperty;
                // The state is set to Normal first and is lowered to PageWithNoText below only if
                // the word count turns out to be zero.
                mState.PDF = PDFState.Normal;
            }
            catch
            {
                mState.PDF = PDFState.PageWithNoText;
                return;
            }

            lProperty = null;
            int lCount = 0;
            try
            {
                // If reading Words.Count fails, lCount stays 0, so an unreadable count is handled
                // the same as a page with no words.
                lSP.GetProperty("Words.Count", out lProperty);
                lCount = (int)lProperty;
            }
            catch
            {
            }
            if (lCount == 0)
            {
                mState.PDF = PDFState.PageWithNoText;
                return;
            }
        }

        /// <summary>
        /// Hides the language combo box when the TalsatecRead settings are used,
        /// otherwise shows it if secondary languages are enabled and fills it with the voice language entries.
        /// </summary>
        /// <param name="useTalsatecReadSettings">Bool to check if settings setting is set.</param>
        private void UpdateSecondaryLanguages(bool useTalsatecReadSettings)
        {
            // With TalsatecRead settings the combo is hidden and its entries are left as they are.
            // Otherwise its visibility follows SecondaryLanguagesEnabled and the entries are
            // rebuilt.
            if (useTalsatecReadSettings)
            {
                lpcboLanguages.Visible = false;
            }
            else
            {
                lpcboLanguages.Visible = Properties.Settings.Default.SecondaryLanguagesEnabled;
                List<VoiceLanguageEntry> entries = SpeechSettingsDialog.VoiceLanguageEntries();
                VoiceLanguageEntry.LoadDefaultEntries(entries);
                lpcboLanguages.VoiceLanguageEntries = entries;
                // Selects the first entry flagged Selected. If none is flagged, FirstOrDefault
                // returns null and nothing is selected.
                lpcboLanguages.SelectedItem = entries.Where<VoiceLanguageEntry>(x => x.Selected).FirstOrDefault();
            }
        }

        /// <summary>
        /// Sets the voice of the language selected by the user in the language combo box.
        /// </summary>
        /// <param name="oldEntry">The preivous voice list entry we are in.</param>
        /// <param name="newEntry">The new voice entry we want.</param>
        private void lpcboLanguages_VoiceEntrySelectionWasChanged(VoiceLanguageEntry oldEntry, VoiceLanguageEntry newEntry)
        {
            // Keeps the speech settings dialog, the active voice and the stored setting in step
            // with the chosen entry. Only the in-memory setting changes here, because this handler
            // never calls Save.
            speechSettingsForm.SetCurrentSettings(newEntry.SelectedVoiceName);
            SetVoiceSettings(newEntry.SelectedVoiceName);
            Properties.Settings.Default.SelectedVoiceName = newEntry.SelectedVoiceName;
        }

        /// <summary>
        /// Returns the index of the voice, needs the name of the voice.
        /// </summary>
        /// <param name="voiceName">The name of the voice you are looking for.</param>
        /// <returns>The index of the voice or -1 if it is not found.</returns>
        private int IndexOfVoice(string voiceName)
        {
            try 
            {
                int index = 0;
                // Walks the installed voices in order and returns the position of the first one
                // whose description equals the name or starts with it. For example, with
                // descriptions "Voice A" and "Voice AB", the name "Voice AB" gives 1, while
                // "Voice" gives 0 because the first prefix match wins.
                foreach (ISpeechObjectToken token in mInstalledVoices)
                {
                    if (voiceName.Equals(token.GetDescription(0)) || token.GetDescription(0).StartsWith(voiceName))
                        return index;
                    index++;
                }
            
                return -1;
            }
            catch
            {
                // Any exception, such as a null name or an unreadable token, returns -1, the same
                // as a name that matches nothing.
                return -1;
            }
        }

        /// <summary>
        /// Timer for opening the file, stops and opens the file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmrOpenFile_Tick(object sender, EventArgs e)
        {
            // The timer is disabled before OpenFile, so it fires once per enabling even if
            // OpenFile takes longer than the interval or shows a dialog.
            tmrOpenFile.Enabled = false;
            OpenFile();
        }

        /// <summary>
        /// When trbVolume leaves, set the program to tabbed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trbVolume_Leave(object sender, EventArgs e)
        {
            // mTabbed is raised when focus leaves the volume slider and is cleared again only when
            // tmrTabbed ticks. This handler does not start that timer.
            mTabbed = true;
        }

        /// <summary>
        /// When the timer tabbed ticks, it stops and resets the tabbed flag.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmrTabbed_Tick(object sender, EventArgs e)
        {
            tmrTabbed.Enabled = false;
            mTabbed = false;
        }

        /// <summary>
        /// When the timer finshedloading ticks, it stops and 
        /// marks that it isn't loading anymore.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmrFinishedLoading_Tick(object sender, EventArgs e)
        {
            tmrFinishedLoading.Enabled = false;
            // Clearing mLoading here means the loading state lasts at least one timer interval
            // after the timer is enabled.
            mLoading = false;
        }

        /// <summary>
        /// When the timer tmrload ticks, it stops and resets the loaded file flag.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmrLoad_Tick(object sender, EventArgs e)
        {
            // tmrLoad is started by PDFFile_TaskProgress after the fourth completed operation, so
            // mLoadedFile is cleared one interval after the open sequence has finished.
            tmrLoad.Enabled = false;
            mLoadedFile = false;
        }

        /// <summary>
        /// When the timer tmrLoadDragged ticks, it stops and it handles
        /// the file that was dragged onto the form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="HandleFile(string)" />
        private void tmrLoadDragged_Tick(object sender, EventArgs e)
        {
            // The timer is disabled before HandleFile, so a slow or failing open cannot make the
            // tick repeat. The path comes from mDraggedDocument, which must be set before this
            // timer is enabled.
            tmrLoadDragged.Enabled = false;
            HandleFile(mDraggedDocument);
        }

        /// <summary>
        /// When the timer tmrSetDefaultZoom ticks, it stops and the pdf view
        /// sets the zoom of the document to the mZoomMode.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmrSetDefaultZoom_Tick(object sender, EventArgs e)
        {
            // The zoom is applied from a later tick using mZoomMode. If no document is open or the
            // verb fails, the error is ignored and the zoom stays as it was.
            tmrSetDefaultZoom.Enabled = false;
            try
            {
                Object lRetVal = null;
                mPdfView.DoVerb("Documents[#" + mDocId + "].Pages.Zoom", "Set", mZoomMode, out lRetVal);
            }
            catch
            {
            }
        }

        /// <summary>
        /// When the timer tmrResetProgressbar ticks it stops, the progress
        /// bar is hidden as it is not needed anymore.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="Progress" />
        private void tmrResetProgressbar_Tick(object sender, EventArgs e)
        {
            // The timer is disabled on the UI thread (through Invoke when needed), and then the
            // progress dialog is hidden.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => tmrResetProgressbar.Enabled = false));
            }
            else
            {
                tmrResetProgressbar.Enabled = false;
            }
            frmProgress.Hide();
        }

        /// <summary>
        /// Sets a property of the pdf view when called.
        /// </summary>
        /// <param name="property">String for setting the properties variable</param>
        /// <param name="value">Value for the property being set (this)</param>
        private void accessibilityForm_SetProperty(string property, object value)
        {
            try
            {
                // Passes a property from the accessibility form straight to the viewer. A rejected
                // name or value is ignored without any feedback.
                mPdfView.SetProperty(property, value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does Left arrow key.
        /// </summary>
        private void DoLeftArrowKey()
        {
            try
            {
                // mBlock limits how fast the arrow keys act: after one skip, further presses are
                // ignored until tmrBlockSkip ticks and clears it.
                if (!mBlock)
                {
                    // Ctrl+Left goes back one sentence. At the first sentence (index 0 or less) it
                    // only stops reading and returns before the block is set. Plain Left goes to
                    // the previous page.
                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (mSentenceIndex <= 0)
                        {
                            DoStop();
                            return;
                        }
                        BackToPreviousSentence();
                    }
                    else
                    {
                        GotoNeighbourPage(-1);

                    }
                    // The block is set after both sentence moves and page moves, so neither can
                    // repeat until tmrBlockSkip ticks.
                    mBlock = true;
                    tmrBlockSkip.Enabled = true;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Does the Right arrow key.
        /// </summary>
        private void DoRightArrowKey()
        {
            try
            {
                if (!mBlock)
                {
                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        // A sentence count of -1 makes Ctrl+Right do nothing. Ctrl+Right also does
                        // nothing once the index has reached the count, so it never moves past the
                        // last sentence.
                        if (mSentenceCount == -1)
                        {
                            return;
                        }
                        if (mSentenceIndex >= mSentenceCount)
                        {
                            return;
                        }
                        SkipToNextSentence();
                    }
                    else
                    {
                        // Plain Right goes to the next page, with the same block afterwards as
                        // Left.
                        GotoNeighbourPage(1);
                    }
                    mBlock = true;
                    tmrBlockSkip.Enabled = true;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Timer which releases the skip block when it ticks.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="DoRightArrowKey" />
        /// <see cref="DoLeftArrowKey" />
        private void tmrBlockSkip_Tick(object sender, EventArgs e)
        {
            // The interval of this timer is the minimum gap between two arrow-key skips.
            tmrBlockSkip.Enabled = false;
            mBlock = false;
        }

        /// <summary>
        /// Shows the accessibility settings dialog. If it is closed with OK
        /// the colour overrides are applied to the pdf view, otherwise
        /// the settings are reloaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMenuOptionsAccessibility_Click(object sender, EventArgs e)
        {
            // The dialog is disposed when the using block ends, however it was closed.
            using (var settingsForm = new AccessibilitySettingsDialog())
            {
                if ((settingsForm.ShowDialog(this)) == System.Windows.Forms.DialogResult.OK)
                {
                   // The viewer takes 1 or 0, not bool, so each flag is converted. Use is written
                   // in both cases so that turning overrides off takes effect. The detailed colour
                   // properties are sent only when overrides are on.
                   mPdfView.SetProperty("PageDisplay.Colors.Overrides.Use", Properties.Settings.Default.OverrideDocumentColours ? 1 : 0);
                   if (Properties.Settings.Default.OverrideDocumentColours)
                   {
                       mPdfView.SetProperty("PageDisplay.Colors.Overrides.Mode", Properties.Settings.Default.ColourMode);
                       mPdfView.SetProperty("PageDisplay.Colors.Overrides.Predefined", Properties.Settings.Default.PredefinedStyleIdx);
                       mPdfView.SetProperty("PageDisplay.Colors.Overrides.Custom.Background", Properties.Settings.Default.BackgroundCustomColour);
                       mPdfView.SetProperty("PageDisplay.Colors.Overrides.Custom.UseText", Properties.Settings.Default.SetTextColour ? 1 : 0);
                       mPdfView.SetProperty("PageDisplay.Colors.Overrides.Custom.TextFill", Properties.Settings.Default.TextCustomColour);
                       mPdfView.SetProperty("PageDisplay.Colors.Overrides.Custom.UseLineArt", Properties.Settings.Default.SetLineArtColour ? 1 : 0);
                       mPdfView.SetProperty("PageDisplay.Colors.Overrides.Custom.LineArtFill", Properties.Settings.Default.FillCustomColour);
                       mPdfView.SetProperty("PageDisplay.Colors.Overrides.Custom.LineArtStroke", Properties.Settings.Default.StrokeCustomColour);
                   }
                }
                else
                {
                   // Cancelling reloads the settings from their saved store, which discards any
                   // values left changed in memory.
                   Properties.Settings.Default.Reload();
                }
            }
        }

        /// <summary>
        /// Go to page text box, entering the text box will select everything in the box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mGoToPageTxt_Enter(object sender, EventArgs e)
        {
            // MouseButtons is 0 when focus arrives from the keyboard, for example with Tab, and
            // then the text is selected at once. Entry by mouse is left to mGoToPageTxt_MouseUp,
            // because the click would otherwise replace the selection with a caret.
            if (System.Windows.Forms.Control.MouseButtons == 0)
            {
                mGoToPageTxt.SelectAll();
                mGoToPageTxtFocus = true;
            }
        }

        /// <summary>
        /// When the Return key is pressed, it goes to the page typed in the box
        /// if it is a valid page number of the document.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mGoToPageTxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                //Return key
                if (e.KeyChar == (char)13)
                {
                    object pages = null;
                    // The page count is read again on every Return, so it always matches the open
                    // document.
                    mPdfView.GetProperty("Documents[#" + mDocId + "].Pages.Count", out pages);

                    int CurrentGoPage;
                    // The typed number is one-based and must lie between 1 and the page count. The
                    // viewer's Pages.Current is zero-based, so typing 3 sets index 2. Text that is
                    // not a number, 0, or a number above the count is ignored.
                    if (int.TryParse(mGoToPageTxt.Text, out CurrentGoPage) && CurrentGoPage <= Convert.ToInt32(pages) && CurrentGoPage > 0)
                    {
                        try
                        {
                                mPdfView.SetDocumentProperty(mDocId, "Pages.Current", CurrentGoPage - 1);
                                // Handled is set only when a page change was attempted, which
                                // keeps that Return key from reaching the default handling.
                                e.Handled = true;
                        }
                        catch (Exception err)
                        {
                            // A page change the viewer rejects is logged instead of shown, and the
                            // key is still marked as handled.
                            ErrorLogger.LogError(false, err);
                            e.Handled = true;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// When the mouse is clicked on it it will select everything in the box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="mea"></param>
        private void mGoToPageTxt_MouseUp(object sender, MouseEventArgs mea)
        {
            // Selects all on the first click after entering, but only if that click left no
            // selection, so a user who drags over part of the text keeps it. mGoToPageTxtFocus
            // then stops later clicks from selecting everything again until the box is left.
            if (!mGoToPageTxtFocus && mGoToPageTxt.SelectionLength == 0)
            {
                mGoToPageTxt.SelectAll();
                mGoToPageTxtFocus = true;
            }
        }

        /// <summary>
        /// When leaving the Go to page box, it resets the focus flag.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mGoToPageTxt_Leave(object sender, EventArgs e)
        {
            // Clearing the flag lets the next entry into the box select all the text again.
            mGoToPageTxtFocus = false;
        }

        /// <summary>
        /// When the MenuFilePrint item is clicked it prints the document.
        /// If the document is protected only the current page is printed,
        /// in grayscale and as images.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMenuFilePrint_Click(object sender, EventArgs e)
        {
            try
            {
                // Print operations are allowed on the viewer before any printing starts.
                mPdfView.SetProperty("General.DenyAllPrintOperations", 0);
                new Thread(() =>
                {
                    this.Invoke((ThreadStart)(() => mMenuFilePrint.Enabled = true));
                })
                { IsBackground = true }.Start();
                // A protected document prints only the current page, with markups, notes and
                // pop-ups, in greyscale and as images. Both the image and gradient resolution are
                // set to 100, and print denial is switched back on once PrintDocument returns or
                // fails.
                if (mProtected)
                {
                    mPdfView.SetProperty("General.DenyAllPrintOperations", 0);
                    mPdfView.SetProperty("Print.PrintSpec", "DocumentAndMarkups");
                    // CurrentPageIndex is zero-based, so one is added for the range text. For
                    // example, index 4 prints page 5.
                    mPdfView.SetProperty("Print.RangeText", (CurrentPageIndex() + 1).ToString());
                    mPdfView.SetProperty("Print.RangeType", "Exact");
                    mPdfView.SetProperty("Print.AsGrayscale", 1);
                    mPdfView.SetProperty("Print.AsImages", 1);
                    mPdfView.SetProperty("Print.AsImagesMaxResol", 100);
                    mPdfView.SetProperty("Print.GradientsResol", 100);
                    mPdfView.SetProperty("Print.NotesAndPopups", 1);
                    mPdfView.PrintDocument(mDocId, 2);
                    mPdfView.SetProperty("General.DenyAllPrintOperations", 1);
                }
                else
                {
                    mPdfView.PrintDocument(mDocId);
                }
            }
            catch (System.Runtime.InteropServices.COMException lErr)
            {
                // COM failures are turned into a readable reason through the viewer and written to
                // the console. The user sees no message.
                if (mProtected)
                {
                    mPdfView.SetProperty("General.DenyAllPrintOperations", 1);
                }
                string lError = string.Empty;
                mPdfView.GetTextFromResult(lErr.ErrorCode, out lError);
                Console.WriteLine("Reason: {0}", lError);
            }
        }
#pragma warning disable 0169
        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
#pragma warning restore 0169

        /// <summary>
        /// When the mMenuEditUndo button is clicked it will fire the commandUndo variable
        /// to undo the last change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMenuEditUndo_Click(object sender, EventArgs e)
        {
            object lRetVal;
            // Runs the viewer's undo command. Unlike most handlers in this form, an exception here
            // is not caught.
            mPdfView.DoVerb(null, "ExecuteCommand", CommandUndo, out lRetVal);
        }

        /// <summary>
        /// When the mMenuEditRedo button is clicked it will fire the commandRedo variable
        /// to redo the last undone change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMenuEditRedo_Click(object sender, EventArgs e)
        {
            object lRetVal;
            mPdfView.DoVerb(null, "ExecuteCommand", CommandRedo, out lRetVal);
        }

        /// <summary>
        /// Enables the edit, print, export and annotation menu items depending on the
        /// state of the corresponding commands and if a file is loaded,
        /// and sets a number of unused tools offline.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mUpdateMenusTmr_Tick(object sender, EventArgs e)
        {
            try
            {
                object lVal;
                // Polled on a timer: each edit menu item is enabled only while the viewer reports
                // that command's state as 1.
                mPdfView.GetProperty("Commands[\"Undo\"].State", out lVal);
                mMenuEditUndo.Enabled = ((int)lVal) == 1;
                mPdfView.GetProperty("Commands[\"Redo\"].State", out lVal);
                mMenuEditRedo.Enabled = ((int)lVal) == 1;
                mPdfView.GetProperty("Commands[\"SelectAll\"].State", out lVal);
                mMenuEditSelectall.Enabled = ((int)lVal) == 1;
                mPdfView.GetProperty("Commands[\"Copy\"].State", out lVal);
                mMenuEditCopy.Enabled = ((int)lVal) == 1;
                mPdfView.GetProperty("Commands[\"Print\"].State", out lVal);
                // Print stays enabled for protected documents even when the viewer's Print command
                // is unavailable, as long as a file is loaded.
                mMenuFilePrint.Enabled = ((mProtected || (int)lVal == 1) && mHasFile);
                mMenuFileExport.Enabled = mHasFile;
                mMenuAnnotationsSaveAs.Enabled = mHasFile;
                mMenuAnnotationsLoad.Enabled = mHasFile;
                // These drawing tools are set offline on every tick, so any change to their state
                // is undone by the next tick. If any read above throws, the rest of the tick is
                // skipped and the later items keep their previous state.
                mPdfView.SetProperty("Commands[\"CalloutTool\"].State", "Offline");
                mPdfView.SetProperty("Commands[\"LineTool\"].State", "Offline");
                mPdfView.SetProperty("Commands[\"OvalTool\"].State", "Offline");
                mPdfView.SetProperty("Commands[\"PolyLineTool\"].State", "Offline");
                mPdfView.SetProperty("Commands[\"PolygonTool\"].State", "Offline");
                mPdfView.SetProperty("Commands[\"CloudTool\"].State", "Offline");
                mPdfView.SetProperty("Commands[\"FileAttachmentTool\"].State", "Offline");
                mPdfView.SetProperty("Commands[\"PencilTool\"].State", "Offline");
                mPdfView.SetProperty("Commands[\"EraserTool\"].State", "Offline");
                mPdfView.SetProperty("Commands[\"StampTool\"].State", "Offline");

            }
            catch
            {
            }
        }

        /// <summary>
        /// When the mMenuEditSelectall item is clicked it will select all the text.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMenuEditSelectall_Click(object sender, EventArgs e)
        {
            object lRetVal;
            mPdfView.DoVerb(null, "ExecuteCommand", CommandSelectAll, out lRetVal);
        }

        /// <summary>
        /// When the mMenuEditCopy item is clicked it will copy the selection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMenuEditCopy_Click(object sender, EventArgs e)
        {
            object lRetVal;
            mPdfView.DoVerb(null, "ExecuteCommand", CommandCopy, out lRetVal);
        }

        /// <summary>
        /// This event does nothing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// When the note button is clicked it sets the active tool to StickyNote.
        /// That way you can draw a note onto what ever page you are on.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolStickyBtn_Click(object sender, EventArgs e)
        {
            ToggleToolbar(mToolStickyBtn, "StickyNote");
        }

        /// <summary>
        /// When the type button is clicked it sets the active tool to TypeWriter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolTypeBtn_Click(object sender, EventArgs e)
        {
            ToggleToolbar(mToolTypeBtn, "TypeWriter");
        }

        /// <summary>
        /// When a toolbar item is clicked it unchecks
        /// all the others and checks itself. The active tool is then set
        /// to the tool passed in as a string.
        /// </summary>
        /// <param name="button">ToolStripButton buttons (ToolStripButton)</param>
        /// <param name="tool">Tool that is being drawn (string tool)</param>
        private void ToggleToolbar(ToolStripButton button, string tool)
        {
            try
            {
                //Uncheck all tools
                foreach (ToolStripItem tb in mShapesTlb.Items)
                {
                    if (tb is ToolStripButton)
                        (tb as ToolStripButton).Checked = false;
                }

                //Check the required tool
                button.Checked = true;
                // The viewer's active tool is set last, by name. If the viewer rejects it, the
                // catch ignores the error.
                mPdfView.SetProperty("Tools.Active", tool);
            }
            catch
            {
            }
        }

        /// <summary>
        /// When the text area button is clicked it sets the active tool to TextBox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolTextAreaBtn_Click(object sender, EventArgs e)
        {
            ToggleToolbar(mToolTextAreaBtn, "TextBox");
        }

        /// <summary>
        /// When the highlight yellow button is clicked it will draw
        /// on the screen while in the !highlight! tool.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolHighlightYellowBtn_Click(object sender, EventArgs e)
        {
            // The colour is written into highlight style 0 before the tool is activated, so
            // Highlight starts with it. The other colour buttons below follow the same order with
            // their own values.
            mPdfView.SetProperty("Commenting.Highlight.Styles[0].SColor", 0xFFFF);
            ToggleToolbar(mToolHighlightYellowBtn, "Highlight");
        }

        /// <summary>
        /// When the highlight green button is clicked it will draw
        /// on the screen while in the !highlight! tool.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolHighlightGreenBtn_Click(object sender, EventArgs e)
        {
            mPdfView.SetProperty("Commenting.Highlight.Styles[0].SColor", 0xFF00);
            ToggleToolbar(mToolHighlightGreenBtn, "Highlight");
        }

        /// <summary>
        /// When the highlight blue button is clicked it will draw
        /// on the screen while in the !highlight! tool.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolHighlightBlueBtn_Click(object sender, EventArgs e)
        {
            mPdfView.SetProperty("Commenting.Highlight.Styles[0].SColor", 0xFFCCCC);
            ToggleToolbar(mToolHighlightBlueBtn, "Highlight");
        }

        /// <summary>
        /// When the highlight red button is clicked it will draw
        /// on the screen while in the !highlight! tool.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolHighlightRedBtn_Click(object sender, EventArgs e)
        {
            mPdfView.SetProperty("Commenting.Highlight.Styles[0].SColor", 0xCCCCFF);
            ToggleToolbar(mToolHighlightRedBtn, "Highlight");
        }

        /// <summary>
        /// When the highlight orange button is clicked it will draw
        /// on the screen while in the !highlight! tool.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolHighlightOrangeBtn_Click(object sender, EventArgs e)
        {
            mPdfView.SetProperty("Commenting.Highlight.Styles[0].SColor", 0xCCFF);
            ToggleToolbar(mToolHighlightOrangeBtn, "Highlight");
        }

        /// <summary>
        /// When the highlight purple button is clicked it will draw
        /// on the screen while in the !highlight! tool.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolHighlightPurpleBtn_Click(object sender, EventArgs e)
        {
            mPdfView.SetProperty("Commenting.Highlight.Styles[0].SColor", 0xFF88CC);
            ToggleToolbar(mToolHighlightPurpleBtn, "Highlight");
        }

        /// <summary>
        /// When the strike tool is clicked it sets the active tool to the StrikeOut 
        /// option. That way if the mouse is clicked and dragged, it will strike out
        /// the part that is selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolStrikeBtn_Click(object sender, EventArgs e)
        {
            ToggleToolbar(mToolStrikeBtn, "StrikeOut");
        }


        /// <summary>
        /// When the underline tool is clicked it sets the active tool to the Underline 
        /// option. That way if the mouse is clicked and dragged, it will Underline
        /// the part that is selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolUnderlineBtn_Click(object sender, EventArgs e)
        {
            ToggleToolbar(mToolUnderlineBtn, "Underline");
        }

        /// <summary>
        /// When the arrow tool is clicked it sets the active tool to Arrow.
        /// If the mouse is clicked down and dragged it will draw a line
        /// with an arrow.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolArrowBtn_Click(object sender, EventArgs e)
        {
            // Arrow, Rect, Line and Oval are set through the same helper as the text tools, even
            // though mUpdateMenusTmr_Tick sets several other drawing commands offline.
            ToggleToolbar(mToolArrowBtn, "Arrow");
        }

        /// <summary>
        /// When the rectangle tool is clicked or selected it enables
        /// the Rect option. That way if the mouse is clicked and dragged
        /// it will draw a rectangle.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolRectangleBtn_Click(object sender, EventArgs e)
        {
            ToggleToolbar(mToolRectangleBtn, "Rect");
        }

        /// <summary>
        /// When the SaveAs button is clicked and the document is protected it asks
        /// for a file name with a .spf extension and saves through mMenuFileSave_Click.
        /// If it is not protected, the pdf view's save as is used.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMenuFileSaveas_Click(object sender, EventArgs e)
        {
            if (mProtected)
            {
                var lSaveDlg = new SaveFileDialog();
                // The filter's description comes from the localised open-dialog text, and the
                // pattern restricts the choice to .spf files.
                lSaveDlg.Filter = mI18N["MainForm.ofdOpen.Filter"] + "|*.spf";
                if (lSaveDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    mFilePath = lSaveDlg.FileName;
                    mMenuFileSave_Click(sender, e);
                }
            }
            else
            {
                try
                {
                    // Unprotected documents use the viewer's own save-as. Any exception it raises
                    // is ignored.
                    mPdfView.SaveDocument(0, null, 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// When the mMenuFileSave button is clicked it saves the file
        /// to the current file path.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMenuFileSave_Click(object sender, EventArgs e)
        {
            //Security: Do not allow saving for protected files.
            if (mProtected)
                return;

            try
            {
                // Saves the active document to its own file. mFilePath is not used: it holds the
                // path of a protected document (ESDNow, or a refused Save As), never of this one.
                // A failed save is ignored without telling the user.
                mPdfView.SaveDocument(0, null, 0, 2);
            }
            catch
            {
            }
        }

        /// <summary>
        /// When the mToolCursorBtn is clicked it sets the active tool to Select.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolCursorBtn_Click(object sender, EventArgs e)
        {
            ToggleToolbar(mToolCursorBtn, "Select");
        }

        /// <summary>
        /// When the mToolLineBtn is clicked it sets the active tool to Line.
        /// </summary>
        /// <param name="sender">Sender is the object passed as event.</param>
        /// <param name="e">The e being passed is the event arg being returned</param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolLineBtn_Click(object sender, EventArgs e)
        {
            ToggleToolbar(mToolLineBtn, "Line");
        }

        /// <summary>
        /// When the mToolEllipseBtn is clicked it will enable
        /// the oval tool that will when active detect the mouse click down
        /// and drag and draw an ellipse with it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ToggleToolbar(System.Windows.Forms.ToolStripButton,string)"/>
        private void mToolEllipseBtn_Click(object sender, EventArgs e)
        {
            ToggleToolbar(mToolEllipseBtn, "Oval");
        }

        /// <summary>
        /// When the mMenuExportSubToImage button is clicked it exports to an image.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <see cref="ExportImage()"/>
        private void mMenuExportSubToImage_Click(object sender, EventArgs e)
        {
            ExportImage();
        }


        /// <summary>
        /// When the mMenuAnnotationsSaveAs is clicked, it will
        /// export the annotations of the document.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMenuAnnotationsSaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                Object lRetVal;
                // Annotation export and import use the viewer's own commands, which run inside the
                // viewer. Any failure is ignored.
                mPdfView.DoVerb(null, "ExecuteCommand", CommandExportAnnots, out lRetVal);
            }
            catch
            {
            }
        }

        /// <summary>
        /// When the mMenuAnnotationsLoad is clicked, it will
        /// import annotations into the document.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMenuAnnotationsLoad_Click(object sender, EventArgs e)
        {
            try
            {
                Object lRetVal;
                mPdfView.DoVerb(null, "ExecuteCommand", CommandImportAnnots, out lRetVal);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the TalsatecRead settings when requested by the speech settings form.
        /// </summary>
        void speechSettingsForm_SetTalsatecReadSettings()
        {
            // Called from the speech settings form and forwarded unchanged, so that form never has
            // to reach into this one.
            SetTalsatecReadSettings();
        }

        /// <summary>
        /// Sets the voice and rate setting depending on the user.
        /// </summary>
        /// <param name="voiceRate">voice speed settings (int)</param>
        /// <param name="voiceName">The name of the voice (string)</param>
        /// <param name="useTalsatecReadSettings">True or false value if we retreived setting from settings file(bool)</param>
        void speechSettingsForm_SetVoiceSettings(int voiceRate, string voiceName, bool useTalsatecReadSettings)
        {
            // Passes the dialog's choice to the three-argument SetVoiceSettings overload. The
            // handlers around it use the overloads that take only a name or only a rate.
            SetVoiceSettings(voiceName, voiceRate, useTalsatecReadSettings);
        }

        /// <summary>
        /// Sets the actual speed we want it to proceed with. 
        /// </summary>
        /// <param name="voiceRate">voice speed settings (int)</param>
        void speechSettingsForm_SetVoiceSettingsRate(int voiceRate)
        {
            SetVoiceSettings(voiceRate);
        }

        /// <summary>
        /// Used when selecting the primary and secondary language settings.
        /// </summary>
        /// <param name="useTalsatecReadSettings">Checks if we are using setting file settingss (bool)</param>
        /// <see cref="UpdateSecondaryLanguages(bool)"/>
        void speechSettingsForm_SetSecondaryLanguages(bool useTalsatecReadSettings)
        {
            // Rebuilds or hides the language combo whenever the speech settings form changes the
            // TalsatecRead option, using the same rules as at startup.
            UpdateSecondaryLanguages(useTalsatecReadSettings);
        }

        protected override void Dispose(bool disposing)
        {
            // Follows the Windows Forms designer pattern: the components container is disposed
            // only when called with disposing set, not from a finaliser, and then the base form
            // releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
