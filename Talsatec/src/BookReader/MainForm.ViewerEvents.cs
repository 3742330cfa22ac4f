/*
 * Turns the viewer control's event stream into reader behaviour: keyboard shortcuts for speech,
 * volume, speed, zoom and bars, spoken echo of typed words, and annotation saving when a protected
 * book closes. It also keeps view menus and settings in step with viewer property changes and
 * screens dropped files and password prompts. A left click does not pick a reading position
 * directly; it starts tmrMouseClickHandler, whose tick maps the pointer to the nearest word on the
 * current page and stores that word's text offset in mState. Focus and text-editor events fill
 * echoContent, echoContentAvailable and speakingSource from the selected form field, note or
 * highlight, read through the viewer's JavaScript. mDocId is shared by nearly every call and is
 * refreshed from close, activation and property notifications.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AxPDFXCviewAxLib;
using AcaSpeakNet;
using PDFXCviewAxLib;
using Talsatec.BookReader.Properties;
using Talsatec.TalsatecRead.Hooks;
using CalvaFen;
using Newtonsoft.Json.Linq;

namespace Talsatec.BookReader
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Single entry point for viewer events, split by e.type: 4 carries named notifications
        /// (keyboard, mouse, focus, document close, text editor), 1 carries property-change names,
        /// 3 carries prompts that expect a user choice.
        /// </summary>
        void pdfMain_OnEvent(object sender, _IPDFXCviewEvents_OnEventEvent e)
        {
            switch (e.type)
            {
                // Every branch below matches e.name exactly, except the TextEditor branch, which
                // matches on its prefix and suffix.
                case 4:
                    if (e.name.Equals("Notifications.Keyboard"))
                    {
                        // Any failed property read or cast in the keyboard branch, such as a code
                        // value that is not an int, ends handling silently through the empty
                        // catch.
                        try
                        {
                            object code = null, msg = null;
                            mPdfView.GetProperty("Notifications.Keyboard.Code", out code);
                            mPdfView.GetProperty("Notifications.Keyboard.Msg", out msg);
                            // code holds a virtual key for most messages, but the echo block below
                            // reads it as a character code when msg is 258, so one code value is
                            // read in both ways.
                            switch ((VirtualKey)code)
                            {
                                case VirtualKey.TAB: //TAB KEY
                                    // When mTabbed is set, Tab goes to the viewer and focus is not
                                    // moved to the page box.
                                    if (!mTabbed)
                                    {
                                        mGoToPageTxt.Focus();
                                    }
                                    break;

                                case VirtualKey.MENU: //ALT KEY
                                    mGoToPageTxt.Focus();
                                    break;

                                case VirtualKey.RETURN: //ENTER
                                    // Ctrl+Enter does nothing while a book is loading; on the
                                    // NotSpeaking path the return also skips the echo block below.
                                    if (!mLoading && ((ModifierKeys & Keys.Control) == Keys.Control))
                                    {
                                        if (mState.SpeechState == TTSState.Playing)
                                        {
                                            // Skip is set on every message of the key, not only on
                                            // 257, so the viewer never sees any part of Ctrl+Enter
                                            // here.
                                            mPdfView.SetProperty("Notifications.Keyboard.Skip", "true");
                                            return;
                                        }
                                        else
                                        {
                                            if ((int) msg == 257)
                                            {
                                                DoPlay();
                                            }
                                            mPdfView.SetProperty("Notifications.Keyboard.Skip", "true");
                                        }
                                    }
                                    break;

                                case VirtualKey.ESCAPE: //ESC key
                                    if ((int) msg == 257)
                                    {
                                        DoStop();
                                    }
                                    break;

                                case VirtualKey.F14:
                                    if (!mLoading)
                                    {
                                        if (mState.SpeechState == TTSState.Playing)
                                        {
                                            mPdfView.SetProperty("Notifications.Keyboard.Skip", "true");
                                            return;
                                        }
                                        DoPlay();
                                    }
                                    break;

                                case VirtualKey.F13:
                                    // CreateAnnotationsXMLFile runs on every F13 notification,
                                    // whatever the msg value or speech state.
                                    if (mState.SpeechState == TTSState.Playing)
                                        DoStop();
                                    CreateAnnotationsXMLFile();
                                    break;

                                case VirtualKey.F15:
                                    DoStop();
                                    break;

                                case VirtualKey.LEFT: //Left arrow
                                    if ((int) msg == 257)
                                    {
                                        DoLeftArrowKey();
                                    }
                                    mPdfView.SetProperty("Notifications.Keyboard.Skip", "true");
                                    break;

                                case VirtualKey.RIGHT: //Right arrow
                                    if ((int) msg == 257)
                                    {
                                        DoRightArrowKey();
                                    }
                                    mPdfView.SetProperty("Notifications.Keyboard.Skip", "true");
                                    break;

                                // NUMPAD0 and NUM0 both reset the zoom, so either key code
                                // reported for the 0 key works.
                                case VirtualKey.NUMPAD0: //Ctrl + Numpad 0
                                    if ((ModifierKeys & Keys.Control) == Keys.Control && (int) msg == 257)
                                    {
                                        ZoomToDefault();
                                    }
                                    break;

                                case VirtualKey.INSERT: //Insert key
                                    if ((ModifierKeys & Keys.Control) == Keys.Control && (int) msg == 257)
                                    {
                                        break;
                                    }
                                    break;

                                case VirtualKey.NUM0: //Ctrl + Numpad 0
                                    if ((ModifierKeys & Keys.Control) == Keys.Control && (int) msg == 257)
                                    {
                                        ZoomToDefault();
                                    }
                                    break;

                                case VirtualKey.NUMPAD8: //Ctrl + Numpad 8
                                    if ((ModifierKeys & Keys.Control) == Keys.Control && (int) msg == 257)
                                    {
                                        VolumeUp();
                                    }
                                    break;

                                case VirtualKey.NUMPAD2: //Ctrl + Numpad 2
                                    if ((ModifierKeys & Keys.Control) == Keys.Control && (int) msg == 257)
                                    {
                                        VolumeDown();
                                    }
                                    break;

                                case VirtualKey.NUMPAD6: //Ctrl + Numpad 6
                                    if ((ModifierKeys & Keys.Control) == Keys.Control && (int) msg == 257)
                                    {
                                        IncreaseVoiceSpeedAmount();
                                    }
                                    break;

                                case VirtualKey.NUMPAD4: //Ctrl + Numpad 4
                                    if ((ModifierKeys & Keys.Control) == Keys.Control && (int) msg == 257)
                                    {
                                        DecreaseVoiceSpeedAmount();
                                    }
                                    break;

                                // Acts as a play/stop toggle keyed on mState.SpeechState; any
                                // state other than the two tested leaves speech as it is. CLEAR
                                // below repeats it for the code the key sends when Num Lock is
                                // off.
                                case VirtualKey.NUMPAD5: //Ctrl + Num5
                                    if ((ModifierKeys & Keys.Control) == Keys.Control && (int) msg == 257)
                                    {
                                        if (mState.SpeechState == TTSState.Playing)
                                        {
                                            DoStop();
                                        }
                                        else if (mState.SpeechState == TTSState.Stopped)
                                        {
                                            DoPlay();
                                        }
                                    }
                                    break;

                                case VirtualKey.CLEAR: //Ctrl + Clear (Num5)
                                    if ((ModifierKeys & Keys.Control) == Keys.Control && (int)msg == 257)
                                    {
                                        if (mState.SpeechState == TTSState.Playing)
                                        {
                                            DoStop();
                                        }
                                        else if (mState.SpeechState == TTSState.Stopped)
                                        {
                                            DoPlay();
                                        }
                                    }
                                    break;

                                case (VirtualKey)Keys.F:
                                    // Skip is set for every Ctrl+F message, but the find bar is
                                    // toggled only on 257, so one press flips it once.
                                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                                    {
                                        mPdfView.SetProperty("Notifications.Keyboard.Skip", "true");
                                        if ((int) msg == 257)
                                        {
                                            ToggleDocumentViewProperty("View.Bars", FIND_BAR);
                                        }
                                    }
                                    break;

                                case (VirtualKey)Keys.O:
                                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                                    {
                                        if ((int)msg == 257)
                                        {
                                            // Only the timer is started here; the open-file work
                                            // runs in its tick on the UI thread. Invoke is used
                                            // when the event arrives off that thread.
                                            if (this.InvokeRequired)
                                            {
                                                this.Invoke(new MethodInvoker(() =>
                                                {
                                                    tmrOpenFile.Enabled = true;
                                                }));
                                            }
                                            else
                                            {
                                                tmrOpenFile.Enabled = true;
                                            }
                                        }
                                    }
                                    break;

                                case VirtualKey.F1:
                                    if ((int) msg == 257)
                                    {
                                        LaunchHelp();
                                    }
                                    break;
                            }

                            //Echo support
                            if ((int) msg == 258)
                            {
                                int charInt = (int) code;
                                char typedCharacter = (char) charInt;
                                string s = typedCharacter.ToString();
                                string echoCharacter = "";
                                // A word ends on a sentence-break character, a space (32) or a
                                // carriage return (13). The non-short-circuit | still evaluates
                                // every test, which has no side effects here.
                                bool endOfIsolatedWord = StringEndsWithSentenceBreak(s) | charInt == 32 | charInt == 13;
                                bool backSpacing = charInt == 8;

                                // echoContentAvailable is set only while a text editor, note or
                                // highlight is active (see the TextEditor and FocusGained
                                // branches), so keys typed on the page itself are never echoed.
                                if (echoContentAvailable)
                                {
                                    #region word echo code
                                    if (backSpacing)
                                    {
                                        echoCharacter = s.ToLower().Trim();
                                        if (echoWordCache.Length > 0)
                                        {
                                            // Backspace removes the last cached character. On an
                                            // empty cache the length check makes it a no-op, so
                                            // deleting past the start of a word cannot throw.
                                            echoWordCache.Remove(echoWordCache.Length - 1, 1);
                                        }
                                    }
                                    else if (endOfIsolatedWord)
                                    {
                                        echoCharacter = s.ToLower().Trim();
                                    }
                                    else
                                    {
                                        echoWordCache.Append(s.ToLower().Trim());
                                    }

                                    // Example with EchoWords on: typing c, a, t builds "cat"; the
                                    // following space stops current speech, speaks "cat" and
                                    // clears the cache. With EchoWords off, the cache is cleared
                                    // after every character, so nothing ever builds up.
                                    if (Settings.Default.EchoWords)
                                    {
                                        if (endOfIsolatedWord)
                                        {
                                            StopSpeaking();
                                            SpeakThis(echoWordCache.ToString());
                                            echoWordCache.Clear();
                                        }
                                    }
                                    else
                                    {
                                        echoWordCache.Clear();
                                    }

                                    #endregion

                                }
                            }
                        }
                        catch { }
                    }
                    else if (e.name.Equals("Notifications.BeforeCloseDoc"))
                    {
                        // The closing document's id is matched against documentHashNameDictionary
                        // to learn whether it is protected. Its key is then found again by
                        // ConcretePath, so the first entry with the same path is the one removed
                        // below.
                        object result = null;
                        mPdfView.GetProperty("Notifications.BeforeCloseDoc.DocID", out result);
                        bool isProtected = false;
                        string keyIdentifier = null;
                        foreach (var info in documentHashNameDictionary.Values.ToArray())
                        {
                            if (info.DocID == (int)result)
                            {
                                isProtected = info.IsProtected;
                                keyIdentifier =
                                    documentHashNameDictionary.FirstOrDefault(
                                            x => x.Value.ConcretePath.Equals(info.ConcretePath))
                                        .Key;
                                break;
                            }
                        }
                        // mDocId is switched to the closing document and that document is
                        // activated before its Modified flag is read, because SaveAnnotations and
                        // the property calls all work on mDocId.
                        mDocId = int.Parse(result.ToString());
                        mPdfView.ActivateDocument(mDocId, 2);
                        object doc = null;
                        mPdfView.GetDocumentProperty(mDocId, "Modified", out doc);
                        int modified = (int) doc;
                        // Only a protected book with Modified equal to 1 has its annotations
                        // saved. The flag is cleared first, then SaveAnnotations runs and the user
                        // is told.
                        if (isProtected && modified == 1)
                        {
                            mPdfView.SetDocumentProperty(mDocId, "Modified", "No");
                            SaveAnnotations();
                            MessageBox.Show(this, mI18N["msgBox.AnnotationsSaved"], mI18N["msgBox.Saved"],
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }

                        // keyIdentifier stays null when no entry matched the closing id, so the
                        // dictionary is left unchanged.
                        if (keyIdentifier != null)
                        {
                            documentHashNameDictionary.Remove(keyIdentifier);
                        }
                    }
                    else if (e.name.Equals("Notifications.DocClosed"))
                    {
                        // The document count is read on a background task, and UpdateUI and
                        // ResetTitle are marshalled back with Invoke. mHasFile turns false only
                        // when no documents remain; any exception, for example after the form is
                        // gone, is swallowed.
                        new Task(() =>
                        {
                            try
                            {
                                int result = 0;
                                mPdfView.GetDocumentsCount(out result);
                                if (result == 0)
                                {
                                    mHasFile = false;
                                }
                                Invoke(new CallUpdateUIInvoke(UpdateUI));
                                Invoke(new CallUpdateUIInvoke(ResetTitle));
                            }
                            catch { }
                        }).Start();
                    }
                    else if (e.name.Equals("Notifications.Mouse"))
                    {
                        object what = null;
                        mPdfView.GetProperty("Notifications.Mouse.msg", out what);
                        // Acts only on message 514 and not while loading. A NotSpeaking state
                        // stops speech, and the word lookup is deferred to tmrMouseClickHandler so
                        // the event returns at once.
                        if ((int) what == 514 && !mLoading)
                        {
                            if (mState.SpeechState == TTSState.Playing)
                            {
                                DoStop();
                            }
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new MethodInvoker(() =>
                                {
                                    tmrMouseClickHandler.Enabled = true;
                                }));
                            }
                            else
                            {
                                tmrMouseClickHandler.Enabled = true;
                            }
                        }
                    }
                    else if (e.name.Equals("Global::FocusGained"))
                    {
                        if (mTabbed)
                        {
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new MethodInvoker(() =>
                                {
                                    tmrTabbed.Enabled = true;
                                }));
                            }
                            else
                            {
                                tmrTabbed.Enabled = true;
                            }
                        }
                        // Picks the echo source by the type of the selected annotation: 0 reads
                        // the focused form field, the note type and 4107 read annotation contents,
                        // and a highlight reads the page text under it.
                        int type = GetSelectedAnnotationType();
                        Console.WriteLine("Type: {0}", type.ToString());
                        bool hasText = true;
                        switch (type)
                        {
                            case 0:
                                hasText = GetTextOfSelectedField();
                                break;
                            case AnnotationTypeNote:
                            case 4107:
                                GetTextOfSelectedAnnotation();
                                break;
                            case AnnotationTypeHighlight:
                                GetTextOfSelectedHighlight();
                                break;
                        }
                        Console.WriteLine("Has text? {0}", hasText ? "yes" : "no");

                        // hasText starts true and only the field branch can turn it false, so echo
                        // state is cleared only when a field lookup fails.
                        if (hasText == false)
                        {
                            echoContentAvailable = false;
                            echoContent = string.Empty;
                            speakingSource = 0;
                        }
                    }
                    else if (e.name.Equals("Notifications.FieldChanged"))
                    {
                        try
                        {
                            object fieldname = null;
                            mPdfView.GetProperty("Notifications.FieldChanged.Name", out fieldname);
                        }
                        catch
                        {

                        }
                    }
                    else if (e.name.Equals("Notifications.TextEditor"))
                    {
                        try
                        {
                            object type = 0;
                            mPdfView.GetProperty("Notifications.TextEditor.Type", out type);
                        }
                        catch
                        {

                        }
                    }
                    else if (e.name.StartsWith("TextEditor::"))
                    {
                        if (e.name.EndsWith("OnStart"))
                        {
                            // A new one-shot timer is made for each editor start. After 500 ms it
                            // turns echo on and reads the field; if that read fails,
                            // speakingSource is reset to 0 while echoContentAvailable stays true.
                            var timer = new System.Windows.Forms.Timer();
                            timer.Tick += (o, a) =>
                            {
                                timer.Enabled = false;
                                echoContentAvailable = true;
                                if (!GetTextOfSelectedField())
                                {
                                    speakingSource = 0;
                                }
                            };
                            timer.Interval = 500;
                            timer.Enabled = true;
                            // This break leaves case 4 entirely, so the OnStop test below is not
                            // reached after an OnStart.
                            break;

                        }
                        if (e.name.EndsWith("OnStop"))
                        {
                            // Stopping the editor clears all three echo fields, which prevents
                            // further keystrokes from being echoed.
                            echoContentAvailable = false;
                            echoContent = string.Empty;
                            speakingSource = 0;
                            break;
                        }
                    }
                    break;

                case 1:
                    // The two fit menu items are kept mutually exclusive; any zoom mode other than
                    // fit width or fit page unchecks both.
                    if (e.name.EndsWith(".Pages.ZoomMode"))
                    {
                        ZoomMode zoomMode = GetZoomMode();
                        if (zoomMode == ZoomMode.FitWidth)
                        {
                            mMenuViewFitwidth.Checked = true;
                            mMenuViewWholepage.Checked = false;
                        }
                        else if (zoomMode == ZoomMode.FitPage)
                        {
                            mMenuViewFitwidth.Checked = false;
                            mMenuViewWholepage.Checked = true;
                        }
                        else
                        {
                            mMenuViewFitwidth.Checked = false;
                            mMenuViewWholepage.Checked = false;
                        }
                    }
                    else if (e.name.Equals("Documents[#" + mDocId + "].Pages.Zoom"))
                    {
                        // Zoom-out is re-enabled once the zoom level is at least 10. Nothing here
                        // disables it again.
                        if (GetZoomLevel() >= 10)
                        {
                            mMenuViewZoomout.Enabled = true;
                        }
                    }
                    else if (e.name.Equals("Documents[#" + mDocId + "].View.Panes[\"Bookmarks\"].Visible"))
                    {
                        // Every notification for this pane is taken as a flip. When the item was
                        // checked it is unchecked; otherwise it is checked and the other pane is
                        // hidden so that only one side pane shows. The thumbnails branch below
                        // mirrors this.
                        if (mMenuViewBookmarks.Checked)
                        {
                            mMenuViewBookmarks.Checked = false;
                            break;
                        }
                        mMenuViewBookmarks.Checked = true;
                        try
                        {
                            mPdfView.SetDocumentProperty(mDocId, "View.Panes[#32912].Visible", 0);
                        }
                        catch
                        {
                            //Ignore
                        }
                        mMenuViewThumbnails.Checked = false;
                    }
                    else if (e.name.Equals("Documents[#" + mDocId + "].View.Panes[\"Thumbnails\"].Visible"))
                    {
                        if (mMenuViewThumbnails.Checked)
                        {
                            mMenuViewThumbnails.Checked = false;
                            break;
                        }
                        mMenuViewThumbnails.Checked = true;
                        try
                        {
                            mPdfView.SetDocumentProperty(mDocId, "View.Panes[#32910].Visible", 0);
                        }
                        catch
                        {
                            //Ignore
                        }
                        mMenuViewBookmarks.Checked = false;
                    }
                    else if (e.name.Equals("Documents.Active"))
                    {
                        object doc = null;
                        try
                        {
                            // The active document id is read back and stored in mDocId. Defaults
                            // are applied only for a positive id, and a failed read leaves mDocId
                            // as it was.
                            mPdfView.DoVerb("Documents.Active", "get", null, out doc);
                            mDocId = (int)doc;
                            if (mDocId > 0)
                            {
                                SetDocumentDefaults();
                            }
                        }
                        catch { }
                    }
                    else if (e.name.Equals("View.Panes[\"Search\"].Visible"))
                    {
                        // Each of these visibility notifications flips both the saved setting and
                        // the menu check. They stay in step only if they agreed before the first
                        // notification.
                        Settings.Default.SearchBarVisible = !Settings.Default.SearchBarVisible;
                        mMenuViewSearch.Checked = !mMenuViewSearch.Checked;
                    }
                    else if (e.name.Equals("View.Bars[\"RotateView\"].Visible"))
                    {
                        Settings.Default.RotateViewVisible = !Settings.Default.RotateViewVisible;
                        mMenuViewToolbarsRotate.Checked = !mMenuViewToolbarsRotate.Checked;
                    }
                    else if (e.name.Equals("View.Bars[\"Zoom\"].Visible"))
                    {
                        Settings.Default.ZoomVisible = !Settings.Default.ZoomVisible;
                        mMenuViewToolbarsZoom.Checked = !mMenuViewToolbarsZoom.Checked;
                    }
                    else if (e.name.Equals("View.Bars[\"Find\"].Visible"))
                    {
                        Settings.Default.FindVisible = !Settings.Default.FindVisible;
                        mMenuViewToolbarsFind.Checked = !mMenuViewToolbarsFind.Checked;
                    }
                    else if (e.name.Equals("View.Panes[\"PanAndZoom\"].Visible"))
                    {
                        mMenuViewPan.Checked = !mMenuViewPan.Checked;
                        Settings.Default.PanAndZoomVisible = !Settings.Default.PanAndZoomVisible;
                        // While pan and zoom is shown, every feature is turned off and only zoom
                        // is turned back on; hiding it restores the permitted set.
                        if (Settings.Default.PanAndZoomVisible)
                        {
                            TurnOffAllFeatures();
                            TurnOnZoomFeature();
                        }
                        else
                        {
                            TurnOnPermittedFeatures();
                        }
                    }
                    else if (e.name.Equals("Documents[#" + mDocId + "].Pages.Current"))
                    {
                        // The page box is refreshed only while it has focus, and shows a 1-based
                        // number: page index 0 appears as "1".
                        if (mGoToPageTxt.ContainsFocus)
                        {
                            mGoToPageTxt.Text = (CurrentPageIndex() + 1).ToString();
                        }
                    }
                    else if (e.name.Equals("Documents[#" + mDocId + "].Modified"))
                    {
                        // The record for mDocId is found, marked as modified and written back
                        // under its key, which is found by comparing whole values.
                        var documentInfo = documentHashNameDictionary.Values.ToArray().Where(x => x.DocID == mDocId).FirstOrDefault();
                        if (documentInfo.DocID > 0)
                        {
                            var hashKey = documentHashNameDictionary.FirstOrDefault(x => x.Value.Equals(documentInfo)).Key;
                            documentInfo.Modified = true;
                            documentHashNameDictionary[hashKey] = documentInfo;
                        }
                    }
                    break;

                case 3:
                    if (e.name.Equals("Prompts.ConfirmDropFile"))
                    {
                        object tmp = null;
                        try
                        {
                            // A failed read leaves tmp null; the dropped file name is then checked
                            // by extension.
                            mPdfView.GetProperty("Prompts.ConfirmDropFile.FileName", out tmp);
                        }
                        catch { }
                        string extension = Path.GetExtension(tmp as string ?? string.Empty).ToLowerInvariant();
                        try
                        {
                            //To prevent the control to open the dropped file automatically
                            mPdfView.SetProperty("Prompts.ConfirmDropFile.UserChoice", "No");
                        }
                        catch { }
                        // The extension is lower-cased above, so "BOOK.PDF" is accepted like
                        // "book.pdf".
                        if (!extension.Equals(".pdf") && !extension.Equals(".dpt") && !extension.Equals(".spf") && !extension.Equals(".ssp") && !extension.Equals(".cpf"))
                        {
                            return;
                        }
                        // The load is deferred to tmrLoadDragged so the prompt handler returns
                        // first; mDraggedDocument carries the path to the tick.
                        mDraggedDocument = tmp as string;
                        tmrLoadDragged.Enabled = true;
                    }
                    else if (e.name == "Prompts.EnterDocumentPassword" && pdfType == PDFType.Valletec)
                    {
                        BookReader.ValidateBook(currentBook);
                        if (currentBook.Valid)
                        {
                            HandleFile(currentBook.ContainerPath);
                        }
                        else
                        {
                            mPdfView.SetProperty("Prompts.EnterDocumentPassword.UserChoice", "No");
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Runs once per click because the timer disables itself first. The pointer position is
        /// read when the tick fires, not when the click happened.
        /// </summary>
        private void tmrMouseClickHandler_Tick(object sender, EventArgs e)
        {
            tmrMouseClickHandler.Enabled = false;
            object[] methodParams = {Control.MousePosition.X, Control.MousePosition.Y};
            object result = null;
            try
            {
                // The screen point is converted to page coordinates on the current page; if that
                // fails the click is ignored and the reading start is not changed.
                mPdfView.DoVerb(
                    "Documents[#" + mDocId + "].Pages[" +
                    CurrentPageIndex() + "]", "TranslateScreenPoint", methodParams, out result);
            }
            catch (Exception)
            {
                return;
            }
            Array offsets = (Array) result;
            int left = (int) (double) offsets.GetValue(0);
            int top = (int) (double) offsets.GetValue(1);
            object text = null;
            result = null;
            IPDFXCsmartp wordsText = null;
            try
            {
                // The .SP verb yields the page's text object; if it throws, the page is recorded
                // as having no text and the click is dropped.
                mPdfView.DoVerb(
                    "Documents[#" + mDocId + "].Pages[" +
                    CurrentPageIndex() + "].Text", ".SP", text, out result);
                wordsText = (IPDFXCsmartp) result;
                mState.PDF = PDFState.Normal;
            }
            catch
            {
                mState.PDF = PDFState.PageWithNoText;
                return;
            }

            object words = null;
            object word = null;
            int wordCount = 0;
            wordsText.GetProperty("Words.Count", out words);
            wordCount = (int) words;
            if (wordCount == 0)
            {
                mState.PDF = PDFState.PageWithNoText;
                if (Marshal.IsComObject(wordsText)) Marshal.ReleaseComObject(wordsText);
                return;
            }
            // The four arrays are indexed in parallel by word number; wordOffset[i] is the text
            // offset used later as the reading start.
            var wordOffset = new int[wordCount];
            var wordTextArray = new string[wordCount];
            Quad[] wordQuads = new Quad[wordCount];
            var distanceArray = new double[wordCount];
            // measuredCount is the number of words whose distance was read; when a read fails
            // part way, the words from it on are left out of the choice below.
            int measuredCount = 0;
            try
            {
                for (int i = 0; i < wordCount; i++)
                {
                    word = null;
                    wordsText.GetProperty("Words[" + i + "].Offset", out word);
                    wordOffset[i] = (int) word;

                    word = null;
                    wordsText.GetProperty("Words[" + i + "].String", out word);
                    wordTextArray[i] = (string) word;
                    wordsText.GetProperty("Words[" + i + "].String", out word);
                    // GetQuads receives the word's offset and character length and returns the box
                    // around the word.
                    object[] getQuadParams = {wordOffset[i], word.ToString().Length};


                    word = null;
                    mPdfView.DoVerb(
                            "Documents[#" + mDocId + "].Pages[" +
                            CurrentPageIndex() + "].Text", "GetQuads", getQuadParams, out word);
                    Array quad = (Array) word;
                    wordQuads[i] = new Quad();
                    // Only values 0, 1, 4 and 5 of the quad are used, as Left, Top, Right and
                    // Bottom. Each double is truncated, so 12.7 becomes 12.
                    wordQuads[i].Left = (int) (double) quad.GetValue(0);
                    wordQuads[i].Top = (int) (double) quad.GetValue(1);
                    wordQuads[i].Right = (int) (double) quad.GetValue(4);
                    wordQuads[i].Bottom = (int) (double) quad.GetValue(5);
                    distanceArray[i] = wordQuads[i].Distance(new Point(left, top));
                    measuredCount = i + 1;
                    // A distance of exactly zero stops the scan early, because no later word can
                    // be closer.
                    if (distanceArray[i] == 0)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(false, ex);
            }
            finally
            {
                // The text object is released in finally, so it is freed even when a word read
                // fails part way through the loop; only a COM object can be released.
                if (Marshal.IsComObject(wordsText)) Marshal.ReleaseComObject(wordsText);
            }
            int closestQuadIndex = -1;
            double minDistance = double.MaxValue;

            // Strict < keeps the first of equal distances. Example: distances 5.0, 2.0, 2.0, 7.0
            // give index 1, and reading starts at that word's offset.
            for (int i = 0; i < measuredCount; i++)
            {
                if (distanceArray[i] < minDistance)
                {
                    closestQuadIndex = i;
                    minDistance = distanceArray[i];
                    if (minDistance == 0)
                    {
                        break;
                    }
                }
            }
            if (closestQuadIndex < 0)
            {
                return;
            }
            mState.StartReadingAt = wordOffset[closestQuadIndex];
            mState.ReadingStart = ReadFrom.SelectionMade;
        }

        /// <summary>
        /// Reports only whether the current page exposes a text object, and records the result in
        /// mState.PDF as Normal or PageWithNoText.
        /// </summary>
        private bool GetTextOfPage()
        {
            object text = null;
            object result = null;

            try
            {
                mPdfView.DoVerb(
                    "Documents[#" + mDocId + "].Pages[" +
                    CurrentPageIndex() + "].Text", ".SP", text, out result);
                IPDFXCsmartp pageText = (IPDFXCsmartp) result;
                if (pageText != null && Marshal.IsComObject(pageText)) Marshal.ReleaseComObject(pageText);
                mState.PDF = PDFState.Normal;
                return true;
            }
            catch (Exception)
            {
                mState.PDF = PDFState.PageWithNoText;
                return false;
            }
        }

        /// <summary>
        /// Closes every open document in the viewer. Protected books are closed through the call
        /// that takes an argument of 2, and all other books through the default call.
        /// </summary>
        private void CloseAnyOpenDocuments()
        {
            //If any documents are open, close them.
            int result = 0;
            try
            {
                // When the viewer cannot even report a document count, the application exits.
                mPdfView.GetDocumentsCount(out result);
            }
            catch (Exception ex)
            {
                //Made to assure that the app kills its process so multiple instances aren't open
                Application.Exit();
            }
            try
            {
                if (result > 0)
                {
                    if (mProtected)
                    {
                        mPdfView.CloseAllDocuments(2);
                    }
                    else
                    {
                        mPdfView.CloseAllDocuments();
                    }
                }
            }
            catch (Exception ex)
            {
                //Ignore
            }
        }

        /// <summary>
        /// Reads the focused form field's value into echoContent and sets speakingSource to 1. It
        /// returns false on any failure and leaves echo state unchanged, so the caller must clear
        /// it.
        /// </summary>
        private bool GetTextOfSelectedField()
        {
            try
            {
                object selectedFieldName = null;
                string fieldValue = "";
                mPdfView.DoDocumentVerb(mDocId, "", "GetSelectedField", null, out selectedFieldName, 8);
                // Backslashes are escaped before quotes so that the backslashes added for quotes
                // are not doubled. A field named a"b becomes getField("a\"b").
                mPdfView.RunJavaScript(string.Format("this.getField(\"{0}\").valueAsString;",
                    selectedFieldName.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"")), out fieldValue);
                echoContent = fieldValue;
                speakingSource = 1;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the contents of the selected note through the viewer's JavaScript and enables echo
        /// with speakingSource 2. Any failure is swallowed and leaves the previous echo state as it
        /// was.
        /// </summary>
        private void GetTextOfSelectedAnnotation()
        {
            try
            {
                string fieldValue = "";
                // GetSelectedAnnotationData returns the page and the annotation name used to look
                // up the annotation in the script below; the name is escaped the same way as field
                // names.
                var annotationData = GetSelectedAnnotationData("GetAnnotName");
                mPdfView.RunJavaScript(string.Format("var annot = this.getAnnot({0}, \"{1}\"); annot.contents;",
                    annotationData.Page.ToString(),
                    annotationData.Result.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"")), out fieldValue);
                echoContent = fieldValue;
                echoContentAvailable = true;
                speakingSource = 2;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds the text under the selected highlight, quad by quad, and offers it for echo with
        /// speakingSource 2. An empty result leaves echo state untouched, and any exception clears
        /// it.
        /// </summary>
        private void GetTextOfSelectedHighlight()
        {
            try
            {
                StringBuilder selectedHighlightText = new StringBuilder();

                int highlightPage = Convert.ToInt32(GetSelectedAnnotationProperty("page"));
                // If the quads property does not come back as a string array, the as cast gives
                // null and the conversion below throws, which ends in the catch.
                var quadsStringArray = GetSelectedAnnotationInternalProperty("quads") as string[];
                List<StringQuad> quadList;

                quadList = GetQuadListForQuads(quadsStringArray);

                foreach (var quad in quadList)
                {
                    string text = GetTextFromQuads(quad, highlightPage);
                    selectedHighlightText.Append(text);
                }

                if (selectedHighlightText.Length > 0)
                {
                    echoContent = selectedHighlightText.ToString();
                    echoContentAvailable = true;
                    speakingSource = 2;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                echoContent = String.Empty;
                echoContentAvailable = false;
                speakingSource = 0;
            }

        }

        /// <summary>
        /// Splits a flat array of quad coordinates into groups of eight, one StringQuad per group;
        /// leftover values beyond a multiple of eight are dropped, so 10 values make one quad.
        /// </summary>
        private List<StringQuad> GetQuadListForQuads(string[] jsQuads)
        {
            var quadList = new List<StringQuad>();
            for (int i = 0; i < jsQuads.Length / 8; i++)
            {
                // Skip(i + i * 7) is Skip(8 * i), so quad i takes elements 8i to 8i+7.
                var quadItems = jsQuads.Skip(i + i * 7).Take(8).Select(j => j.ToString()).ToArray();
                var tempQuad = new StringQuad();
                for (int j = 0; j < quadItems.Length / 2; j++)
                {
                    var pair = quadItems.Skip(j*2).Take(2).Select(l => l.ToString()).ToArray();
                    // From the four pairs of a group, Left is element 0, Top element 3, Bottom
                    // element 5 and Right element 6. For "1,2,3,4,5,6,7,8" that gives Left 1, Top
                    // 4, Bottom 6, Right 7.
                    switch(j)
                    {
                        case 0:
                            tempQuad.Left = pair[0];
                            break;
                        case 1:
                            tempQuad.Top = pair[1];
                            break;
                        case 2:
                            tempQuad.Bottom = pair[1];
                            break;
                        case 3:
                            tempQuad.Right = pair[0];
                            break;
                        default:
                            break;
                    }
                }
                quadList.Add(tempQuad);
            }
            return quadList;
        }

        /// <summary>
        /// Evaluates a property of the first selected annotation in the viewer's JavaScript and
        /// returns the script result, or null if the script or the read fails. The property name is
        /// inserted as is.
        /// </summary>
        private object GetSelectedAnnotationProperty(string property)
        {
            try
            {
                object ret = null;
                mPdfView.RunJavaScript("var annots = this.selectedAnnots; annots[0]." + property + ";");
                mPdfView.GetProperty("JavaScript.ExecResult", out ret);
                return ret;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Like GetSelectedAnnotationProperty, but reads from getProps(). The name "rect" gets a
        /// script that rounds the corners and returns a comma-joined string. Example:
        /// "10.6,20.3,100.25,40.5" becomes "10,20,100.35,40.60".
        /// </summary>
        private object GetSelectedAnnotationInternalProperty(string property)
        {
            try
            {
                string jsCommand;
                if (property.Equals("rect"))
                {
                    // Math.floor(parseFloat) used because js rounds decimals up
                    // on last few coordinates, added 0.1 because it was failing to send the last char on the word back into the quad list
                    jsCommand = @"var annots = this.selectedAnnots; 
                                    var props = annots[0].getProps(); 
                                    var internalProp = props[""rect""]; 
                                    var quads = internalProp.toString().split(',');
                                    var left = quads[0];
                                    var bottom = quads[1];
                                    var right = quads[2];
                                    var top   = quads[3];
                                    left = Math.floor(left);
                                    bottom = Math.floor(bottom);
                                    right = +parseFloat(right); right = +right + 0.1; right = parseFloat(right).toFixed(2);
                                    top  = +parseFloat(top); top = +top + 0.1; top = parseFloat(top).toFixed(2);
                                    quads[0] = left;
                                    quads[1] = bottom;
                                    quads[2] = right;
                                    quads[3] = top;
                                    quads.toString();";
                }
                else
                {
                    // Other property names are read unchanged from getProps() and returned in
                    // whatever form the script yields, which for "quads" is expected to be a
                    // string array.
                    jsCommand = string.Format("var annots = this.selectedAnnots; var props = annots[0].getProps(); var internalProp = props[\"{0}\"]; internalProp;", property);
                }
                object ret = null;
                // The result is fetched through JavaScript.ExecResult after the script runs, so
                // the last expression of jsCommand is the value returned.
                mPdfView.RunJavaScript(jsCommand);
                mPdfView.GetProperty("JavaScript.ExecResult", out ret);
                return ret;
            }
            catch
            {
                return null;
            }
        }
    }
}
