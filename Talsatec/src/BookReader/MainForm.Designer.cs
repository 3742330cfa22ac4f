namespace Talsatec.BookReader
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mMenu = new System.Windows.Forms.MenuStrip();
            this.mMenuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuFileSave = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuFileSaveas = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuFileExport = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuExportSubToImage = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuFilePrint = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.mMenuFileNodocs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.mMenuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuEditUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuEditRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuEditCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuEditSelectall = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewZoomin = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewZoomout = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewFitwidth = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewWholepage = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewPan = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mMenuViewBookmarks = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewThumbnails = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.mMenuViewToolbars = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewToolbarsComment = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewToolbarsFind = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewToolbarsZoom = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuViewToolbarsRotate = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuSpeak = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuSpeakPlay = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuSpeakStop = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuDocument = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuDocumentNextpage = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuDocumentPreviouspage = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuAnnotations = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuAnnotationsSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuAnnotationsLoad = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuOptionsSpeech = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuOptionsAccessibility = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuHelpHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.mMenuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.lpcboLanguages = new Talsatec.BookReader.LanguagePickerComboBox();
            this.lblPageCount = new System.Windows.Forms.Label();
            this.mGoToPageTxt = new System.Windows.Forms.TextBox();
            this.mNextPageBtn = new System.Windows.Forms.Button();
            this.mPreviousPageBtn = new System.Windows.Forms.Button();
            this.mStopBtn = new System.Windows.Forms.Button();
            this.mPlayBtn = new System.Windows.Forms.Button();
            this.mPageLbl = new System.Windows.Forms.Label();
            this.trbVolume = new System.Windows.Forms.TrackBar();
            this.lblVolume = new System.Windows.Forms.Label();
            this.tmrUI = new System.Windows.Forms.Timer(this.components);
            this.tmrNextSpeak = new System.Windows.Forms.Timer(this.components);
            this.tmrMouseClickHandler = new System.Windows.Forms.Timer(this.components);
            this.tmrInitVoice = new System.Windows.Forms.Timer(this.components);
            this.mOpenDlg = new System.Windows.Forms.OpenFileDialog();
            this.tmrUpdateToolbars = new System.Windows.Forms.Timer(this.components);
            this.tmrOpenFile = new System.Windows.Forms.Timer(this.components);
            this.tmrTabbed = new System.Windows.Forms.Timer(this.components);
            this.tmrFinishedLoading = new System.Windows.Forms.Timer(this.components);
            this.tmrLoad = new System.Windows.Forms.Timer(this.components);
            this.tmrLoadInitFile = new System.Windows.Forms.Timer(this.components);
            this.tmrBlockSkip = new System.Windows.Forms.Timer(this.components);
            this.tmrSetDefaultZoom = new System.Windows.Forms.Timer(this.components);
            this.tmrLoadDragged = new System.Windows.Forms.Timer(this.components);
            this.tmrResetProgressbar = new System.Windows.Forms.Timer(this.components);
            this.mPdfView = new AxPDFXCviewAxLib.AxCoPDFXCview();
            this.mUpdateMenusTmr = new System.Windows.Forms.Timer(this.components);
            this.mShapesTlb = new System.Windows.Forms.ToolStrip();
            this.mToolCursorBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolStickyBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolTypeBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolTextAreaBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolHighlightYellowBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolHighlightGreenBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolHighlightBlueBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolHighlightRedBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolHighlightOrangeBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolHighlightPurpleBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolStrikeBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolUnderlineBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolLineBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolArrowBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolEllipseBtn = new System.Windows.Forms.ToolStripButton();
            this.mToolRectangleBtn = new System.Windows.Forms.ToolStripButton();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.mMenu.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trbVolume)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPdfView)).BeginInit();
            this.mShapesTlb.SuspendLayout();
            this.SuspendLayout();
            // 
            // mMenu
            // 
            this.mMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuFile,
            this.mMenuEdit,
            this.mMenuView,
            this.mMenuSpeak,
            this.mMenuDocument,
            this.mMenuAnnotations,
            this.mMenuOptions,
            this.mMenuHelp});
            this.mMenu.Location = new System.Drawing.Point(0, 0);
            this.mMenu.Name = "mMenu";
            this.mMenu.Size = new System.Drawing.Size(784, 24);
            this.mMenu.TabIndex = 99;
            this.mMenu.Text = "menuStrip1";
            // 
            // mMenuFile
            // 
            this.mMenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuFileOpen,
            this.mMenuFileSave,
            this.mMenuFileSaveas,
            this.mMenuFileExport,
            this.mMenuFilePrint,
            this.toolStripMenuItem3,
            this.mMenuFileNodocs,
            this.toolStripMenuItem5,
            this.mMenuFileExit});
            this.mMenuFile.Name = "mMenuFile";
            this.mMenuFile.Size = new System.Drawing.Size(37, 20);
            this.mMenuFile.Tag = "MainForm.mnuFile";
            this.mMenuFile.Text = "&File";
            // 
            // mMenuFileOpen
            // 
            this.mMenuFileOpen.Name = "mMenuFileOpen";
            this.mMenuFileOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.mMenuFileOpen.Size = new System.Drawing.Size(184, 22);
            this.mMenuFileOpen.Text = "&Open...";
            this.mMenuFileOpen.Click += new System.EventHandler(this.mMenuFileOpen_Click);
            // 
            // mMenuFileSave
            // 
            this.mMenuFileSave.Enabled = false;
            this.mMenuFileSave.Name = "mMenuFileSave";
            this.mMenuFileSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.mMenuFileSave.Size = new System.Drawing.Size(184, 22);
            this.mMenuFileSave.Text = "&Save";
            this.mMenuFileSave.Click += new System.EventHandler(this.mMenuFileSave_Click);
            // 
            // mMenuFileSaveas
            // 
            this.mMenuFileSaveas.Enabled = false;
            this.mMenuFileSaveas.Name = "mMenuFileSaveas";
            this.mMenuFileSaveas.Size = new System.Drawing.Size(184, 22);
            this.mMenuFileSaveas.Text = "Save &as...";
            this.mMenuFileSaveas.Click += new System.EventHandler(this.mMenuFileSaveas_Click);
            // 
            // mMenuFileExport
            // 
            this.mMenuFileExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuExportSubToImage});
            this.mMenuFileExport.Enabled = false;
            this.mMenuFileExport.Name = "mMenuFileExport";
            this.mMenuFileExport.Size = new System.Drawing.Size(184, 22);
            this.mMenuFileExport.Text = "Export...";
            // 
            // mMenuExportSubToImage
            // 
            this.mMenuExportSubToImage.Name = "mMenuExportSubToImage";
            this.mMenuExportSubToImage.Size = new System.Drawing.Size(132, 22);
            this.mMenuExportSubToImage.Text = "To image...";
            this.mMenuExportSubToImage.Click += new System.EventHandler(this.mMenuExportSubToImage_Click);
            // 
            // mMenuFilePrint
            // 
            this.mMenuFilePrint.Enabled = false;
            this.mMenuFilePrint.Name = "mMenuFilePrint";
            this.mMenuFilePrint.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.mMenuFilePrint.Size = new System.Drawing.Size(184, 22);
            this.mMenuFilePrint.Text = "&Print...";
            this.mMenuFilePrint.Click += new System.EventHandler(this.mMenuFilePrint_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(181, 6);
            this.toolStripMenuItem3.Visible = false;
            // 
            // mMenuFileNodocs
            // 
            this.mMenuFileNodocs.Enabled = false;
            this.mMenuFileNodocs.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mMenuFileNodocs.Name = "mMenuFileNodocs";
            this.mMenuFileNodocs.Size = new System.Drawing.Size(184, 22);
            this.mMenuFileNodocs.Text = "No recent documents";
            this.mMenuFileNodocs.Visible = false;
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(181, 6);
            this.toolStripMenuItem5.Visible = false;
            // 
            // mMenuFileExit
            // 
            this.mMenuFileExit.Name = "mMenuFileExit";
            this.mMenuFileExit.ShortcutKeyDisplayString = "";
            this.mMenuFileExit.Size = new System.Drawing.Size(184, 22);
            this.mMenuFileExit.Tag = "MainForm.mnuFileExit";
            this.mMenuFileExit.Text = "E&xit";
            this.mMenuFileExit.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // mMenuEdit
            // 
            this.mMenuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuEditUndo,
            this.mMenuEditRedo,
            this.mMenuEditCopy,
            this.mMenuEditSelectall});
            this.mMenuEdit.Name = "mMenuEdit";
            this.mMenuEdit.Size = new System.Drawing.Size(39, 20);
            this.mMenuEdit.Text = "&Edit";
            this.mMenuEdit.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // mMenuEditUndo
            // 
            this.mMenuEditUndo.Name = "mMenuEditUndo";
            this.mMenuEditUndo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
            this.mMenuEditUndo.Size = new System.Drawing.Size(164, 22);
            this.mMenuEditUndo.Text = "&Undo";
            this.mMenuEditUndo.Click += new System.EventHandler(this.mMenuEditUndo_Click);
            // 
            // mMenuEditRedo
            // 
            this.mMenuEditRedo.Name = "mMenuEditRedo";
            this.mMenuEditRedo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
            this.mMenuEditRedo.Size = new System.Drawing.Size(164, 22);
            this.mMenuEditRedo.Text = "&Redo";
            this.mMenuEditRedo.Click += new System.EventHandler(this.mMenuEditRedo_Click);
            // 
            // mMenuEditCopy
            // 
            this.mMenuEditCopy.Name = "mMenuEditCopy";
            this.mMenuEditCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.mMenuEditCopy.Size = new System.Drawing.Size(164, 22);
            this.mMenuEditCopy.Text = "&Copy";
            this.mMenuEditCopy.Click += new System.EventHandler(this.mMenuEditCopy_Click);
            // 
            // mMenuEditSelectall
            // 
            this.mMenuEditSelectall.Name = "mMenuEditSelectall";
            this.mMenuEditSelectall.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.mMenuEditSelectall.Size = new System.Drawing.Size(164, 22);
            this.mMenuEditSelectall.Text = "Select &All";
            this.mMenuEditSelectall.Click += new System.EventHandler(this.mMenuEditSelectall_Click);
            // 
            // mMenuView
            // 
            this.mMenuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuViewZoomin,
            this.mMenuViewZoomout,
            this.mMenuViewFitwidth,
            this.mMenuViewWholepage,
            this.mMenuViewPan,
            this.toolStripMenuItem1,
            this.mMenuViewBookmarks,
            this.mMenuViewThumbnails,
            this.mMenuViewSearch,
            this.toolStripMenuItem2,
            this.mMenuViewToolbars});
            this.mMenuView.Name = "mMenuView";
            this.mMenuView.ShortcutKeyDisplayString = "";
            this.mMenuView.Size = new System.Drawing.Size(44, 20);
            this.mMenuView.Text = "&View";
            // 
            // mMenuViewZoomin
            // 
            this.mMenuViewZoomin.Name = "mMenuViewZoomin";
            this.mMenuViewZoomin.ShortcutKeyDisplayString = "Ctrl+Plus";
            this.mMenuViewZoomin.Size = new System.Drawing.Size(196, 22);
            this.mMenuViewZoomin.Text = "Zoom &In";
            this.mMenuViewZoomin.Click += new System.EventHandler(this.ZoomInToolStripMenuItem_Click);
            // 
            // mMenuViewZoomout
            // 
            this.mMenuViewZoomout.Name = "mMenuViewZoomout";
            this.mMenuViewZoomout.ShortcutKeyDisplayString = "Ctrl+Minus";
            this.mMenuViewZoomout.Size = new System.Drawing.Size(196, 22);
            this.mMenuViewZoomout.Text = "Zoom &Out";
            this.mMenuViewZoomout.Click += new System.EventHandler(this.zoomOutToolStripMenuItem_Click);
            // 
            // mMenuViewFitwidth
            // 
            this.mMenuViewFitwidth.Checked = true;
            this.mMenuViewFitwidth.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mMenuViewFitwidth.Name = "mMenuViewFitwidth";
            this.mMenuViewFitwidth.Size = new System.Drawing.Size(196, 22);
            this.mMenuViewFitwidth.Text = "&Fit Width";
            this.mMenuViewFitwidth.Click += new System.EventHandler(this.fitWidthToolStripMenuItem_Click);
            // 
            // mMenuViewWholepage
            // 
            this.mMenuViewWholepage.Name = "mMenuViewWholepage";
            this.mMenuViewWholepage.ShortcutKeyDisplayString = "Ctrl+0";
            this.mMenuViewWholepage.Size = new System.Drawing.Size(196, 22);
            this.mMenuViewWholepage.Text = "&Whole Page";
            this.mMenuViewWholepage.Click += new System.EventHandler(this.WholePageToolStripMenuItem_Click);
            // 
            // mMenuViewPan
            // 
            this.mMenuViewPan.Name = "mMenuViewPan";
            this.mMenuViewPan.Size = new System.Drawing.Size(196, 22);
            this.mMenuViewPan.Text = "&Pan and Zoom";
            this.mMenuViewPan.Click += new System.EventHandler(this.panAndZoomToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(193, 6);
            // 
            // mMenuViewBookmarks
            // 
            this.mMenuViewBookmarks.Enabled = false;
            this.mMenuViewBookmarks.Name = "mMenuViewBookmarks";
            this.mMenuViewBookmarks.Size = new System.Drawing.Size(196, 22);
            this.mMenuViewBookmarks.Text = "&Bookmarks";
            this.mMenuViewBookmarks.Click += new System.EventHandler(this.bookmarksToolStripMenuItem_Click);
            // 
            // mMenuViewThumbnails
            // 
            this.mMenuViewThumbnails.Enabled = false;
            this.mMenuViewThumbnails.Name = "mMenuViewThumbnails";
            this.mMenuViewThumbnails.Size = new System.Drawing.Size(196, 22);
            this.mMenuViewThumbnails.Text = "&Thumbnails";
            this.mMenuViewThumbnails.Click += new System.EventHandler(this.thumbnailsToolStripMenuItem_Click);
            // 
            // mMenuViewSearch
            // 
            this.mMenuViewSearch.Name = "mMenuViewSearch";
            this.mMenuViewSearch.Size = new System.Drawing.Size(196, 22);
            this.mMenuViewSearch.Text = "&Search";
            this.mMenuViewSearch.Click += new System.EventHandler(this.searchToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(193, 6);
            // 
            // mMenuViewToolbars
            // 
            this.mMenuViewToolbars.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuViewToolbarsComment,
            this.mMenuViewToolbarsFind,
            this.mMenuViewToolbarsZoom,
            this.mMenuViewToolbarsRotate});
            this.mMenuViewToolbars.Name = "mMenuViewToolbars";
            this.mMenuViewToolbars.Size = new System.Drawing.Size(196, 22);
            this.mMenuViewToolbars.Text = "Tool&bars";
            // 
            // mMenuViewToolbarsComment
            // 
            this.mMenuViewToolbarsComment.Name = "mMenuViewToolbarsComment";
            this.mMenuViewToolbarsComment.Size = new System.Drawing.Size(197, 22);
            this.mMenuViewToolbarsComment.Text = "Comment And Markup";
            this.mMenuViewToolbarsComment.Click += new System.EventHandler(this.commentAndMarkupToolStripMenuItem_Click);
            // 
            // mMenuViewToolbarsFind
            // 
            this.mMenuViewToolbarsFind.Name = "mMenuViewToolbarsFind";
            this.mMenuViewToolbarsFind.ShortcutKeyDisplayString = "Ctrl+F";
            this.mMenuViewToolbarsFind.Size = new System.Drawing.Size(197, 22);
            this.mMenuViewToolbarsFind.Text = "Find";
            this.mMenuViewToolbarsFind.Click += new System.EventHandler(this.FindToolStripMenuItem_Click);
            // 
            // mMenuViewToolbarsZoom
            // 
            this.mMenuViewToolbarsZoom.Name = "mMenuViewToolbarsZoom";
            this.mMenuViewToolbarsZoom.Size = new System.Drawing.Size(197, 22);
            this.mMenuViewToolbarsZoom.Text = "Zoom";
            this.mMenuViewToolbarsZoom.Click += new System.EventHandler(this.ZoomToolStripMenuItem_Click);
            // 
            // mMenuViewToolbarsRotate
            // 
            this.mMenuViewToolbarsRotate.Name = "mMenuViewToolbarsRotate";
            this.mMenuViewToolbarsRotate.Size = new System.Drawing.Size(197, 22);
            this.mMenuViewToolbarsRotate.Text = "&Rotate View";
            this.mMenuViewToolbarsRotate.Click += new System.EventHandler(this.rotateViewToolStripMenuItem_Click);
            // 
            // mMenuSpeak
            // 
            this.mMenuSpeak.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuSpeakPlay,
            this.mMenuSpeakStop});
            this.mMenuSpeak.Name = "mMenuSpeak";
            this.mMenuSpeak.Size = new System.Drawing.Size(50, 20);
            this.mMenuSpeak.Text = "&Speak";
            // 
            // mMenuSpeakPlay
            // 
            this.mMenuSpeakPlay.Enabled = false;
            this.mMenuSpeakPlay.Name = "mMenuSpeakPlay";
            this.mMenuSpeakPlay.ShortcutKeyDisplayString = "Enter";
            this.mMenuSpeakPlay.Size = new System.Drawing.Size(130, 22);
            this.mMenuSpeakPlay.Text = "&Play";
            this.mMenuSpeakPlay.Click += new System.EventHandler(this.playToolStripMenuItem_Click);
            // 
            // mMenuSpeakStop
            // 
            this.mMenuSpeakStop.Name = "mMenuSpeakStop";
            this.mMenuSpeakStop.ShortcutKeyDisplayString = "Esc";
            this.mMenuSpeakStop.Size = new System.Drawing.Size(130, 22);
            this.mMenuSpeakStop.Text = "&Stop";
            this.mMenuSpeakStop.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // mMenuDocument
            // 
            this.mMenuDocument.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuDocumentNextpage,
            this.mMenuDocumentPreviouspage});
            this.mMenuDocument.Name = "mMenuDocument";
            this.mMenuDocument.Size = new System.Drawing.Size(75, 20);
            this.mMenuDocument.Text = "&Document";
            // 
            // mMenuDocumentNextpage
            // 
            this.mMenuDocumentNextpage.Enabled = false;
            this.mMenuDocumentNextpage.Name = "mMenuDocumentNextpage";
            this.mMenuDocumentNextpage.ShortcutKeyDisplayString = "Right";
            this.mMenuDocumentNextpage.Size = new System.Drawing.Size(175, 22);
            this.mMenuDocumentNextpage.Text = "&Next Page";
            this.mMenuDocumentNextpage.Click += new System.EventHandler(this.nextPageToolStripMenuItem_Click);
            // 
            // mMenuDocumentPreviouspage
            // 
            this.mMenuDocumentPreviouspage.Enabled = false;
            this.mMenuDocumentPreviouspage.Name = "mMenuDocumentPreviouspage";
            this.mMenuDocumentPreviouspage.ShortcutKeyDisplayString = "Left";
            this.mMenuDocumentPreviouspage.Size = new System.Drawing.Size(175, 22);
            this.mMenuDocumentPreviouspage.Text = "&Previous Page";
            this.mMenuDocumentPreviouspage.Click += new System.EventHandler(this.previousPageToolStripMenuItem_Click);
            // 
            // mMenuAnnotations
            // 
            this.mMenuAnnotations.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuAnnotationsSaveAs,
            this.mMenuAnnotationsLoad});
            this.mMenuAnnotations.Name = "mMenuAnnotations";
            this.mMenuAnnotations.Size = new System.Drawing.Size(84, 20);
            this.mMenuAnnotations.Text = "Annotations";
            // 
            // mMenuAnnotationsSaveAs
            // 
            this.mMenuAnnotationsSaveAs.Name = "mMenuAnnotationsSaveAs";
            this.mMenuAnnotationsSaveAs.Size = new System.Drawing.Size(121, 22);
            this.mMenuAnnotationsSaveAs.Text = "Save as...";
            this.mMenuAnnotationsSaveAs.Click += new System.EventHandler(this.mMenuAnnotationsSaveAs_Click);
            // 
            // mMenuAnnotationsLoad
            // 
            this.mMenuAnnotationsLoad.Name = "mMenuAnnotationsLoad";
            this.mMenuAnnotationsLoad.Size = new System.Drawing.Size(121, 22);
            this.mMenuAnnotationsLoad.Text = "Load";
            this.mMenuAnnotationsLoad.Click += new System.EventHandler(this.mMenuAnnotationsLoad_Click);
            // 
            // mMenuOptions
            // 
            this.mMenuOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuOptionsSpeech,
            this.mMenuOptionsAccessibility});
            this.mMenuOptions.Name = "mMenuOptions";
            this.mMenuOptions.Size = new System.Drawing.Size(61, 20);
            this.mMenuOptions.Text = "&Options";
            // 
            // mMenuOptionsSpeech
            // 
            this.mMenuOptionsSpeech.Name = "mMenuOptionsSpeech";
            this.mMenuOptionsSpeech.Size = new System.Drawing.Size(148, 22);
            this.mMenuOptionsSpeech.Text = "&Speech...";
            this.mMenuOptionsSpeech.Click += new System.EventHandler(this.speechSettingsToolStripMenuItem_Click);
            // 
            // mMenuOptionsAccessibility
            // 
            this.mMenuOptionsAccessibility.Name = "mMenuOptionsAccessibility";
            this.mMenuOptionsAccessibility.Size = new System.Drawing.Size(148, 22);
            this.mMenuOptionsAccessibility.Text = "A&ccessibility...";
            this.mMenuOptionsAccessibility.Click += new System.EventHandler(this.mMenuOptionsAccessibility_Click);
            // 
            // mMenuHelp
            // 
            this.mMenuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuHelpHelp,
            this.toolStripMenuItem4,
            this.mMenuHelpAbout});
            this.mMenuHelp.Name = "mMenuHelp";
            this.mMenuHelp.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.H)));
            this.mMenuHelp.Size = new System.Drawing.Size(44, 20);
            this.mMenuHelp.Text = "&Help";
            // 
            // mMenuHelpHelp
            // 
            this.mMenuHelpHelp.Name = "mMenuHelpHelp";
            this.mMenuHelpHelp.ShortcutKeyDisplayString = "F1";
            this.mMenuHelpHelp.Size = new System.Drawing.Size(204, 22);
            this.mMenuHelpHelp.Text = "&Help";
            this.mMenuHelpHelp.Click += new System.EventHandler(this.helpToolStripMenuItem1_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(201, 6);
            // 
            // mMenuHelpAbout
            // 
            this.mMenuHelpAbout.Name = "mMenuHelpAbout";
            this.mMenuHelpAbout.Size = new System.Drawing.Size(204, 22);
            this.mMenuHelpAbout.Text = "&About Talsatec BookReader";
            this.mMenuHelpAbout.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.lpcboLanguages);
            this.pnlBottom.Controls.Add(this.lblPageCount);
            this.pnlBottom.Controls.Add(this.mGoToPageTxt);
            this.pnlBottom.Controls.Add(this.mNextPageBtn);
            this.pnlBottom.Controls.Add(this.mPreviousPageBtn);
            this.pnlBottom.Controls.Add(this.mStopBtn);
            this.pnlBottom.Controls.Add(this.mPlayBtn);
            this.pnlBottom.Controls.Add(this.mPageLbl);
            this.pnlBottom.Controls.Add(this.trbVolume);
            this.pnlBottom.Controls.Add(this.lblVolume);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 517);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(784, 45);
            this.pnlBottom.TabIndex = 1;
            // 
            // lpcboLanguages
            // 
            this.lpcboLanguages.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lpcboLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lpcboLanguages.FormattingEnabled = true;
            this.lpcboLanguages.ItemHeight = 27;
            this.lpcboLanguages.Location = new System.Drawing.Point(121, 5);
            this.lpcboLanguages.MaxDropDownItems = 1;
            this.lpcboLanguages.Name = "lpcboLanguages";
            this.lpcboLanguages.Size = new System.Drawing.Size(70, 33);
            this.lpcboLanguages.TabIndex = 13;
            this.lpcboLanguages.Visible = false;
            // 
            // lblPageCount
            // 
            this.lblPageCount.AutoSize = true;
            this.lblPageCount.Location = new System.Drawing.Point(84, 16);
            this.lblPageCount.Name = "lblPageCount";
            this.lblPageCount.Size = new System.Drawing.Size(0, 13);
            this.lblPageCount.TabIndex = 12;
            // 
            // mGoToPageTxt
            // 
            this.mGoToPageTxt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mGoToPageTxt.Enabled = false;
            this.mGoToPageTxt.Location = new System.Drawing.Point(48, 14);
            this.mGoToPageTxt.MaxLength = 4;
            this.mGoToPageTxt.Name = "mGoToPageTxt";
            this.mGoToPageTxt.Size = new System.Drawing.Size(30, 20);
            this.mGoToPageTxt.TabIndex = 0;
            this.mGoToPageTxt.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.mGoToPageTxt.Enter += new System.EventHandler(this.mGoToPageTxt_Enter);
            this.mGoToPageTxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mGoToPageTxt_KeyPress);
            this.mGoToPageTxt.Leave += new System.EventHandler(this.mGoToPageTxt_Leave);
            this.mGoToPageTxt.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mGoToPageTxt_MouseUp);
            // 
            // mNextPageBtn
            // 
            this.mNextPageBtn.Enabled = false;
            this.mNextPageBtn.Image = global::Talsatec.BookReader.Properties.Resources.right;
            this.mNextPageBtn.Location = new System.Drawing.Point(367, 4);
            this.mNextPageBtn.Name = "mNextPageBtn";
            this.mNextPageBtn.Size = new System.Drawing.Size(41, 37);
            this.mNextPageBtn.TabIndex = 4;
            this.mNextPageBtn.UseVisualStyleBackColor = true;
            this.mNextPageBtn.Click += new System.EventHandler(this.btnNextPage_Click);
            // 
            // mPreviousPageBtn
            // 
            this.mPreviousPageBtn.Enabled = false;
            this.mPreviousPageBtn.Image = global::Talsatec.BookReader.Properties.Resources.left;
            this.mPreviousPageBtn.Location = new System.Drawing.Point(229, 4);
            this.mPreviousPageBtn.Name = "mPreviousPageBtn";
            this.mPreviousPageBtn.Size = new System.Drawing.Size(41, 37);
            this.mPreviousPageBtn.TabIndex = 1;
            this.mPreviousPageBtn.UseVisualStyleBackColor = true;
            this.mPreviousPageBtn.Click += new System.EventHandler(this.btnPreviousPage_Click);
            // 
            // mStopBtn
            // 
            this.mStopBtn.Enabled = false;
            this.mStopBtn.Image = global::Talsatec.BookReader.Properties.Resources.stop1;
            this.mStopBtn.Location = new System.Drawing.Point(321, 4);
            this.mStopBtn.Name = "mStopBtn";
            this.mStopBtn.Size = new System.Drawing.Size(41, 37);
            this.mStopBtn.TabIndex = 3;
            this.mStopBtn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mStopBtn.UseVisualStyleBackColor = true;
            this.mStopBtn.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // mPlayBtn
            // 
            this.mPlayBtn.AccessibleName = "Play";
            this.mPlayBtn.Enabled = false;
            this.mPlayBtn.Image = global::Talsatec.BookReader.Properties.Resources.play_green;
            this.mPlayBtn.Location = new System.Drawing.Point(275, 4);
            this.mPlayBtn.Name = "mPlayBtn";
            this.mPlayBtn.Size = new System.Drawing.Size(41, 37);
            this.mPlayBtn.TabIndex = 2;
            this.mPlayBtn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mPlayBtn.UseVisualStyleBackColor = true;
            this.mPlayBtn.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // mPageLbl
            // 
            this.mPageLbl.AutoSize = true;
            this.mPageLbl.Enabled = false;
            this.mPageLbl.Location = new System.Drawing.Point(10, 16);
            this.mPageLbl.Name = "mPageLbl";
            this.mPageLbl.Size = new System.Drawing.Size(32, 13);
            this.mPageLbl.TabIndex = 8;
            this.mPageLbl.Text = "Page";
            this.mPageLbl.Visible = false;
            // 
            // trbVolume
            // 
            this.trbVolume.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.trbVolume.AutoSize = false;
            this.trbVolume.LargeChange = 10;
            this.trbVolume.Location = new System.Drawing.Point(660, 12);
            this.trbVolume.Maximum = 100;
            this.trbVolume.Name = "trbVolume";
            this.trbVolume.Size = new System.Drawing.Size(114, 28);
            this.trbVolume.SmallChange = 5;
            this.trbVolume.TabIndex = 5;
            this.trbVolume.TickFrequency = 200;
            this.trbVolume.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trbVolume.Scroll += new System.EventHandler(this.trbVolume_Scroll);
            this.trbVolume.ValueChanged += new System.EventHandler(this.trbVolume_ValueChanged);
            this.trbVolume.Leave += new System.EventHandler(this.trbVolume_Leave);
            // 
            // lblVolume
            // 
            this.lblVolume.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVolume.Image = global::Talsatec.BookReader.Properties.Resources.arts;
            this.lblVolume.Location = new System.Drawing.Point(630, 5);
            this.lblVolume.Name = "lblVolume";
            this.lblVolume.Size = new System.Drawing.Size(35, 35);
            this.lblVolume.TabIndex = 11;
            // 
            // tmrUI
            // 
            this.tmrUI.Interval = 250;
            this.tmrUI.Tick += new System.EventHandler(this.tmrUI_Tick);
            // 
            // tmrNextSpeak
            // 
            this.tmrNextSpeak.Tick += new System.EventHandler(this.tmrNextSpeak_Tick);
            // 
            // tmrMouseClickHandler
            // 
            this.tmrMouseClickHandler.Tick += new System.EventHandler(this.tmrMouseClickHandler_Tick);
            // 
            // tmrInitVoice
            // 
            this.tmrInitVoice.Tick += new System.EventHandler(this.tmrInitVoice_Tick);
            // 
            // mOpenDlg
            // 
            this.mOpenDlg.DefaultExt = "pdf";
            this.mOpenDlg.Filter = "PDF files|*.pdf";
            this.mOpenDlg.Title = "Open";
            // 
            // tmrUpdateToolbars
            // 
            this.tmrUpdateToolbars.Interval = 450;
            this.tmrUpdateToolbars.Tick += new System.EventHandler(this.tmrUpdateToolbars_Tick);
            // 
            // tmrOpenFile
            // 
            this.tmrOpenFile.Tick += new System.EventHandler(this.tmrOpenFile_Tick);
            // 
            // tmrTabbed
            // 
            this.tmrTabbed.Interval = 300;
            this.tmrTabbed.Tick += new System.EventHandler(this.tmrTabbed_Tick);
            // 
            // tmrFinishedLoading
            // 
            this.tmrFinishedLoading.Tick += new System.EventHandler(this.tmrFinishedLoading_Tick);
            // 
            // tmrLoad
            // 
            this.tmrLoad.Interval = 15000;
            this.tmrLoad.Tick += new System.EventHandler(this.tmrLoad_Tick);
            // 
            // tmrBlockSkip
            // 
            this.tmrBlockSkip.Interval = 300;
            this.tmrBlockSkip.Tick += new System.EventHandler(this.tmrBlockSkip_Tick);
            // 
            // tmrSetDefaultZoom
            // 
            this.tmrSetDefaultZoom.Interval = 750;
            this.tmrSetDefaultZoom.Tick += new System.EventHandler(this.tmrSetDefaultZoom_Tick);
            // 
            // tmrLoadDragged
            // 
            this.tmrLoadDragged.Interval = 300;
            this.tmrLoadDragged.Tick += new System.EventHandler(this.tmrLoadDragged_Tick);
            // 
            // tmrResetProgressbar
            // 
            this.tmrResetProgressbar.Interval = 3000;
            this.tmrResetProgressbar.Tick += new System.EventHandler(this.tmrResetProgressbar_Tick);
            // 
            // mPdfView
            // 
            this.mPdfView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPdfView.Enabled = true;
            this.mPdfView.Location = new System.Drawing.Point(0, 24);
            this.mPdfView.Name = "mPdfView";
            this.mPdfView.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("mPdfView.OcxState")));
            this.mPdfView.Size = new System.Drawing.Size(784, 493);
            this.mPdfView.TabIndex = 0;
            this.mPdfView.OnEvent += new AxPDFXCviewAxLib._IPDFXCviewEvents_OnEventEventHandler(this.pdfMain_OnEvent);
            // 
            // mUpdateMenusTmr
            // 
            this.mUpdateMenusTmr.Enabled = true;
            this.mUpdateMenusTmr.Tick += new System.EventHandler(this.mUpdateMenusTmr_Tick);
            // 
            // mShapesTlb
            // 
            this.mShapesTlb.Enabled = false;
            this.mShapesTlb.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mToolCursorBtn,
            this.mToolStickyBtn,
            this.mToolTypeBtn,
            this.mToolTextAreaBtn,
            this.mToolHighlightYellowBtn,
            this.mToolHighlightGreenBtn,
            this.mToolHighlightBlueBtn,
            this.mToolHighlightRedBtn,
            this.mToolHighlightOrangeBtn,
            this.mToolHighlightPurpleBtn,
            this.mToolStrikeBtn,
            this.mToolUnderlineBtn,
            this.mToolLineBtn,
            this.mToolArrowBtn,
            this.mToolEllipseBtn,
            this.mToolRectangleBtn});
            this.mShapesTlb.Location = new System.Drawing.Point(0, 24);
            this.mShapesTlb.Name = "mShapesTlb";
            this.mShapesTlb.Size = new System.Drawing.Size(784, 25);
            this.mShapesTlb.TabIndex = 100;
            this.mShapesTlb.Text = "toolStrip1";
            this.mShapesTlb.Visible = false;
            // 
            // mToolCursorBtn
            // 
            this.mToolCursorBtn.Checked = true;
            this.mToolCursorBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mToolCursorBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolCursorBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolCursorBtn.Image")));
            this.mToolCursorBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolCursorBtn.Name = "mToolCursorBtn";
            this.mToolCursorBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolCursorBtn.Click += new System.EventHandler(this.mToolCursorBtn_Click);
            // 
            // mToolStickyBtn
            // 
            this.mToolStickyBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolStickyBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolStickyBtn.Image")));
            this.mToolStickyBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolStickyBtn.Name = "mToolStickyBtn";
            this.mToolStickyBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolStickyBtn.Click += new System.EventHandler(this.mToolStickyBtn_Click);
            // 
            // mToolTypeBtn
            // 
            this.mToolTypeBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolTypeBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolTypeBtn.Image")));
            this.mToolTypeBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolTypeBtn.Name = "mToolTypeBtn";
            this.mToolTypeBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolTypeBtn.Click += new System.EventHandler(this.mToolTypeBtn_Click);
            // 
            // mToolTextAreaBtn
            // 
            this.mToolTextAreaBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolTextAreaBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolTextAreaBtn.Image")));
            this.mToolTextAreaBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolTextAreaBtn.Name = "mToolTextAreaBtn";
            this.mToolTextAreaBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolTextAreaBtn.Click += new System.EventHandler(this.mToolTextAreaBtn_Click);
            // 
            // mToolHighlightYellowBtn
            // 
            this.mToolHighlightYellowBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolHighlightYellowBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolHighlightYellowBtn.Image")));
            this.mToolHighlightYellowBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolHighlightYellowBtn.Name = "mToolHighlightYellowBtn";
            this.mToolHighlightYellowBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolHighlightYellowBtn.Click += new System.EventHandler(this.mToolHighlightYellowBtn_Click);
            // 
            // mToolHighlightGreenBtn
            // 
            this.mToolHighlightGreenBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolHighlightGreenBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolHighlightGreenBtn.Image")));
            this.mToolHighlightGreenBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolHighlightGreenBtn.Name = "mToolHighlightGreenBtn";
            this.mToolHighlightGreenBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolHighlightGreenBtn.Click += new System.EventHandler(this.mToolHighlightGreenBtn_Click);
            // 
            // mToolHighlightBlueBtn
            // 
            this.mToolHighlightBlueBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolHighlightBlueBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolHighlightBlueBtn.Image")));
            this.mToolHighlightBlueBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolHighlightBlueBtn.Name = "mToolHighlightBlueBtn";
            this.mToolHighlightBlueBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolHighlightBlueBtn.Click += new System.EventHandler(this.mToolHighlightBlueBtn_Click);
            // 
            // mToolHighlightRedBtn
            // 
            this.mToolHighlightRedBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolHighlightRedBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolHighlightRedBtn.Image")));
            this.mToolHighlightRedBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolHighlightRedBtn.Name = "mToolHighlightRedBtn";
            this.mToolHighlightRedBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolHighlightRedBtn.Click += new System.EventHandler(this.mToolHighlightRedBtn_Click);
            // 
            // mToolHighlightOrangeBtn
            // 
            this.mToolHighlightOrangeBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolHighlightOrangeBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolHighlightOrangeBtn.Image")));
            this.mToolHighlightOrangeBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolHighlightOrangeBtn.Name = "mToolHighlightOrangeBtn";
            this.mToolHighlightOrangeBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolHighlightOrangeBtn.Click += new System.EventHandler(this.mToolHighlightOrangeBtn_Click);
            // 
            // mToolHighlightPurpleBtn
            // 
            this.mToolHighlightPurpleBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolHighlightPurpleBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolHighlightPurpleBtn.Image")));
            this.mToolHighlightPurpleBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolHighlightPurpleBtn.Name = "mToolHighlightPurpleBtn";
            this.mToolHighlightPurpleBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolHighlightPurpleBtn.Click += new System.EventHandler(this.mToolHighlightPurpleBtn_Click);
            // 
            // mToolStrikeBtn
            // 
            this.mToolStrikeBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolStrikeBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolStrikeBtn.Image")));
            this.mToolStrikeBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolStrikeBtn.Name = "mToolStrikeBtn";
            this.mToolStrikeBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolStrikeBtn.Click += new System.EventHandler(this.mToolStrikeBtn_Click);
            // 
            // mToolUnderlineBtn
            // 
            this.mToolUnderlineBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolUnderlineBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolUnderlineBtn.Image")));
            this.mToolUnderlineBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolUnderlineBtn.Name = "mToolUnderlineBtn";
            this.mToolUnderlineBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolUnderlineBtn.Click += new System.EventHandler(this.mToolUnderlineBtn_Click);
            // 
            // mToolLineBtn
            // 
            this.mToolLineBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolLineBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolLineBtn.Image")));
            this.mToolLineBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolLineBtn.Name = "mToolLineBtn";
            this.mToolLineBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolLineBtn.Click += new System.EventHandler(this.mToolLineBtn_Click);
            // 
            // mToolArrowBtn
            // 
            this.mToolArrowBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolArrowBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolArrowBtn.Image")));
            this.mToolArrowBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolArrowBtn.Name = "mToolArrowBtn";
            this.mToolArrowBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolArrowBtn.Click += new System.EventHandler(this.mToolArrowBtn_Click);
            // 
            // mToolEllipseBtn
            // 
            this.mToolEllipseBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolEllipseBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolEllipseBtn.Image")));
            this.mToolEllipseBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolEllipseBtn.Name = "mToolEllipseBtn";
            this.mToolEllipseBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolEllipseBtn.Click += new System.EventHandler(this.mToolEllipseBtn_Click);
            // 
            // mToolRectangleBtn
            // 
            this.mToolRectangleBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mToolRectangleBtn.Image = ((System.Drawing.Image)(resources.GetObject("mToolRectangleBtn.Image")));
            this.mToolRectangleBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mToolRectangleBtn.Name = "mToolRectangleBtn";
            this.mToolRectangleBtn.Size = new System.Drawing.Size(23, 22);
            this.mToolRectangleBtn.Click += new System.EventHandler(this.mToolRectangleBtn_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.mPdfView);
            this.Controls.Add(this.mShapesTlb);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.mMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.mMenu;
            this.MinimumSize = new System.Drawing.Size(600, 300);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Talsatec BookReader";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.mMenu.ResumeLayout(false);
            this.mMenu.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trbVolume)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPdfView)).EndInit();
            this.mShapesTlb.ResumeLayout(false);
            this.mShapesTlb.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip mMenu;
        private System.Windows.Forms.ToolStripMenuItem mMenuFile;
        private System.Windows.Forms.ToolStripMenuItem mMenuFileOpen;
        private System.Windows.Forms.ToolStripMenuItem mMenuFileSave;
        private System.Windows.Forms.ToolStripMenuItem mMenuFileSaveas;
        private System.Windows.Forms.ToolStripMenuItem mMenuFileExport;
        private System.Windows.Forms.ToolStripMenuItem mMenuExportSubToImage;
        private System.Windows.Forms.ToolStripMenuItem mMenuFilePrint;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem mMenuFileNodocs;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem mMenuFileExit;
        private System.Windows.Forms.ToolStripMenuItem mMenuEdit;
        private System.Windows.Forms.ToolStripMenuItem mMenuEditUndo;
        private System.Windows.Forms.ToolStripMenuItem mMenuEditRedo;
        private System.Windows.Forms.ToolStripMenuItem mMenuEditCopy;
        private System.Windows.Forms.ToolStripMenuItem mMenuEditSelectall;
        private System.Windows.Forms.ToolStripMenuItem mMenuView;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewZoomin;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewZoomout;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewFitwidth;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewWholepage;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewPan;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewBookmarks;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewThumbnails;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewSearch;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewToolbars;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewToolbarsComment;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewToolbarsFind;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewToolbarsZoom;
        private System.Windows.Forms.ToolStripMenuItem mMenuViewToolbarsRotate;
        private System.Windows.Forms.ToolStripMenuItem mMenuSpeak;
        private System.Windows.Forms.ToolStripMenuItem mMenuSpeakPlay;
        private System.Windows.Forms.ToolStripMenuItem mMenuSpeakStop;
        private System.Windows.Forms.ToolStripMenuItem mMenuDocument;
        private System.Windows.Forms.ToolStripMenuItem mMenuDocumentNextpage;
        private System.Windows.Forms.ToolStripMenuItem mMenuDocumentPreviouspage;
        private System.Windows.Forms.ToolStripMenuItem mMenuAnnotations;
        private System.Windows.Forms.ToolStripMenuItem mMenuAnnotationsSaveAs;
        private System.Windows.Forms.ToolStripMenuItem mMenuAnnotationsLoad;
        private System.Windows.Forms.ToolStripMenuItem mMenuOptions;
        private System.Windows.Forms.ToolStripMenuItem mMenuOptionsSpeech;
        private System.Windows.Forms.ToolStripMenuItem mMenuOptionsAccessibility;
        private System.Windows.Forms.ToolStripMenuItem mMenuHelp;
        private System.Windows.Forms.ToolStripMenuItem mMenuHelpHelp;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem mMenuHelpAbout;
        private System.Windows.Forms.Panel pnlBottom;
        private Talsatec.BookReader.LanguagePickerComboBox lpcboLanguages;
        private System.Windows.Forms.Label lblPageCount;
        private System.Windows.Forms.TextBox mGoToPageTxt;
        private System.Windows.Forms.Button mNextPageBtn;
        private System.Windows.Forms.Button mPreviousPageBtn;
        private System.Windows.Forms.Button mStopBtn;
        private System.Windows.Forms.Button mPlayBtn;
        private System.Windows.Forms.Label mPageLbl;
        private System.Windows.Forms.TrackBar trbVolume;
        private System.Windows.Forms.Label lblVolume;
        private System.Windows.Forms.Timer tmrUI;
        private System.Windows.Forms.Timer tmrNextSpeak;
        private System.Windows.Forms.Timer tmrMouseClickHandler;
        private System.Windows.Forms.Timer tmrInitVoice;
        private System.Windows.Forms.OpenFileDialog mOpenDlg;
        private System.Windows.Forms.Timer tmrUpdateToolbars;
        private System.Windows.Forms.Timer tmrOpenFile;
        private System.Windows.Forms.Timer tmrTabbed;
        private System.Windows.Forms.Timer tmrFinishedLoading;
        private System.Windows.Forms.Timer tmrLoad;
        private System.Windows.Forms.Timer tmrLoadInitFile;
        private System.Windows.Forms.Timer tmrBlockSkip;
        private System.Windows.Forms.Timer tmrSetDefaultZoom;
        private System.Windows.Forms.Timer tmrLoadDragged;
        private System.Windows.Forms.Timer tmrResetProgressbar;
        private AxPDFXCviewAxLib.AxCoPDFXCview mPdfView;
        private System.Windows.Forms.Timer mUpdateMenusTmr;
        private System.Windows.Forms.ToolStrip mShapesTlb;
        private System.Windows.Forms.ToolStripButton mToolCursorBtn;
        private System.Windows.Forms.ToolStripButton mToolStickyBtn;
        private System.Windows.Forms.ToolStripButton mToolTypeBtn;
        private System.Windows.Forms.ToolStripButton mToolTextAreaBtn;
        private System.Windows.Forms.ToolStripButton mToolHighlightYellowBtn;
        private System.Windows.Forms.ToolStripButton mToolHighlightGreenBtn;
        private System.Windows.Forms.ToolStripButton mToolHighlightBlueBtn;
        private System.Windows.Forms.ToolStripButton mToolHighlightRedBtn;
        private System.Windows.Forms.ToolStripButton mToolHighlightOrangeBtn;
        private System.Windows.Forms.ToolStripButton mToolHighlightPurpleBtn;
        private System.Windows.Forms.ToolStripButton mToolStrikeBtn;
        private System.Windows.Forms.ToolStripButton mToolUnderlineBtn;
        private System.Windows.Forms.ToolStripButton mToolLineBtn;
        private System.Windows.Forms.ToolStripButton mToolArrowBtn;
        private System.Windows.Forms.ToolStripButton mToolEllipseBtn;
        private System.Windows.Forms.ToolStripButton mToolRectangleBtn;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
    }
}
