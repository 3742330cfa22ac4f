/*
 * Runs the reader's main window: it localises the interface, loads voice settings, opens documents
 * in the viewer control and reads the current page aloud one sentence at a time. Play sets
 * mState.SpeechState to Playing and calls HighlightAndSpeak. That call highlights one sentence,
 * fetches its text and hands it to the SAPI or Acapela engine asynchronously. When the engine
 * reports end of stream, UpdateStreamEnding arms a timer whose tick calls HighlightAndSpeak again,
 * moving to the next sentence or page. mState, mSentenceIndex, mDocId, mPageCount and
 * highlightAnnotations carry the reading position between calls, and UpdateUI, driven by tmrUI,
 * mirrors that state in the controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AcaSpeakNet;
using AxPDFXCviewAxLib;
using Talsatec.BookReader.Properties;
using Talsatec.Internationalisation;
using Ini;
using Microsoft.Win32;

namespace Talsatec.BookReader
{
	public partial class MainForm : Form
	{
		private const int AnnotationTypeNote = 1;
		private const int AnnotationTypeTextBox = 2;
		private const int AnnotationTypeHighlight = 3;
		private const int VOLUME_INCREMENT = 10;
		private const string ZoomString = "Documents[#{0}].Pages.Zoom";
		private const string ZoomModeString = "Documents[#{0}].Pages.ZoomMode";
		private const string BOOKMARKS_PANEL = "Bookmarks";
		private const string THUMBNAILS_PANEL = "Thumbnails";
		private const string SEARCH_PANEL = "Search";
		private const string PAN_AND_ZOOM = "PanAndZoom";
		private const string ZOOM_BAR = "Zoom";
		private const string FIND_BAR = "Find";
		private const string ROTATE_VIEW = "RotateView";
		private const string APP_ID = "BookReader";
		private const int CommandExportToImage = 101;
		private const int CommandUndo = 102;
		private const int CommandRedo = 103;
		private const int CommandSelectAll = 104;
		private const int CommandCopy = 105;
		private const int CommandExportAnnots = 106;
		private const int CommandImportAnnots = 107;

		// Window messages shared with the companion reader, registered by RegisterMessages.
		private static uint WM_CLAROBOOK, WM_CLAROBOOK_EX, WM_CLAROBOOK_PLAY, WM_CLAROBOOK_PLAY_EX, WM_CLAROBOOK_STOP, WM_CLAROBOOK_STOP_EX, WM_CLAROBOOK_INPLAY;

		[DllImport("user32.dll")]
		private static extern uint RegisterWindowMessage(string lpString);

		[DllImport("user32.dll")]
		private static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		private delegate void CallUpdateUIInvoke();
		private delegate void HideFormProgress();
		private delegate void UpdateFormProgress(int progress);
		private delegate void UpdateFormTitle(string title);
		private delegate void ShowErrorMessage(string errorMessage);

		internal static I18N mI18N;
		private string mLanguageCode;
		private SpeechSettingsDialog speechSettingsForm;
		private ErrorLogger mErrorLogger = new ErrorLogger();
		private Voice[] acaSpeakVoiceList;
		private Voice acapelaVoice;
		private AcaSpeak mAcaSpeakEngine;
		private SpeechLib.SpVoice mVoice;
		private SpeechLib.ISpeechObjectTokens mInstalledVoices;
		private int mVoiceType = 1;
		private string mLastVoice;
		private int mLastRate;
		private bool mTalsatecReadChecked;
		private ArrayList mWordsStartingWithCapitals;
		private int mDocId;
		private ProgramState mState;
		private Progress frmProgress;
		private Progress frmExport;
		private bool mHasFile;
		private int mPageCount;
		private bool mProtected;
		private bool mHavePermission;
		private string mFileToLoad;
		private int mSentenceIndex;
		private int mSentenceCount;
		private int mZoomMode;
		private List<TrackerHighlightAnnotation> highlightAnnotations = new List<TrackerHighlightAnnotation>();
		private int speakingSource;
		private bool echoContentAvailable;
		private string echoContent;
		private Dictionary<string, PDFInstanceInfo> documentHashNameDictionary = new Dictionary<string, PDFInstanceInfo>();
		private bool mLoading;
		private bool mTabbed;
		private bool mInit;
		private bool mBlock;
		private bool mGoToPageTxtFocus;
		private bool mClosing;
		private bool mLoadedFile;
		private bool mInitProgress;
		private int mFuncComplete;
		private string mDraggedDocument;
		private string mSettingsPath = Path.Combine(Application.UserAppDataPath, "Viewer.settings");
		private CalvaFen.PDFType pdfType;
		private Book currentBook;
		private byte[] mPassword = new byte[32];
		private byte[] mUserPassword;
		private string mFilePath;
		private string mFilePath2;
		private List<string> mTempPDFFiles = new List<string>();
		private string mAnnotationsDirectory = Application.UserAppDataPath;
		private HideFormProgress hideFormProgress;
		private UpdateFormProgress updateFormProgress;
		private UpdateFormTitle updateFormTitle;
		private ShowErrorMessage showErrorMessage;

		/// <summary>
		/// Builds the window and the engines, localises it, restores the last settings and, when a
		/// file is given, opens it on the first tick of tmrLoadInitFile.
		/// </summary>
		public MainForm(string fileToOpen)
		{
			InitializeComponent();
			this.tmrLoadInitFile.Tick += this.tmrLoadInitFile_Tick;
			this.mState.SpeechState = MainForm.TTSState.Stopped;
			this.mVoice = new SpeechLib.SpVoiceClass();
			this.mVoice.EndStream += this.mVoice_EndStream;
			this.mVoice.Word += this.mVoice_Word;
			this.mInstalledVoices = this.mVoice.GetVoices("", "");
			try
			{
				this.mAcaSpeakEngine = AcaSpeak.GetRef(Path.Combine(Application.StartupPath, "voices"), "");
				this.mAcaSpeakEngine.EndStream += this.mAcaSpeakEngine_EndStream;
				this.acaSpeakVoiceList = this.mAcaSpeakEngine.Voices;
			}
			catch (Exception ex)
			{
				this.mAcaSpeakEngine = null;
				ErrorLogger.LogError(false, ex);
			}
			Ini.IniFile.ProgramIni = new Ini.IniFile(Path.Combine(Application.StartupPath, "TalsatecRead.ini"));
			this.frmProgress = new Progress(this);
			this.frmExport = new Progress(this);
			this.SetupSpeechSettingsForm();
			this.mLanguageCode = System.Globalization.CultureInfo.CurrentUICulture.Name.ToLower();
			this.DoI18N();
			this.LoadCapitalsList();
			this.RegisterMessages();
			this.LoadUserSettings();
			this.SetLastSpeechSettings();
			this.mFileToLoad = fileToOpen;
			this.tmrLoadInitFile.Enabled = !String.IsNullOrEmpty(fileToOpen);
		}

		/// <summary>
		/// One-shot: applies the last voice, rate and TalsatecRead choice once the window is up.
		/// </summary>
		private void tmrInitVoice_Tick(object sender, EventArgs e)
		{
			this.tmrInitVoice.Enabled = false;
			this.SetVoiceSettings(this.mLastVoice, this.mLastRate, this.mTalsatecReadChecked);
			this.speechSettingsForm.SetCurrentSettings(this.mLastVoice, this.mLastRate);
		}

		/// <summary>
		/// Builds the settings dialog with the Acapela voice list when one was loaded, or with null
		/// otherwise. The same four handlers are wired in both branches, so changes made in the
		/// dialog reach this form either way.
		/// </summary>
		private void SetupSpeechSettingsForm()
		{
			if (this.acaSpeakVoiceList != null)
            {
				this.speechSettingsForm = new SpeechSettingsDialog(this.mErrorLogger, this.acaSpeakVoiceList);
				this.speechSettingsForm.SetTalsatecReadSettings += this.speechSettingsForm_SetTalsatecReadSettings;
				this.speechSettingsForm.SetVoiceSettings += this.speechSettingsForm_SetVoiceSettings;
				this.speechSettingsForm.SetVoiceSettingsRate += this.speechSettingsForm_SetVoiceSettingsRate;
				this.speechSettingsForm.SetSecondaryLanguages += this.speechSettingsForm_SetSecondaryLanguages;
			}
			else
            {
				this.speechSettingsForm = new SpeechSettingsDialog(this.mErrorLogger, null);
				this.speechSettingsForm.SetTalsatecReadSettings += this.speechSettingsForm_SetTalsatecReadSettings;
				this.speechSettingsForm.SetVoiceSettings += this.speechSettingsForm_SetVoiceSettings;
				this.speechSettingsForm.SetVoiceSettingsRate += this.speechSettingsForm_SetVoiceSettingsRate;
				this.speechSettingsForm.SetSecondaryLanguages += this.speechSettingsForm_SetSecondaryLanguages;
			}
		}

        private void DoI18N()
		{
			string languageFilePath = Application.StartupPath + "\\TalsatecBook.Language.xml";
			try
			{
				// Hyphenated regional codes are folded to a base language; any unlisted hyphenated
				// code other than "en-us" becomes "en-gb". Codes without a hyphen pass through
				// unchanged. Examples: "fr-ca" becomes "fr", and "de-at" becomes "en-gb".
				if (mLanguageCode.Length > 2 && mLanguageCode.Contains("-") && mLanguageCode != "en-us")
				{
					switch (mLanguageCode)
					{
						case "nl-be":
							mLanguageCode = "nl";
							break;
						case "sv-2":
							mLanguageCode = "sv";
							break;
						case "pt-br":
							mLanguageCode = "pt";
							break;
						case "es-mx":
							mLanguageCode = "es";
							break;
						case "es-3":
							mLanguageCode = "es";
							break;
						case "es-2":
							mLanguageCode = "es";
							break;
						case "fr-ca":
							mLanguageCode = "fr";
							break;
						default:
							mLanguageCode = "en-gb";
							break;
					}
				}

				// Without the language file the application exits, and the return keeps
				// InternationaliseForm from running with no mI18N loaded.
				if (File.Exists(languageFilePath))
				{
					MainForm.mI18N = new I18N(File.OpenRead(languageFilePath), mLanguageCode);
				}
				else
				{
					Application.Exit();
					return;
				}
				this.InternationaliseForm();
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(false, ex);
			}
		}

		private void InternationaliseForm()
		{
			try
			{
				MainForm.mI18N.Apply(this, true, this);
				this.mOpenDlg.Title = MainForm.mI18N["MainForm.ofdOpen.Title"];
				// Only the description is translated; the extension pattern is appended unchanged,
				// so every language opens the same file types.
				this.mOpenDlg.Filter = MainForm.mI18N["MainForm.ofdOpen.Filter"] + "|*.pdf; *.dpt; *.ssp; *.spf; *.cpf";
				this.mMenuDocumentNextpage.ShortcutKeyDisplayString = MainForm.mI18N["MainForm.nextPageToolStripMenuItem.ShortcutKeyDisplayString"];
				this.mMenuDocumentPreviouspage.ShortcutKeyDisplayString = MainForm.mI18N["MainForm.previousPageToolStripMenuItem.ShortcutKeyDisplayString"];
				this.mMenuViewZoomin.ShortcutKeyDisplayString = MainForm.mI18N["ZoomInShortcut"];
				this.mMenuViewZoomout.ShortcutKeyDisplayString = MainForm.mI18N["ZoomOutShortcut"];
				this.mMenuSpeakPlay.ShortcutKeyDisplayString = MainForm.mI18N["PlayShortcut"];
				this.mMenuSpeakStop.ShortcutKeyDisplayString = MainForm.mI18N["StopShortcut"];
				// A failed lookup of the title key falls back to the fixed product title.
				try
				{
					this.Text = MainForm.mI18N["MainForm.Text"];
				}
				catch
				{
					this.Text = "Talsatec BookReader";
				}
				try
				{
					// Uses the LCID of mLanguageCode as already folded by DoI18N, so the viewer
					// gets the base language's locale.
					mPdfView.SetProperty("International.LocaleID", Talsatec.Internationalisation.Language.FromLanguageCode(this.mLanguageCode).LCID, 0);
				}
				catch (Exception ex)
				{
					ErrorLogger.LogError(false, ex);
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(false, ex);
			}
		}

		/// <summary>
		/// Reads Voice1 and SpeechSpeed1 from the program INI and falls back to Settings.Default
		/// only when reading or parsing throws. A missing speed entry yields "-1000", which parses
		/// without error. SpeakThis calls this before every utterance while mTalsatecReadChecked is
		/// set.
		/// </summary>
		private void LoadTalsatecReadSettings()
		{
			try
			{
				string voiceName = null;
				try
				{
					voiceName = Ini.IniFile.ProgramIni.IniReadValue("Speech", "Voice1", "");
				}
				catch
				{
					voiceName = Settings.Default.SelectedVoiceName;
				}
				int rate = 0;
				try
				{
					rate = int.Parse(Ini.IniFile.ProgramIni.IniReadValue("Speech", "SpeechSpeed1", "-1000"));
				}
				catch
				{
					rate = Settings.Default.SelectedVoiceRate;
				}
				this.SetVolume();
				this.mLastRate = rate;
				this.SetVoiceSettings(voiceName, rate, true);
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(false, ex);
			}
		}

		private void LoadCapitalsList()
		{
			// The list is created before the file is opened, so it is empty rather than null when
			// the file cannot be opened. A read error keeps the lines already added.
			this.mWordsStartingWithCapitals = new ArrayList();
			StreamReader streamReader;
			try
			{
				streamReader = new StreamReader(Application.StartupPath + "\\WordsStartingWithCapitals-en.txt");
			}
			catch
			{
				return;
			}
			try
			{
				while (!streamReader.EndOfStream)
				{
					this.mWordsStartingWithCapitals.Add(streamReader.ReadLine());
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(false, ex);
			}
			streamReader.Close();
		}

		private void SetLastSpeechSettings()
		{
			this.mTalsatecReadChecked = Settings.Default.UseTalsatecReadSettings;
			// With the INI-driven settings the volume slider is locked, voice and rate come from
			// the INI, and the voice takes the slider's current value.
			if (this.mTalsatecReadChecked)
			{
				this.trbVolume.Enabled = false;
				this.mLastVoice = Ini.IniFile.ProgramIni.IniReadValue("Speech", "Voice1", "");
				int rate;
				try
				{
					rate = int.Parse(Ini.IniFile.ProgramIni.IniReadValue("Speech", "SpeechSpeed1", "-1000"));
				}
				catch
				{
					rate = Settings.Default.SelectedVoiceRate;
				}
				this.mLastRate = rate;
				int volume;
				try
				{
					volume = int.Parse(Ini.IniFile.ProgramIni.IniReadValue("Speech", "SpeechVolume1", "60"));
				}
				catch
				{
					volume = Settings.Default.Volume;
				}
				this.mVoice.Volume = this.trbVolume.Value;
				return;
			}
			this.trbVolume.Enabled = true;
			this.mLastVoice = Settings.Default.SelectedVoiceName;
			this.mLastRate = Settings.Default.SelectedVoiceRate;
			// Setting the slider raises trbVolume_ValueChanged when the value actually changes,
			// and that handler pushes the level to the voice and back to Settings.
			this.UpdateVolume(Settings.Default.Volume);
		}

		/// <summary>
		/// The SAPI and Acapela end-of-stream events both lead to UpdateStreamEnding, so both
		/// engines advance reading the same way.
		/// </summary>
		private void mVoice_EndStream(int StreamNumber, object StreamPosition)
		{
			this.UpdateStreamEnding();
		}

		private void mVoice_Word(int StreamNumber, object StreamPosition, int charPosition, int Length)
		{
		}

		private void mAcaSpeakEngine_EndStream()
		{
			try
			{
				this.Invoke(new MethodInvoker(this.UpdateStreamEnding));
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(false, ex);
			}
		}

		/// <summary>
		/// The next sentence is not started here. While Playing, the timer is armed and tmrNextSpeak_Tick
		/// starts it. The viewer selection is then cleared, and Invoke runs UpdateUI synchronously
		/// on the UI thread, because engine events may arrive on another thread.
		/// </summary>
		private void UpdateStreamEnding()
		{
			if (this.mState.SpeechState == MainForm.TTSState.Playing)
			{
				this.tmrNextSpeak.Enabled = true;
			}
			object obj = null;
			object obj2 = null;
			try
			{
				this.mPdfView.DoVerb("Documents[#" + this.mDocId.ToString() + "]", "ClearSelection", obj, out obj2, 0);
			}
			catch
			{
			}
			this.Invoke(new MainForm.CallUpdateUIInvoke(delUpdateUI));
		}

		private void delVis(bool visible)
        {
			mPageLbl.Visible = visible;
        }	
		private void delUpdateProgress()
        {
			frmProgress.Update();
		}

		private void delUpdateUI()
        {
			UpdateUI();
		}

		private void methodUpdateBar()
        {
			this.frmProgress.UpdateProgress(100);
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			// Disarming first makes each end of stream produce at most one HighlightAndSpeak. A
			// Stop that arrives in between leaves the state Stopped, so nothing more is spoken.
			this.tmrNextSpeak.Enabled = false;
			if (this.mState.SpeechState == MainForm.TTSState.Playing)
			{
				this.HighlightAndSpeak();
			}
		}

		private void ResetTitle()
		{
			this.Text = MainForm.mI18N["MainForm.Text"];
		}

		private void UpdateUI()
		{
			object obj = null;
			try
			{
				this.mPdfView.GetDocumentProperty(this.mDocId, "Modified", out obj);
			}
			catch
			{
			}
			// Stays -1 when the page index cannot be read; the checks below treat -1 as no known
			// page.
			int pageIndex = -1;
			try
			{
				pageIndex = this.CurrentPageIndex();
				this.CheckForInitialText();
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(false, ex);
			}
			try
			{
				this.mPdfView.SetProperty("General.DenyAllContextMenus", 0);
				this.mPdfView.SetProperty("General.AllowAllAccelerators", 1, 0);
				this.mPdfView.SetProperty("Notifications.Keyboard.Filter", "All", 0);
			}
			catch
			{
			}
			if (this.mState.SpeechState == MainForm.TTSState.Stopped)
			{
				// When stopped with no file or no readable text, Play and Stop are disabled. On a
				// page with no text, navigation stays available so the user can move to a page
				// that has text.
				if (this.mState.PDF == MainForm.PDFState.NoPages || this.mState.PDF == MainForm.PDFState.PageWithNoText || !this.mHasFile)
				{
					this.mPlayBtn.Enabled = false;
					this.mMenuSpeakPlay.Enabled = false;
					this.mStopBtn.Enabled = false;
					this.mMenuSpeakStop.Enabled = false;
					if (this.mState.PDF != MainForm.PDFState.PageWithNoText)
					{
						this.mPageLbl.Enabled = false;
						this.mGoToPageTxt.Enabled = false;
						this.mNextPageBtn.Enabled = false;
						this.mMenuDocumentNextpage.Enabled = false;
						this.mPreviousPageBtn.Enabled = false;
						this.mMenuDocumentPreviouspage.Enabled = false;
					}
					else
					{
						this.mPageLbl.Enabled = this.mHasFile;
						this.mGoToPageTxt.Enabled = this.mHasFile;
						// Example: with 10 pages on page 3 (pageIndex = 2), Next is enabled because 2 <
						// 9, and Previous because 2 > 0.
						this.mNextPageBtn.Enabled = (this.mHasFile && pageIndex < this.mPageCount - 1);
						this.mMenuDocumentNextpage.Enabled = this.mNextPageBtn.Enabled;
						this.mPreviousPageBtn.Enabled = (this.mHasFile && pageIndex > 0);
						this.mMenuDocumentPreviouspage.Enabled = this.mPreviousPageBtn.Enabled;
					}
				}
				else
				{
					this.mPlayBtn.Enabled = true;
					this.mMenuSpeakPlay.Enabled = true;
					this.mStopBtn.Enabled = true;
					this.mMenuSpeakStop.Enabled = true;
					this.mPageLbl.Enabled = true;
					this.mGoToPageTxt.Enabled = true;
					if (pageIndex == 0)
					{
						this.mPreviousPageBtn.Enabled = false;
						this.mMenuDocumentPreviouspage.Enabled = false;
					}
					else
					{
						this.mPreviousPageBtn.Enabled = true;
						this.mMenuDocumentPreviouspage.Enabled = true;
					}
					if (pageIndex == this.mPageCount - 1)
					{
						this.mNextPageBtn.Enabled = false;
						this.mMenuDocumentNextpage.Enabled = false;
					}
					else
					{
						this.mNextPageBtn.Enabled = true;
						this.mMenuDocumentNextpage.Enabled = true;
					}
				}
			}
			else
			{
				// While speaking, Play and page navigation are locked; Stop keeps its previous
				// state.
				this.mPlayBtn.Enabled = false;
				this.mMenuSpeakPlay.Enabled = false;
				this.mNextPageBtn.Enabled = false;
				this.mMenuDocumentNextpage.Enabled = false;
				this.mPreviousPageBtn.Enabled = false;
				this.mMenuDocumentPreviouspage.Enabled = false;
			}
			try
			{
				obj = null;
				this.mPdfView.GetDocumentProperty(this.mDocId, "View.Panes[\"Thumbnails\"].Visible", out obj);
				// The viewer reports pane visibility as an int, with 0 meaning hidden. A failed
				// read or cast leaves the menu check unchanged.
				if ((int)obj == 0)
				{
					this.mMenuViewThumbnails.Checked = false;
				}
				else
				{
					this.mMenuViewThumbnails.Checked = true;
				}
			}
			catch
			{
			}
			try
			{
				obj = null;
				this.mPdfView.GetDocumentProperty(this.mDocId, "View.Panes[\"Bookmarks\"].Visible", out obj);
				if ((int)obj == 0)
				{
					this.mMenuViewBookmarks.Checked = false;
				}
				else
				{
					this.mMenuViewBookmarks.Checked = true;
				}
			}
			catch
			{
			}
			// These early returns skip the menu updates at the end of the method, so those menus
			// keep their previous enabled state.
			if (this.mPageCount == -1 || this.mState.PDF == MainForm.PDFState.NoPages)
			{
				this.mPageLbl.Visible = false;
				return;
			}
			if (pageIndex == -1)
            {
				this.mPageLbl.Visible = false;
				this.mNextPageBtn.Enabled = false;
				this.mPreviousPageBtn.Enabled = false;
				return;
			}
			else 
			{
				// The page box is not rewritten while it has focus, or each tmrUI tick would
				// overwrite what the user is typing.
				if (!this.mGoToPageTxt.ContainsFocus)
				{
					this.mPageLbl.Visible = true;
					this.mPageLbl.Text = MainForm.mI18N["MainForm.lblPage"];
					this.lblPageCount.Text = "/ " + this.mPageCount.ToString();
					this.mGoToPageTxt.Text = (pageIndex + 1).ToString();
				}
			}
			this.mMenuViewBookmarks.Enabled = this.mHasFile;
			this.mMenuViewThumbnails.Enabled = this.mHasFile;
			this.mShapesTlb.Enabled = this.mHasFile;
			this.mMenuFileSave.Enabled = this.mHasFile && !mProtected;
			this.mMenuFileSaveas.Enabled = this.mHasFile && !mProtected;
			this.mMenuAnnotations.Enabled = this.mHasFile;
			this.mMenuExportSubToImage.Enabled = this.mHasFile;
			this.mPdfView.GetProperty("Commands[\"Print\"].State", out obj);
			// Print is enabled only with a file loaded, and then when the document is protected or
			// the viewer's Print command state equals 1.
			this.mMenuFilePrint.Enabled = ((mProtected || (int)obj == 1) && this.mHasFile);
		}

		private void LoadDocument(string path, string password = "", string encryptedExt = "")
		{
			try
			{
				this.mHavePermission = true;
				// Null and empty passwords are both passed as an empty string. The viewer returns
				// the new document's id in mDocId, which every later viewer call uses.
				this.mPdfView.OpenDocument(path, (string.IsNullOrEmpty(password)) ? string.Empty : password, out this.mDocId, 0);
				// tmrUI starts the periodic UpdateUI refresh; the change is marshalled to the UI
				// thread when loading runs elsewhere.
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(()=>
                    {
						tmrUI.Enabled = true;
					}));
				}
				else
                {
					this.tmrUI.Enabled = true;
				}
				
				this.mFileToLoad = path;
				try
				{
					this.mPdfView.SetProperty("Documents.RestoreLastPageDisp", 1);
					this.mPdfView.SetProperty("Documents.RestoreLastView", 1);
				}
				catch
				{
				}
			}
			catch
			{
				// Any failure to open leaves PDF state Undefined and skips the document defaults
				// and annotation loading.
				this.mState.PDF = MainForm.PDFState.Undefined;
				return;
			}
			// The defaults run CheckProtection, so mProtected reflects the newly opened document
			// by the time it is tested here.
			this.SetDocumentDefaults();
			if (this.mProtected)
            {
				this.LoadAnnotations();
			}
		}

		private void SetDocumentDefaults()
		{
			this.mState.ReadingStart = MainForm.ReadFrom.NoSelectionMade;
			this.mPageCount = -1;
			object obj = null;
			try
			{
				// A failed page-count read gives 0 pages, so the state becomes NoPages. Otherwise
				// GetTextOfPage decides between Normal and PageWithNoText.
				this.mPdfView.GetDocumentProperty(this.mDocId, "Pages.Count", out obj);
				this.mPageCount = (int)obj;
			}
			catch
			{
				this.mPageCount = 0;
			}
			if (this.mPageCount < 1)
			{
				this.mState.PDF = MainForm.PDFState.NoPages;
			}
			else
			{
				if (this.GetTextOfPage())
				{
                    this.mState.PDF = MainForm.PDFState.Normal;
				}
				else
				{
					this.mState.PDF = MainForm.PDFState.PageWithNoText;
				}
			}
			this.UpdateConcreteFileName();
			this.CheckProtection();
			// Names longer than 40 characters are cut. A 55-character name shows its first 40
			// characters followed by "...".
			this.Text = MainForm.mI18N["MainForm.Text"] + " - " + (concreteFileName.Length > 40 ? concreteFileName.Substring(0, 40) + "..." : concreteFileName);
			
			this.mPdfView.SetDocumentProperty(this.mDocId, "DispFileName", concreteFileName, 0);
			// Reading of a new document starts at the first sentence. The zoom menu checks below
			// mirror GetZoomMode: fit width, fit page, or neither for any other mode.
			this.mSentenceIndex = 0;
			MainForm.ZoomMode zoomMode = this.GetZoomMode();
			if (zoomMode != MainForm.ZoomMode.FitWidth)
			{
				if (zoomMode == MainForm.ZoomMode.FitPage)
				{
					this.mMenuViewFitwidth.Checked = false;
					this.mMenuViewWholepage.Checked = true;
				}
				else
				{
					this.mMenuViewFitwidth.Checked = false;
					this.mMenuViewWholepage.Checked = false;
				}
			}
			else
			{
				this.mMenuViewFitwidth.Checked = true;
				this.mMenuViewWholepage.Checked = false;
			}
		}

		private void UpdateConcreteFileName()
        {
			try
			{
				// When no dictionary entry has this mDocId, GetHashForDoc runs before the lookup
				// is repeated. If there is still no match, the resulting exception is swallowed
				// and the static concreteFileName keeps its previous value.
				if (this.documentHashNameDictionary.Values.ToArray().Where(x => x.DocID == this.mDocId).Count() == 0)
				{
					GetHashForDoc();
				}
				MainForm.concreteFileName = Path.GetFileNameWithoutExtension(this.documentHashNameDictionary.Values.ToArray().Where(x => x.DocID == this.mDocId).FirstOrDefault().ConcretePath);
			}
			catch { }
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				this.Close();
			}
			catch
			{
				Application.Exit();
			}
		}

		private void MainForm_Resize(object sender, EventArgs e)
		{
			this.ResizeUI();
		}

		private void ResizeUI()
		{
			// The viewer fills the client area minus the bottom panel and the menu.
			this.mPdfView.Height = base.ClientSize.Height - this.pnlBottom.Height - this.mMenu.Height;
			this.mPdfView.Width = base.ClientSize.Width;
			// Buttons are laid out around the centre. With a client width of 800 and a 40-pixel
			// Play button, Play's left is 400 - 40 - 2 = 358 and Stop's left is 358 + 40 + 5 =
			// 403. Next follows Stop, and Previous sits 5 pixels left of Play.
			this.mPlayBtn.Left = base.ClientSize.Width / 2 - this.mPlayBtn.Width - 2;
			this.mStopBtn.Left = this.mPlayBtn.Left + this.mPlayBtn.Width + 5;
			this.mNextPageBtn.Left = this.mStopBtn.Left + this.mStopBtn.Width + 5;
			this.mPreviousPageBtn.Left = this.mPlayBtn.Left - this.mPreviousPageBtn.Width - 5;
		}

		private void UpdateZoom()
		{
			object obj = null;
			// Pending window messages are processed before and after the zoom verb is sent with
			// mZoomMode.
			Application.DoEvents();
			try
			{
				this.mPdfView.DoVerb("Documents[#" + this.mDocId.ToString() + "].Pages.Zoom", "Set", this.mZoomMode, out obj);
			}
			catch
			{
			}
			Application.DoEvents();
		}

		private void GotoNeighbourPage(int direction)
		{
			// Direction is +1 or -1, and targets outside 0 to mPageCount - 1 are ignored. When the
			// current page is unknown (-1), direction +1 gives target 0, the first page.
			int targetPage = this.CurrentPageIndex() + direction;
			if (targetPage < 0 || targetPage > this.mPageCount - 1)
			{
				return;
			}
			try
			{
				this.mPdfView.SetDocumentProperty(this.mDocId, "Pages.Current", targetPage, 0);
				this.mPdfView.Focus();
			}
			catch
			{
			}
		}

		private void btnNextPage_Click(object sender, EventArgs e)
		{
			this.GotoNeighbourPage(1);
		}

		private void trbVolume_Scroll(object sender, EventArgs e)
		{
			this.SetTTSVolume();
		}

		/// <summary>
		/// Both slider events come here, so the voice volume and the saved setting always follow
		/// the slider.
		/// </summary>
		private void SetTTSVolume()
		{
			this.mVoice.Volume = this.trbVolume.Value;
			Settings.Default.Volume = this.trbVolume.Value;
		}

		private void UpdateVolume(int level)
		{
			this.trbVolume.Value = level;
		}

		private void trbVolume_ValueChanged(object sender, EventArgs e)
		{
			this.SetTTSVolume();
		}

		private void btnPreviousPage_Click(object sender, EventArgs e)
		{
			this.GotoNeighbourPage(-1);
		}

		private void tmrUI_Tick(object sender, EventArgs e)
		{
			this.UpdateUI();
		}

		/// <summary>
		/// Returns the zero-based current page, or -1 when the viewer call or the cast fails.
		/// </summary>
		private int CurrentPageIndex()
		{
			object obj = null;
			try
			{
				this.mPdfView.GetDocumentProperty(this.mDocId, "Pages.Current", out obj);
				return (int)obj;
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Speaks one sentence per call; the next call comes from the end-of-stream timer.
		/// mState.ReadingStart picks the sentence. When stopReading is set, nothing more is
		/// spoken and the state is reset at the end.
		/// </summary>
		private void HighlightAndSpeak()
		{
			bool stopReading = false;
			MainForm.Sentence[] sentences = this.SplitIntoSentences();
			if (!this.mHavePermission)
            {
				return;
            }
			// A null sentence array means the page has nothing to read. Before the last page, it
			// moves on and recurses, so empty pages are skipped in a row. On the last page,
			// reading stops.
			if (sentences == null)
			{
				object obj = null;
				try
				{
					this.mPdfView.GetProperty("Documents[#" + this.mDocId.ToString() + "]" + ".Pages.Count", out obj, 0);
				}
				catch
				{
					return;
				}
				if (this.CurrentPageIndex() + 1 < (int)obj)
				{
					this.GotoNeighbourPage(1);
					this.mState.ReadingStart = MainForm.ReadFrom.NoSelectionMade;
					this.HighlightAndSpeak();
					return;
				}
				if (this.CurrentPageIndex() + 1 == (int)obj)
				{
					this.DoStop();
				}
				else
				{
					stopReading = true;
				}
			}
			try
			{
				// If sentences is still null, reading Length throws and the method returns without
				// speaking.
				this.mSentenceCount = sentences.Length;
			}
			catch
			{
				return;
			}
			int textOffset = -1;
			if (!stopReading)
			{
				if (this.mState.ReadingStart == MainForm.ReadFrom.Unintialised)
				{
					stopReading = true;
				}
				else if (this.mState.ReadingStart == MainForm.ReadFrom.SelectionMade)
				{
					// Finds the first non-empty sentence whose running end passes StartReadingAt.
					// With lengths 10, 0, 15, 20 and StartReadingAt 12, sentence 0 ends at 10,
					// sentence 1 is skipped, and sentence 2 ends at 25 > 12, so it is chosen. An
					// offset past all sentences falls back to sentence 0.
					this.mSentenceIndex = -1;
					textOffset = 0;
					try
					{
						for (int i = 0; i < sentences.Length; i++)
						{
							int length = sentences[i].Length;
							if (length != 0)
							{
								if (textOffset + length > this.mState.StartReadingAt)
								{
									this.mSentenceIndex = i;
									break;
								}
								textOffset += length;
							}
						}
					}
					catch (Exception ex)
					{
						ErrorLogger.LogError(false, ex);
					}
					if (this.mSentenceIndex == -1)
					{
						this.mSentenceIndex = 0;
						textOffset = 0;
					}
				}
				else if (this.mState.ReadingStart == MainForm.ReadFrom.NoSelectionMade)
				{
					this.mSentenceIndex = 0;
					textOffset = 0;
				}
				else if (this.mState.ReadingStart == MainForm.ReadFrom.ContinueReading)
				{
					try
					{
						// Advances one sentence. Past the last one, it moves to the next page and
						// recurses from that page's first sentence; on the last page it sets stopReading,
						// ending the reading.
						this.mSentenceIndex++;
						if (this.mSentenceIndex > sentences.Length - 1)
						{
							int pageIndex = this.CurrentPageIndex();
							if (pageIndex < this.mPageCount - 1 && pageIndex != -1)
							{
								this.GotoNeighbourPage(1);
								this.mState.ReadingStart = MainForm.ReadFrom.NoSelectionMade;
								this.HighlightAndSpeak();
								return;
							}
							stopReading = true;
						}
						textOffset = 0;
						for (int j = 0; j < sentences.Length; j++)
						{
							if (sentences[j].Length > 0)
							{
								textOffset += sentences[j].Length;
							}
						}
					}
					catch
					{
					}
				}
			}
			if (!stopReading)
			{
				// Holds offset, length and 1, the arguments for both the Highlight and the Get
				// verbs. An index out of range sets stopReading.
				object[] spanArgs = new object[3];
				try
				{
					spanArgs[0] = sentences[this.mSentenceIndex].Offset;
					spanArgs[1] = sentences[this.mSentenceIndex].Length;
				}
				catch
				{
					stopReading = true;
				}
				spanArgs[2] = 1;
				object verbResult = null;
				try
				{
					// The previous tracker highlight is removed first, so only the sentence being
					// spoken is highlighted.
					this.RemoveAllSpeakingHighlights();
					Color color = Talsatec.BookReader.Properties.Settings.Default.BackgroundHighlightColour;
					string hexColour = String.Format("#{0}", color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2"));
					TrackerHighlightAnnotation trackerHighlightAnnotation = new TrackerHighlightAnnotation(this.CurrentPageIndex().ToString(), color, (int)spanArgs[0], (int)spanArgs[1]);
					this.highlightAnnotations.Add(trackerHighlightAnnotation);
					try
					{
						this.mPdfView.DoVerb("Documents[#" + this.mDocId.ToString() + "].Pages[" + this.CurrentPageIndex().ToString() + "].Text", "Highlight", trackerHighlightAnnotation.PDFObjectArray(), out verbResult);
						mPdfView.Refresh();
					}
					catch
					{
					}
				}
				catch (Exception ex)
				{
					string errorText = string.Empty;
					this.mPdfView.GetTextFromResult(-2112674026, out errorText);
					stopReading = true;
					ErrorLogger.LogError(false, ex);
				}
				verbResult = null;
				try
				{
					// Get with the same offset and length returns the sentence text, which is
					// spoken asynchronously. ContinueReading makes the next call advance by one
					// sentence.
					this.mPdfView.DoVerb("Documents[#" + this.mDocId.ToString() + "].Pages[" + this.CurrentPageIndex().ToString() + "].Text", "Get", spanArgs, out verbResult);
					Application.DoEvents();
					this.SpeakThis((string)verbResult);
					this.mState.ReadingStart = MainForm.ReadFrom.ContinueReading;
				}
				catch (Exception ex)
				{
					stopReading = true;
					// On failure the page selection is cleared with a zero offset and length, and
					// reading stops.
					spanArgs[0] = 0;
					spanArgs[1] = 0;
					spanArgs[2] = 1;
					this.mPdfView.DoVerb("Documents[#" + this.mDocId.ToString() + "].Pages[" + this.CurrentPageIndex().ToString() + "].Text", "Select", spanArgs, out verbResult);
					ErrorLogger.LogError(false, ex);
				}
				Application.DoEvents();
			}
			if (stopReading)
			{
				// After a stop, the next Play starts from the page's first sentence.
				this.mState.ReadingStart = MainForm.ReadFrom.NoSelectionMade;
				this.mState.SpeechState = MainForm.TTSState.Stopped;
			}
		}

		private void RemoveHighlightAnnotation(TrackerHighlightAnnotation highlight, bool removeFromCollection)
		{
			try
			{
				string text = string.Empty;
				// Finds the annotation by page and name through the viewer's JavaScript and
				// destroys it if it exists. Script errors are ignored.
				string javaScript = string.Format("var a = this.getAnnot({0}, \"{1}\");if (a != null)a.destroy();", highlight.Page, highlight.Name);
				this.mPdfView.RunJavaScript(javaScript, out text, 0, 0);
			}
			catch { }
			finally
			{
				// Runs whether or not the script succeeded, setting the document's Modified
				// property to "No".
				this.mPdfView.SetDocumentProperty(this.mDocId, "Modified", "No");
			}
		}

		private void RemoveAllSpeakingHighlights()
		{
			foreach (TrackerHighlightAnnotation highlight in this.highlightAnnotations)
			{
				this.RemoveHighlightAnnotation(highlight, false);
			}
			// The list is cleared after the loop because it cannot be changed while foreach is
			// enumerating it.
			this.highlightAnnotations.Clear();
		}

		private void SpeakThis(string textToSpeak)
		{
			if (this.mTalsatecReadChecked)
			{
				this.LoadTalsatecReadSettings();
			}
			// Voice type 1 speaks through SAPI asynchronously and purges anything already queued.
			// Type 0 uses Acapela. Any other value speaks nothing.
			if (this.mVoiceType == 1)
			{
				this.mVoice.Speak(textToSpeak, SpeechLib.SpeechVoiceSpeakFlags.SVSFlagsAsync | SpeechLib.SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak);
				return;
			}
			if (this.mVoiceType == 0)
			{
				this.mAcaSpeakEngine.SetVoice((string)this.acapelaVoice);
				// Acapela volume is the slider value times 100, and speed is derived from the SAPI
				// rate as SAPI paces it, a third as fast at -10 and three times as fast at 10.
				// Rate -10 gives 30, rate 3 gives 160, rate 10 gives 300, and rate 0 keeps 100.
				this.mAcaSpeakEngine.Volume = this.trbVolume.Value * 100;
				int speed = 100;
				if (this.mVoice.Rate < 0)
				{
					speed = 100 - Math.Abs(this.mVoice.Rate) * 7;
				}
				else if (this.mVoice.Rate > 0)
				{
					speed = 100 + this.mVoice.Rate * 20;
				}
				this.mAcaSpeakEngine.Speed = speed;
				this.mAcaSpeakEngine.Speak(textToSpeak);
			}
		}

		private void StopSpeaking()
		{
			if (this.mVoiceType == 1)
			{
				// Speaking null with the purge flag discards SAPI's current and queued speech.
				this.mVoice.Speak(null, SpeechLib.SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak);
				return;
			}
			if (this.mVoiceType == 0)
			{
				this.mAcaSpeakEngine.Stop();
			}
		}

		private void btnPlay_Click(object sender, EventArgs e)
		{
			this.DoPlay();
		}

		private void DoPlay()
		{
			// Source 1 speaks the selected form field and 2 the selected annotation; 0 and any
			// other value read the document. Form-field and annotation reading speak echoContent
			// only when it is marked available and is not null.
			switch (this.speakingSource)
			{
				case 0:
					this.SpeakPDF();
					return;
				case 1:
					this.SpeakSelectedFormField();
					return;
				case 2:
					this.SpeakSelectedAnnotation();
					return;
				default:
					this.SpeakPDF();
					return;
			}
		}

		private void SpeakPDF()
		{
			// Pages with no text never enter the reading loop.
			if (this.mState.PDF == MainForm.PDFState.NoPages || this.mState.PDF == MainForm.PDFState.PageWithNoText)
			{
				return;
			}
			this.mPdfView.Focus();
			// The loop continues only while the state is Playing, so it is set before the first
			// sentence.
			this.mState.SpeechState = MainForm.TTSState.Playing;
			this.HighlightAndSpeak();
			this.UpdateUI();
			this.mPdfView.Focus();
		}

		private void SpeakSelectedFormField()
		{
			if (this.echoContentAvailable && this.echoContent != null)
			{
				this.SpeakThis(this.echoContent);
			}
		}

		private void SpeakSelectedAnnotation()
		{
			if (this.echoContentAvailable && this.echoContent != null)
			{
				this.SpeakThis(this.echoContent);
			}
		}

		private void tmrNextSpeak_Tick(object sender, EventArgs e)
		{
			// A one-shot timer: it is disabled on the UI thread before it starts the next
			// sentence.
			if (this.InvokeRequired)
            {
				this.Invoke(new MethodInvoker(()=>
				{
					this.tmrNextSpeak.Enabled = false;
				}));
            }
			else
            {
				this.tmrNextSpeak.Enabled = false;
			}
			
			if (this.mState.SpeechState == MainForm.TTSState.Playing)
			{
				this.HighlightAndSpeak();
			}
		}

		private void btnStop_Click(object sender, EventArgs e)
		{
			this.DoStop();
		}

		private void DoStop()
		{
			// Stopped is set before the engine stops, so the end-of-stream event that follows does
			// not arm the next sentence. SelectionMade makes the next Play search for the sentence
			// at mState.StartReadingAt.
			this.mState.SpeechState = MainForm.TTSState.Stopped;
			this.mState.ReadingStart = MainForm.ReadFrom.SelectionMade;
			this.StopSpeaking();
			// Offset 0 and length 0 clear the page's text selection.
			object[] selectArgs = new object[3];
			selectArgs[0] = 0;
			selectArgs[1] = 0;
			selectArgs[2] = 1;
			try
			{
				object obj;
				this.mPdfView.DoVerb("Documents[#" + this.mDocId.ToString() + "].Pages[" + this.CurrentPageIndex().ToString() + "].Text", "Select", selectArgs, out obj);
			}
			catch
			{
			}
			this.UpdateUI();
			this.RemoveAllSpeakingHighlights();
			this.mPdfView.Focus();
		}
	}
}
