/*
 * Glue between the form and the embedded PDF viewer control, plus the speech engines. Nearly every
 * action drives mPdfView with string property paths or verbs, and wraps the call in try/catch so
 * that a failing viewer call falls back to a default instead of throwing. It covers several jobs:
 * reading words inside a rectangle through viewer JavaScript, reading the selected annotation, and
 * toggling panes, bars and zoom. Protection works by switching viewer commands Offline or Online
 * from the mProtected flag, which CheckProtection sets before TurnOnPermittedFeatures reads it.
 * Voice selection chooses between the AcaSpeak voice list and the SAPI mVoice, recording which one
 * in mVoiceType.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using AcaSpeakNet;
using AxPDFXCviewAxLib;
using PDFXCviewAxLib;

namespace Talsatec.BookReader
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Collects the words of one page that lie inside the rectangle of stringQuad, by running a
        /// JavaScript function inside the viewer. The page number and the four edges are spliced
        /// into the script text as numbers. A word is kept when all four corners of any one of its
        /// quads fall inside the rectangle. The kept words are joined with single spaces.
        /// </summary>
        private string GetTextFromQuads(StringQuad stringQuad, int page)
        {
            string TextFromQuads = "";
            StringBuilder wholeString = new StringBuilder();

            try
            {
                // The script floors left and bottom and adds 0.1 to right and top before rounding
                // them to two decimals, which widens the box slightly. For example, Left 10.7,
                // Bottom 20.3, Right 100 and Top 40 become 10, 20, 100.10 and 40.10. toFixed
                // yields strings, but JavaScript's relational comparison turns them back into
                // numbers against the quad coordinates.
                mPdfView.RunJavaScript(@"  function TextFromRange(){
                                                var pageNum =" + page + @"
                                                var nWordsCount = this.getPageNumWords(pageNum);
                                                var sText = """";
                                                var left = " + stringQuad.Left + @";
                                                var bottom = " + stringQuad.Bottom + @";
                                                var top = " + stringQuad.Top + @";
                                                var right = " + stringQuad.Right + @";
                                                left = Math.floor(left);
                                                bottom = Math.floor(bottom);
                                                right = +parseFloat(right); right = +right + 0.1; right = parseFloat(right).toFixed(2);
                                                top  = +parseFloat(top); top = +top + 0.1; top = parseFloat(top).toFixed(2);

                                                for (var i = 0; i < nWordsCount; i++)
                                                {
                                                    var q = this.getPageNthWordQuads(pageNum, i);
                                                    if(!!q)
                                                    {
    	                                            var numQuads = q.length;
    	                                            var wordInRect = false;
    	                                                for (j = 0; j < numQuads; j++)
    	                                                    {
                                                                var a = q[j];
                                                                if ((a[0] >= left) && (a[0] <= right) &&
                                                                (a[2] >= left) && (a[2] <= right) &&
                                                                (a[4] >= left) && (a[4] <= right) &&
                                                                (a[6] >= left) && (a[6] <= right) &&
                                                                (a[1] >= bottom) && (a[1] <= top) &&
                                                                (a[3] >= bottom) && (a[3] <= top) &&
                                                                (a[5] >= bottom) && (a[5] <= top) &&
                                                                (a[7] >= bottom) && (a[7] <= top))
                                                                {
                                                                    wordInRect = true;
                                                                    break;
                                                                }
                                                            }
                                                }
                                                if (wordInRect)
                                                {
                                                    if (sText != """") sText += "" "";
                                                    sText += this.getPageNthWord(pageNum, i);
                                                }
                                            }
                                            return sText;
                                            }
                                            TextFromRange();", out TextFromQuads, 0, 0);
                // A trailing space is appended so that text from successive calls can be
                // concatenated without words running together.
                wholeString.Append(TextFromQuads + " ");


            }
            catch
            {

            }

            // If the script call throws, nothing was appended and the result is an empty string
            // rather than null.
            return wholeString.ToString();
        }

        /// <summary>
        /// Returns -1 when no document is open (mDocId is 0). Otherwise it returns the
        /// annotation-type constant reported for the selected annotation when it is a note, text
        /// box or highlight, and 0 for no selection, an unparsable result or any other type.
        /// </summary>
        private int GetSelectedAnnotationType()
        {
            if (mDocId == 0) return -1;

            var data = GetSelectedAnnotationData("GetAnnotType");

            if (data != null)
            {
                int selectedAnnotationType;

                // The verb result is an object, so it is parsed through its string form; a
                // non-numeric result falls through to 0.
                if (int.TryParse(data.Result.ToString(), out selectedAnnotationType))
                {
                    switch (selectedAnnotationType)
                    {
                        case AnnotationTypeNote:
                            return MainForm.AnnotationTypeNote;

                        case AnnotationTypeTextBox:
                            return AnnotationTypeTextBox;

                        case AnnotationTypeHighlight:
                            return AnnotationTypeHighlight;

                        case 0:
                            return 0;
                    }
                }

                // Reached both for an unparsable result and for any numeric type outside the
                // switch cases.
                return 0;
            }
            else
                return 0;
        }

        /// <summary>
        /// Asks the viewer for the selected annotation as an int array holding the page index and
        /// the annotation index. It then runs annotCommand on that annotation of that page and
        /// wraps the page, index and command result together. It returns null when nothing is
        /// selected (negative page or null reply) or when any viewer call or cast throws.
        /// </summary>
        private SelectedAnnotationData GetSelectedAnnotationData(string annotCommand)
        {
            try
            {
                object docPages;
                object result;
                mPdfView.DoDocumentVerb(mDocId, "", "GetSelectedAnnot", null, out docPages, 8);

                if (docPages == null) return null;

                // The cast assumes the verb returns an int array; any other shape throws and is
                // turned into null by the catch.
                var selectedPageAnnot = (int[])docPages;

                int selectedPageNumber = selectedPageAnnot[0];
                if (selectedPageNumber >= 0)
                {
                    int selectedAnnot = selectedPageAnnot[1];


                    // The annotation index is passed as the verb argument, so annotCommand must be
                    // a page-level verb that accepts an annotation index.
                    mPdfView.DoVerb("Documents[#" + mDocId + "].Pages[" + selectedPageNumber + "]", annotCommand, selectedAnnot, out result, 8);
                    return new SelectedAnnotationData(selectedPageNumber, selectedAnnot, result);
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// One-shot load. The timer is disabled before HandleFile so that further ticks cannot
        /// start the same load again while the file is being opened.
        /// </summary>
        private void tmrLoadInitFile_Tick(object sender, EventArgs e)
        {
            tmrLoadInitFile.Enabled = false;
            HandleFile(mFileToLoad);
        }

        /// <summary>
        /// Applies the protection of the current document, found by its hash in
        /// documentHashNameDictionary; a hash that is missing there throws KeyNotFoundException.
        /// Around the global deny switches it records every open document's Modified flag and
        /// writes it back afterwards. Each document therefore ends with the same Modified value it
        /// had before the permission changes.
        /// </summary>
        private void CheckProtection()
        {

            var hash = GetHashForDoc();
            var currentDoc = documentHashNameDictionary[hash];
            var currentDocPath = currentDoc.ConcretePath;
            mProtected = currentDoc.IsProtected;

            var docCollection = documentHashNameDictionary.Values.ToArray();

            for (int i = 0; i < docCollection.Length; i++)
            {
                var currentDocInfo = docCollection[i];
                var docID = currentDocInfo.DocID;
                object shouldSaveResult = null;
                try
                {
                    mPdfView.GetDocumentProperty(docID, "Modified", out shouldSaveResult);
                }
                catch { }

                // The viewer reports the Modified property as an int, where 1 means modified. A
                // failed read leaves null, which counts as not modified.
                currentDocInfo.Modified = Convert.ToInt32(shouldSaveResult) == 1;


                // Writes the updated record back under the key whose value equals the collected
                // one. This stores the change even when the dictionary holds copies of the
                // records. The lookup is linear, so the loop costs grows with the square of the
                // number of open documents.
                var keyOnCollection = documentHashNameDictionary.FirstOrDefault(x => x.Value.Equals(docCollection[i])).Key;
                documentHashNameDictionary[keyOnCollection] = currentDocInfo;

            }


            // Protected documents get print and save denied globally, then the individual commands
            // switched Offline. The other branch clears export, print and save denials and
            // re-enables commands through TurnOnPermittedFeatures.
            if (mProtected)
            {
                mPdfView.SetProperty("General.DenyAllPrintOperations", 1, 0);
                mPdfView.SetProperty("General.DenyAllSaveOperations", 1, 0);

                TurnOffFeatures();
            }
            else
            {
                mPdfView.SetProperty("General.DenyAllExportOperations", 0, 0);
                mPdfView.SetProperty("General.DenyAllPrintOperations", 0, 0);
                mPdfView.SetProperty("General.DenyAllSaveOperations", 0, 0);

                TurnOnPermittedFeatures();
            }

            // Restores the Modified flags captured above. A failure on one document stops the
            // remaining restores, because the whole loop shares one catch.
            try
            {
                for (int i = 0; i < docCollection.Length; i++)
                {
                    var docId = docCollection[i].DocID;
                    var modified = docCollection[i].Modified;
                    mPdfView.SetDocumentProperty(docId, "Modified", modified);
                }
            }
            catch { }
        }

        /// <summary>
        /// Raises the volume trackbar by VOLUME_INCREMENT, clamped at Maximum. For example, with
        /// Value 95, Maximum 100 and an increment of 10, the sum 105 is not below 100, so Value
        /// becomes exactly 100 and the trackbar never receives an out-of-range value.
        /// </summary>
        private void VolumeUp()
        {
            if ((trbVolume.Value + VOLUME_INCREMENT) < trbVolume.Maximum)
            {
                trbVolume.Value += VOLUME_INCREMENT;
            }
            else
            {
                trbVolume.Value = trbVolume.Maximum;
            }
        }

        /// <summary>
        /// Mirror of VolumeUp that clamps at Minimum. For example, Value 5 with Minimum 0 and an
        /// increment of 10 gives -5, which is not above 0, so Value is set to 0.
        /// </summary>
        private void VolumeDown()
        {
            if ((trbVolume.Value - VOLUME_INCREMENT) > trbVolume.Minimum)
            {
                trbVolume.Value -= VOLUME_INCREMENT;
            }
            else
            {
                trbVolume.Value = trbVolume.Minimum;
            }
        }


        private void ZoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZoomIn();
        }

        /// <summary>
        /// Steps the zoom by ten percentage points from the value the viewer currently reports; for
        /// example, 75 becomes 85. It then re-enables the zoom-out menu once the level is at least
        /// 10.
        /// </summary>
        private void ZoomIn()
        {
            int zoomLevel = GetZoomLevel();

            zoomLevel += 10;

            SetZoomLevel(zoomLevel);

            if (GetZoomLevel() >= 10)
                mMenuViewZoomout.Enabled = true;
        }

        /// <summary>
        /// Sends a zoom percentage to the current document through ZoomString formatted with
        /// mDocId. Failures are ignored, so the zoom simply stays unchanged.
        /// </summary>
        private void SetZoomLevel(int newLevelPercentage)
        {
            object param = newLevelPercentage;

            object result;

            try
            {
                mPdfView.DoVerb(String.Format(ZoomString, mDocId), "Set", param, out result);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads the zoom of the current document. The viewer returns a double, which is truncated,
        /// so 87.6 becomes 87. On any failure it returns 1, which is below 10, so zoom-out callers
        /// treat the view as already at its minimum.
        /// </summary>
        private int GetZoomLevel()
        {
            object args = null;
            object result;
            try
            {
                mPdfView.DoVerb(String.Format(ZoomString, mDocId), "Get", args, out result);
                return (int)((double)result);
            }
            catch
            {
                return 1;
            }
        }

        /// <summary>
        /// At 10 percent or less the menu item is disabled instead of zooming further.
        /// </summary>
        private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (GetZoomLevel() <= 10)
                mMenuViewZoomout.Enabled = false;
            else
                ZoomOut();
        }

        /// <summary>
        /// Subtracts ten points only when the level is above 10. For example, 15 becomes 5, and the
        /// next click then sees 5, which is at most 10, and disables zoom out.
        /// </summary>
        private void ZoomOut()
        {
            int zoomLevel = GetZoomLevel();

            if (zoomLevel > 10)
                zoomLevel -= 10;

            SetZoomLevel(zoomLevel);
        }



        /// <summary>
        /// Switches to fit-page mode and records -1 in mZoomMode; fit width records -2.
        /// </summary>
        private void ZoomToDefault()
        {
            SetZoomMode(MainForm.ZoomMode.FitPage);
            mZoomMode = (int)MainForm.ZoomMode.FitPage;
        }

        private void fitWidthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetZoomMode(MainForm.ZoomMode.FitWidth);
            mZoomMode = (int)MainForm.ZoomMode.FitWidth;
        }

        /// <summary>
        /// Passes the enum's integer value, converted to double, through the same ZoomString "Set"
        /// verb that SetZoomLevel uses for percentages. Afterwards it re-enables zoom out when the
        /// resulting level is at least 10.
        /// </summary>
        private void SetZoomMode(MainForm.ZoomMode zoom)
        {
            try
            {
                object param = (double)((int)zoom);
                object result;
                mPdfView.DoVerb(String.Format(ZoomString, mDocId), "Set", param, out result);

                if (GetZoomLevel() >= 10)
                    mMenuViewZoomout.Enabled = true;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads the zoom mode through ZoomModeString. A reply of 2 maps to FitWidth and 3 to
        /// FitPage; any other value, or a failed call or cast, maps to Automatic.
        /// </summary>
        private MainForm.ZoomMode GetZoomMode()
        {
            try
            {
                object result;
                mPdfView.DoVerb(String.Format(ZoomModeString, mDocId), "Get", null, out result);
                switch ((int)result)
                {
                    case 2:
                        return MainForm.ZoomMode.FitWidth;
                    case 3:
                        return MainForm.ZoomMode.FitPage;
                    default:
                        return MainForm.ZoomMode.Automatic;
                }
            }

            catch
            {
                return MainForm.ZoomMode.Automatic;
            }
        }

        /// <summary>
        /// Switches Offline the named viewer commands for printing, exporting, clipboard, page
        /// editing and mail, then the bar toggles and the snapshot tool. Everything shares one try,
        /// so a failure on any command skips the remaining ones, including TurnOffMenuBars and
        /// TurnOffSnapShot.
        /// </summary>
        private void TurnOffFeatures()
        {
            try
            {
                mPdfView.SetProperty("Commands[\"Print\"].State", "Offline", 0);


                mPdfView.SetProperty("Commands[\"ExportAllSettings\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ExportToImage\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ExportFormData\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ExportAllSettings\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"SelectAll\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"Cut\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"Copy\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"Paste\"].State", "Offline", 0);

                mPdfView.SetProperty("Commands[\"CopyAsPlainText\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"CopyAsFormattedText\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"CopyAsRichContent\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"EraserTool\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ExtractPages\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"InsertPages\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"CropPages\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"SendMailGroup\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"SendMail\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"SendMailZip\"].State", "Offline", 0);

                TurnOffMenuBars();
                TurnOffSnapShot();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the bar and pane toggle commands Offline, except that rotate view and the comments
        /// pane are set Online.
        /// </summary>
        private void TurnOffMenuBars()
        {
            try
            {
                mPdfView.SetProperty("Commands[\"ToggleLaunchBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleMenuBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleFileBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleStandardBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleRotateViewBar\"].State", "Online", 0);
                mPdfView.SetProperty("Commands[\"ToggleCommentingBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"TogglePropertiesBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleDocumentOptionsBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"TogglePagesNavigationBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"TogglePagesLayoutBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleLaunchBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleLinksBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleMeasuringBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleStatusBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleNavigationTabsBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleAttachmentsPane\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleLayersPane\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleFieldsPane\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleCommentsPane\"].State", "Online", 0);
                mPdfView.SetProperty("Commands[\"ShowCmdCustomizeDialog\"].State", "Offline", 0);
            }
            catch { }
        }

        /// <summary>
        /// Uses the same toggle list as TurnOffMenuBars, except that the fields pane is also set
        /// Online. TurnOnAllFeatures calls this last, so after its loop these toggles end in
        /// exactly the states listed here.
        /// </summary>
        private void TurnOnMenuBars()
        {
            try
            {
                mPdfView.SetProperty("Commands[\"ToggleLaunchBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleMenuBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleFileBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleStandardBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleRotateViewBar\"].State", "Online", 0);
                mPdfView.SetProperty("Commands[\"ToggleCommentingBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"TogglePropertiesBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleDocumentOptionsBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"TogglePagesNavigationBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"TogglePagesLayoutBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleLinksBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleMeasuringBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleStatusBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleNavigationTabsBar\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleAttachmentsPane\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleLayersPane\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"ToggleFieldsPane\"].State", "Online", 0);
                mPdfView.SetProperty("Commands[\"ToggleCommentsPane\"].State", "Online", 0);
                mPdfView.SetProperty("Commands[\"ShowCmdCustomizeDialog\"].State", "Offline", 0);
            }
            catch { }
        }

        /// <summary>
        /// Switches Offline the snapshot tool and its page-copy and select-entire-page commands.
        /// </summary>
        private void TurnOffSnapShot()
        {
            try
            {
                mPdfView.SetProperty("Commands[\"SnapshotTool\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"Snapshot.CopyPageSelection\"].State", "Offline", 0);
                mPdfView.SetProperty("Commands[\"Snapshot.SelectEntirePage\"].State", "Offline", 0);
            }
            catch { }
        }

        /// <summary>
        /// Sets every viewer command Offline by index. If reading Commands.Count fails, the count
        /// stays 0 and the loop does nothing. A failure inside the loop stops at that command.
        /// </summary>
        private void TurnOffAllFeatures()
        {
            int CommandsCount = 0;
            object result = null;
            try
            {
                mPdfView.GetProperty("Commands.Count", out result, 0);
                CommandsCount = (int)result;
            }
            catch
            {
                CommandsCount = 0;
            }

            try
            {
                for (int i = 0; i < CommandsCount; i++)
                {
                    mPdfView.GetProperty("Commands[" + i + "].Name", out result, 0);
                    mPdfView.SetProperty("Commands[" + i + "].State", "Offline", 0);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Order matters here: all commands go Online first, and for a protected document the
        /// restricted set is then switched back Offline. Reversing the two calls would leave every
        /// command enabled.
        /// </summary>
        private void TurnOnPermittedFeatures()
        {
            TurnOnAllFeatures();

            if (mProtected)
                TurnOffFeatures();
        }

        /// <summary>
        /// Re-enables only the recent-files list command; a failure is ignored.
        /// </summary>
        private void TurnOnRecentsList()
        {
            try
            {
                mPdfView.SetProperty("Commands[\"RecentsList\"].State", "Online", 0);
            }
            catch { }
        }

        /// <summary>
        /// Sets every viewer command Online by index, then reapplies the bar toggle states from
        /// TurnOnMenuBars. Only the count read is guarded, so a failing call inside the loop
        /// reaches the caller.
        /// </summary>
        private void TurnOnAllFeatures()
        {
            object result = null;
            int CommandsCount = 0;
            try
            {
                mPdfView.GetProperty("Commands.Count", out result, 0);
                CommandsCount = (int)result;
            }
            catch
            {
                CommandsCount = 0;
            }

            for (int i = 0; i < CommandsCount; i++)
            {
                mPdfView.GetProperty("Commands[" + i + "].Name", out result, 0);
                mPdfView.SetProperty("Commands[" + i + "].State", "Online", 0);
            }

            TurnOnMenuBars();
        }

        /// <summary>
        /// Re-enables only the zoom in and zoom out commands; a failure is ignored.
        /// </summary>
        private void TurnOnZoomFeature()
        {
            try
            {
                mPdfView.SetProperty("Commands[\"ZoomIn\"].State", "Online", 0);
                mPdfView.SetProperty("Commands[\"ZoomOut\"].State", "Online", 0);
            }
            catch { }
        }

        /// <summary>
        /// Sets the navigation tabs toggle to 1 when documentMode is 0 and to 0 otherwise. It then
        /// shows the tab bar and passes documentMode unchanged to General.DocumentInterface.
        /// </summary>
        private void SetDocumentMode(int documentMode)
        {
            try
            {
                mPdfView.SetProperty("Commands[\"ToggleNavigationTabsBar\"].State", documentMode == 0 ? 1 : 0, 0);

                mPdfView.SetProperty("View.Bars[\"Tab\"].Visible", 1, 0);

                mPdfView.SetProperty("General.DocumentInterface", documentMode, 0);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Limits image export to the current page. The one-based page number is written as range
        /// text, so page index 4 gives "5", together with range type 6.
        /// </summary>
        private void SetProtectedExportOptions()
        {
            try
            {
                mPdfView.SetProperty("Export.Image.Type", "TIFF", 0);
                mPdfView.SetProperty("Export.Image.RangeType", 6);
                mPdfView.SetProperty("Export.Image.RangeText", (CurrentPageIndex() + 1).ToString());
            }
            catch { }
        }

        /// <summary>
        /// Restores the export options to range type 1 with empty range text, keeping TIFF as the
        /// image type.
        /// </summary>
        private void SetGeneralExportOptions()
        {
            try
            {
                mPdfView.SetProperty("Export.Image.Type", "TIFF", 0);
                mPdfView.SetProperty("Export.Image.RangeType", 1);
                mPdfView.SetProperty("Export.Image.RangeText", "");
            }
            catch { }
        }

        private void WholePageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetZoomMode(MainForm.ZoomMode.FitPage);
        }

        /// <summary>
        /// Shows the localized product title with the application version. If the lookup in mI18N
        /// throws, a fixed title string is used instead.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                MessageBox.Show(this, MainForm.mI18N["MainForm.Text"]
                      + "\t" + Application.ProductVersion, MainForm.mI18N["MainForm.Text"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch
            {
                MessageBox.Show(this, "Talsatec BookReader"
                               + "\t" + Application.ProductVersion, "Talsatec BookReader", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Toggles the bookmarks pane, then sets the menu check from the pane's actual Visible
        /// value rather than flipping it. The two steps have separate try blocks, so the check is
        /// still synchronised when the toggle fails.
        /// </summary>
        private void bookmarksToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ToggleDocumentViewProperty("Documents[#" + mDocId + "].View.Panes", BOOKMARKS_PANEL);
            }
            catch { }

            try
            {
                object visible = null;
                mPdfView.GetDocumentProperty(mDocId, "View.Panes[\"Bookmarks\"].Visible", out visible);

                if ((int)visible == 0)
                {
                    mMenuViewBookmarks.Checked = false;
                }
                else
                {
                    mMenuViewBookmarks.Checked = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Same as the bookmarks handler for the thumbnails pane, but both steps share one try, so
        /// a failed read leaves the check mark unchanged.
        /// </summary>
        private void thumbnailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ToggleDocumentViewProperty("Documents[#" + mDocId + "].View.Panes", THUMBNAILS_PANEL);
                object visible = null;
                mPdfView.GetDocumentProperty(mDocId, "View.Panes[\"Thumbnails\"].Visible", out visible);

                if ((int)visible == 0)
                {
                    mMenuViewThumbnails.Checked = false;
                }
                else
                {
                    mMenuViewThumbnails.Checked = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds the path prefix + "[#" + property + "].Visible", reads it as an int and writes
        /// back the opposite. For example, "View.Bars" with a bar name gives
        /// "View.Bars[#name].Visible", and 0 becomes 1 while any other value becomes 0. Errors are
        /// logged, not thrown.
        /// </summary>
        private void ToggleDocumentViewProperty(string prefix, string property)
        {
            try
            {
                object result = null;
                mPdfView.GetProperty(prefix + "[#" + property + "].Visible", out result);
                object newValue = (int)result == 0 ? 1 : 0;
                mPdfView.SetProperty(prefix + "[#" + property + "].Visible", newValue);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(false, ex);
            }
        }

        /// <summary>
        /// Flips the persisted annotation-toolbar setting and applies the new value to both the
        /// toolbar and the menu check, so the two always agree.
        /// </summary>
        private void commentAndMarkupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.AnnotationToolbarVisible = !Properties.Settings.Default.AnnotationToolbarVisible;
            mShapesTlb.Visible = mMenuViewToolbarsComment.Checked = Properties.Settings.Default.AnnotationToolbarVisible;
        }

        private void ZoomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleDocumentViewProperty("View.Bars", ZOOM_BAR);
        }

        private void FindToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleDocumentViewProperty("View.Bars", FIND_BAR);
        }

        private void searchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleDocumentViewProperty("View.Panes", SEARCH_PANEL);
        }

        /// <summary>
        /// The pan-and-zoom pane can change the zoom, so the zoom-out menu is re-enabled when the
        /// level is at least 10.
        /// </summary>
        private void panAndZoomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleDocumentViewProperty("View.Panes", PAN_AND_ZOOM);
            if (GetZoomLevel() >= 10)
                mMenuViewZoomout.Enabled = true;
        }

        private void rotateViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleDocumentViewProperty("View.Bars", ROTATE_VIEW);
        }

        /// <summary>
        /// mLoading is set before opening and tmrFinishedLoading is started after the UI update.
        /// The period in between is therefore marked as loading.
        /// </summary>
        private void mMenuFileOpen_Click(object sender, EventArgs e)
        {
            mLoading = true;
            OpenFile();
            UpdateUI();
            CheckForInitialText();
            tmrFinishedLoading.Enabled = true;
        }

        private void playToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoPlay();
        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoStop();
        }

        private void nextPageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GotoNeighbourPage(1);
        }

        private void previousPageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GotoNeighbourPage(-1);
        }

        /// <summary>
        /// Shutdown sequence. The UI timer is stopped on the UI thread, speech is stopped,
        /// application settings and viewer settings are saved, and then every open document is
        /// closed. Protected documents are closed with a flag of 2. Application.Exit runs whether
        /// or not a step throws.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Mono raises FormClosing again from the Application.Exit below; the work runs once.
            if (mClosing)
            {
                return;
            }
            mClosing = true;
            try
            {
                if (InvokeRequired)
                    Invoke((MethodInvoker)(() => tmrUI.Enabled = false));
                else
                    tmrUI.Enabled = false;

                DoStop();
                Talsatec.BookReader.Properties.Settings.Default.Save();

                if (speechSettingsForm != null)
                {
                    speechSettingsForm.Dispose();
                }

                mPdfView.SaveSettings(ref mSettingsPath);

                // Iterates over a snapshot, so changes to documentHashNameDictionary while
                // documents are closing cannot disturb the loop.
                var documentHashNameDictionaryCopy = new Dictionary<string, PDFInstanceInfo>(documentHashNameDictionary);

                var docCollection = documentHashNameDictionaryCopy.Values.ToArray();
                foreach (var pdfInstance in docCollection)
                {
                    if (pdfInstance.IsProtected)
                        mPdfView.CloseDocument(pdfInstance.DocID, 2);
                    else
                        mPdfView.CloseDocument(pdfInstance.DocID);
                }

                Application.Exit();
            }
            catch
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Applies the rate to the SAPI voice and remembers it in mLastRate; the AcaSpeak voice is
        /// not touched here.
        /// </summary>
        public void SetVoiceSettings(int rate)
        {
            mVoice.Rate = rate;
            mLastRate = rate;
        }

        /// <summary>
        /// Prefers an AcaSpeak voice with this exact name and sets mVoiceType to 0. Otherwise it
        /// selects the SAPI voice at IndexOfVoice(voiceName) and sets mVoiceType to 1. If the
        /// selection throws, the error is logged and the settings form is told to fall back to its
        /// default voice name.
        /// </summary>
        public void SetVoiceSettings(string voiceName)
        {
            try
            {
                if (GetVoiceByName(voiceName) != null)
                {
                    acapelaVoice = GetVoiceByName(voiceName);
                    mVoiceType = 0;
                }
                else
                {
                    mVoice.Voice = mVoice.GetVoices("", "").Item(IndexOfVoice(voiceName));
                    mVoiceType = 1;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(false, ex);
                speechSettingsForm.SetDefaultVoiceName();
            }
        }

        /// <summary>
        /// When the read-settings flag is set, the volume comes from the INI key
        /// Speech/SpeechVolume1 with a default of "60". If that text does not parse, or the flag is
        /// off, the saved Volume setting is used.
        /// </summary>
        private void SetVolume()
        {
            int volume;
            if (mTalsatecReadChecked)
            {
                try
                {
                    volume = int.Parse(Ini.IniFile.ProgramIni.IniReadValue("Speech", "SpeechVolume1", "60"));
                }
                catch
                {
                    volume = Properties.Settings.Default.Volume;
                }
            }
            else
            {
                volume = Properties.Settings.Default.Volume;
            }

            mVoice.Volume = volume;
        }

        /// <summary>
        /// Applies voice, rate and volume together. An empty voiceName skips all of that, but the
        /// trackbar enabling and the UseTalsatecReadSettings value are still applied. Voice name
        /// and rate are persisted only when the flag is false. The final settings assignment is not
        /// saved here; it is saved on form closing.
        /// </summary>
        public void SetVoiceSettings(string voiceName, int rate, bool talsatecReadChecked)
        {
            trbVolume.Enabled = !talsatecReadChecked;

            if (voiceName.Length != 0)
            {
                try
                {
                    SetVoiceSettings(voiceName);
                    // DoEvents lets pending UI messages run between the voice switch and the rate
                    // change.
                    Application.DoEvents();

                    mVoice.Rate = rate;

                    mTalsatecReadChecked = talsatecReadChecked;
                    Application.DoEvents();
                    mLastVoice = voiceName;
                    mLastRate = rate;

                    int volume;
                    if (talsatecReadChecked)
                    {
                        trbVolume.Enabled = false;
                        try
                        {
                            // Same INI lookup and fallback as SetVolume. While the INI volume is
                            // in use, the trackbar stays disabled so the user cannot override it.
                            volume = int.Parse(Ini.IniFile.ProgramIni.IniReadValue("Speech", "SpeechVolume1", "60"));
                        }
                        catch
                        {
                            volume = Properties.Settings.Default.Volume;
                        }
                    }
                    else
                    {
                        volume = Properties.Settings.Default.Volume;
                        trbVolume.Enabled = true;

                        Properties.Settings.Default.SelectedVoiceName = voiceName;
                        Properties.Settings.Default.SelectedVoiceRate = rate;
                        Properties.Settings.Default.Save();
                    }

                    mVoice.Volume = volume;
                }
                catch
                {

                }
                Application.DoEvents();
            }
            Properties.Settings.Default.UseTalsatecReadSettings = talsatecReadChecked;
        }

        public void SetTalsatecReadSettings()
        {
            LoadTalsatecReadSettings();
        }

        /// <summary>
        /// Looks up an AcaSpeak voice by exact, case-sensitive name. It returns null when the list
        /// is null, when no name matches or when enumerating the list throws.
        /// </summary>
        public Voice GetVoiceByName(string voiceName)
        {
            if (acaSpeakVoiceList == null) return null;

            try
            {
                foreach (Voice voice in acaSpeakVoiceList)
                {
                    if (voice != null && voice.Name.Equals(voiceName))
                        return voice;
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            LaunchHelp();
        }

        /// <summary>
        /// Stops speech before showing the dialog. The file is handled only when the user confirms
        /// and a name was chosen, but the reading start is reset to no selection even when the
        /// dialog is cancelled.
        /// </summary>
        private void OpenFile()
        {
            try
            {
                DoStop();
                if (mOpenDlg.ShowDialog(this) == DialogResult.OK && mOpenDlg.FileName != string.Empty)
                    HandleFile(mOpenDlg.FileName);

                mState.ReadingStart = MainForm.ReadFrom.NoSelectionMade;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns true on the first character above 127 (sbyte.MaxValue); for example, "café" is
        /// true because 'é' is 233. A null path throws inside the try and is reported as false.
        /// </summary>
        private bool PathContainsNonASCIICharacters(string path)
        {
            try
            {
                foreach (char c in path.ToCharArray())
                {
                    if (c > sbyte.MaxValue)
                        return true;
                }
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Keeps only characters up to 127, so "café.pdf" becomes "caf.pdf". A null name yields an
        /// empty string, and a name made only of non-ASCII characters also yields an empty string.
        /// </summary>
        private string FileNameRemovingNonASCIICharacters(string fileName)
        {
            StringBuilder result = new StringBuilder();
            try
            {
                foreach (char c in fileName.ToCharArray())
                {
                    if (c <= sbyte.MaxValue)
                        result.Append(c);
                }
            }
            catch
            {
                return result.ToString();
            }
            return result.ToString();
        }
    }
}
