/*
 * Opens documents into the PDF viewer control and handles the work around them: annotations,
 * highlight export, image export, help, user settings and play/stop messages from other programs.
 * HandleFile classifies a file with PDFParser.CheckPDFForType and takes one of four paths: a plain
 * load, a password kept in the registry, a license password used to build a temp copy under a
 * per-user random password, or a protected book opened on a background worker. Each path that
 * loads ends in LoadDocument and sets mHasFile. Entries that GetHashForDoc adds to
 * documentHashNameDictionary are keyed by the SHA-1 hex of concreteFileName, so that name must be
 * set before annotations are saved, loaded or exported.
 */
using ACAPI20;
using AxPDFXCviewAxLib;
using CalvaFen;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;


namespace Talsatec.BookReader
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// concreteFilePath and concreteFileName come from the path as given, before any temp copy,
        /// so annotation hashes and key files follow the user's file name and not the copy's.
        /// </summary>
        private void HandleFile(string path)
        {
            concreteFilePath = path;
            concreteFileName = Path.GetFileNameWithoutExtension(path);

            // Stays 32 zero bytes unless the license branch fills it from the key file or from
            // RandomArray.
            byte[] userPassword = new byte[32];
            // If the path has any non ASCII characters then the BookReader's loader would fail. This method creates a new temp path.
            if (PathContainsNonASCIICharacters(path))
            {
                // Copies the file into the temp folder under a name with the non-ASCII characters
                // removed, overwriting an earlier copy of that name; from here on path points at
                // the copy while concreteFilePath still holds the original.
                string strFileNameIncludingExtension = FileNameRemovingNonASCIICharacters(Path.GetFileName(path));
                string tempFile = Path.ChangeExtension(Path.GetTempPath() + string.Format(@"\{0}", strFileNameIncludingExtension), Path.GetExtension(path));
                File.Copy(path, tempFile, true);
                path = tempFile;
            }
            string ext = Path.GetExtension(path);
            // The detected kind is stored in pdfType; the branches below set it again just before
            // their LoadDocument call.
            pdfType = PDFParser.CheckPDFForType(path);
            switch (pdfType)
            {
                case PDFType.Normal:
                    {
                        // Only plain documents leave the viewer's password prompt on; the
                        // protected kinds turn it off and pass the password to LoadDocument
                        // themselves.
                        mPdfView.SetProperty("Prompts.EnterDocumentPassword.UserChoice", "Yes");

                        LoadDocument(path, "", "");
                        mHasFile = true;                        
                        break;
                    }
                case PDFType.Talsatec:
                    {
                        // Passwords are remembered per file name without extension under the
                        // current user's registry, and CreateSubKey opens the key or creates it.
                        // The first open asks through KeyInputForm and stores the answer, later
                        // opens reuse it; cancelling closes the key and returns without loading.
                        var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Talsatec Software\TalsatecBook\ceb");
                        var password = key.GetValue(Path.GetFileNameWithoutExtension(path)) as string;
                        mPdfView.SetProperty("Prompts.EnterDocumentPassword.UserChoice", "No");
                        if (string.IsNullOrEmpty(password))
                        {
                            KeyInputForm form = new KeyInputForm();
                            if (form.ShowDialog(this) != DialogResult.OK)
                            {
                                key.Close();
                                return;
                            }
                            password = form.Password;
                            key.SetValue(Path.GetFileNameWithoutExtension(path), password);
                        }
                        key.Close();
                        pdfType = PDFType.Talsatec;
                        LoadDocument(path, password, "");
                        mHasFile = true;
                        break;
                    }
                case PDFType.ESDNow:
                    {
                        // The returned state selects the branch: 0 loads the file, 1 asks for a
                        // restart and exits, any other value does nothing.
                        int esdState = ESDNow.CheckESDNowInstalled();
                        mPdfView.SetProperty("Prompts.EnterDocumentPassword.UserChoice", "No");
                        switch (esdState)
                        {
                            case 0: // Installed normally
                                // Open the dialog wait... 
                                if (mLoadedFile)
                                {
                                    // While mLoadedFile is set, a further license file is refused
                                    // with a wait message and nothing else happens.
                                    MessageBox.Show(mI18N["msgBox.Wait"], mI18N["MainForm.Text"], MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                                // mPassword receives the license password from GetFilePassword;
                                // clearing it first lets an all-zero buffer mean that no password
                                // came back.
                                Array.Clear(mPassword, 0, 32);
                                Array.Clear(userPassword, 0, 32);
                                ESDNow.GetFilePassword(this.Handle, APP_ID, path, ref mPassword);
                                // All zeros means no password was given, so the user is told the
                                // file is not activated; mLoadedFile and tmrLoad are still set as
                                // they are after a load.
                                if (mPassword.All(x => x == 0))
                                {
                                    mLoadedFile = true;
                                    tmrLoad.Enabled = true;
                                    Array.Clear(mPassword, 0, 32);
                                    MessageBox.Show("Not activated");
                                    return;
                                }
                                // A working copy goes to the temp folder as <name>.pdf, and its
                                // password is kept beside it in a file of the same name with no
                                // extension; for a book named Atlas these are Atlas.pdf and Atlas.
                                string savePath = Path.Combine(Path.GetTempPath(), Path.ChangeExtension(concreteFileName, ".pdf"));
                                string readPath = Path.ChangeExtension(savePath, null);
                                // Read the key to open the file
                                if (File.Exists(readPath))
                                {
                                    using (FileStream stream = new FileStream(readPath, FileMode.Open))
                                    {
                                        // 92 bytes is the whole stored text: 32 ASCII letters
                                        // encrypt to 48 bytes, which with the 4-byte length and
                                        // 16-byte IV make 68 bytes, and Base64 turns 68 bytes into
                                        // 92 characters.
                                        byte[] data = new byte[92];
                                        stream.Read(data, 0, data.Length);
                                        string password = Crypto.DecryptStringAES(Encoding.ASCII.GetString(data));
                                        userPassword = Encoding.ASCII.GetBytes(password);
                                    }
                                }
                                else // Write the key to open the file
                                {
                                    // A working copy whose key file is gone cannot be opened with
                                    // a new password, so it is deleted to make the check further
                                    // down build it again; a failed delete is ignored.
                                    if (File.Exists(savePath))
                                    {
                                        try
                                        {
                                            File.Delete(savePath);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    // A fresh random password is written encrypted;
                                    // FileMode.CreateNew throws if the key file already exists.
                                    userPassword = RandomArray();
                                    using (FileStream stream = new FileStream(readPath, FileMode.CreateNew))
                                    {
                                        // Store the password of the file...
                                        string password = Crypto.EncryptStringAES(Encoding.ASCII.GetString(userPassword));
                                        byte[] data = Encoding.ASCII.GetBytes(password);
                                        stream.Write(data, 0, data.Length);
                                    }
                                }
                                // LoadFile opens the working copy with the user password, records
                                // both paths and adds the copy to mTempPDFFiles. It runs either
                                // directly or after the worker, so the timer is started through
                                // Invoke when called off the UI thread.
                                Action LoadFile = () =>
                                {

                                    pdfType = PDFType.ESDNow;
                                    LoadDocument(savePath, Encoding.ASCII.GetString(userPassword), Path.GetExtension(path));
                                    mFilePath = path;
                                    mFilePath2 = savePath;
                                    mTempPDFFiles.Add(mFilePath2);
                                    mLoadedFile = true;
                                    mHasFile = true;
                                    if (this.InvokeRequired)
                                    {
                                        this.Invoke(new MethodInvoker(() =>
                                        {
                                            tmrLoad.Enabled = true;
                                        }));
                                    }
                                    else
                                    {
                                        tmrLoad.Enabled = true;
                                    }
                                };

                                // An existing working copy is opened at once; otherwise it is
                                // built first on a background worker.
                                if (File.Exists(savePath))
                                {
                                    LoadFile();
                                }
                                else
                                {
                                    try
                                    {
                                        // PDFFile progress is subscribed only for this conversion
                                        // and removed again in the completion handler.
                                        CalvaFen.PDFFile.TaskProgress += new EventHandler<CalvaFen.TaskEventArgs>(PDFFile_TaskProgress);
                                        BackgroundWorker bwd = new BackgroundWorker();
                                        bwd.DoWork += new DoWorkEventHandler((sender, args) =>
                                        {
                                            // frmProgress belongs to the UI thread, so the worker
                                            // shows it through Invoke.
                                            this.Invoke(new MethodInvoker(() =>
                                            {
                                                frmProgress.Show(this);
                                            }));

                                            // Decrypts the original with the license password and
                                            // saves it, encrypted again with the user password, as
                                            // the working copy. Both byte buffers become strings
                                            // through the Windows-1252 code page.
                                            PDFFile.Load(path).Decrypt(Encoding.GetEncoding(1252).GetString(mPassword)).
                                                Encrypt(Encoding.GetEncoding(1252).GetString(userPassword), -3084, "Standard").Save(savePath);

                                            hideFormProgress = new HideFormProgress(HideFormProgressHandler);
                                            if (frmProgress.InvokeRequired)
                                            {
                                                frmProgress.Invoke(hideFormProgress);
                                            }
                                            else
                                            {
                                                frmProgress.Hide();
                                            }

                                            // mUserPassword is set only once the working copy has
                                            // been saved.
                                            mUserPassword = userPassword;
                                        });
                                        // Runs after DoWork returns; an error there hides the
                                        // progress form, shows and logs the message, and skips
                                        // loading.
                                        bwd.RunWorkerCompleted += new RunWorkerCompletedEventHandler((sender, args) =>
                                        {
                                            CalvaFen.PDFFile.TaskProgress -= new EventHandler<CalvaFen.TaskEventArgs>(PDFFile_TaskProgress);
                                            if (args.Error != null)
                                            {
                                                frmProgress.Hide();
                                                ErrorLogger.LogError(true, args.Error);
                                                return;
                                            }
                                            LoadFile();
                                        });
                                        bwd.RunWorkerAsync();
                                    }
                                    catch (System.FormatException ex)
                                    {
                                        // Logged without telling the user; errors thrown inside
                                        // DoWork arrive in args.Error instead.
                                        ErrorLogger.LogError(false, ex);
                                    }
                                }
                                break;

                            case 1: // We need to install the control
                                // Shows the restart message and ends the application.
                                MessageBox.Show(mI18N["msgBox.restartBookReader"], mI18N["MainForm.Text"], MessageBoxButtons.OK, MessageBoxIcon.Information);
                                Application.ExitThread();
                                Application.Exit();
                                break;

                            default:
                                // Error it is not installed
                                break;
                        }

                    }
                break;

                case PDFType.Dedidcon:
                    {
                        mPdfView.SetProperty("Prompts.EnterDocumentPassword.UserChoice", "No");

                        // The protected book is opened on a worker; BookReader reports stages and
                        // validation errors through static events that are subscribed for this
                        // load only.
                        BackgroundWorker bwd = new BackgroundWorker();
                        bwd.DoWork += new DoWorkEventHandler((sender, args) =>
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                frmProgress.Show(this);
                            }));

                            BookReader.BookProgressCall += new BookProgress(BookReader_BookProgressCall);
                            BookReader.BookValidationErrorCall += new BookValidationError(BookReader_BookValidationErrorCall);

                            updateFormProgress = new UpdateFormProgress(UpdateFormProgressHandler);

                            // Attached from inside DoWork, which still comes before completion, so
                            // it runs. It unsubscribes both events, resets and hides the progress
                            // form, and loads currentBook.VirtPath only when the worker did not
                            // throw and the book is valid.
                            bwd.RunWorkerCompleted += new RunWorkerCompletedEventHandler((senderCompleted, argsCompleted) =>
                            {
                                BookReader.BookProgressCall -= new BookProgress(BookReader_BookProgressCall);
                                BookReader.BookValidationErrorCall -= new BookValidationError(BookReader_BookValidationErrorCall);
                                frmProgress.UpdateProgress(0);
                                frmProgress.Hide();
                                if (argsCompleted.Error == null && currentBook.Valid)
                                {
                                    pdfType = PDFType.Dedidcon;
                                    LoadDocument(currentBook.VirtPath, currentBook.UserPassword, "");
                                    mHasFile = true;
                                }
                            });

                            // currentBook is written on the worker and read by the completion
                            // handler.
                            currentBook = BookReader.OpenProtectedFile(path);
                        });
                        bwd.RunWorkerAsync();

                        break;
                    }
            }
        }

        /// <summary>
        /// Handles book reader error message when validating a file.
        /// </summary>
        /// <param name="error">The error message.</param>
        private void BookReader_BookValidationErrorCall(string error)
        {
            // Raised while the book opens on the worker, so hiding the progress form and showing
            // the error go through Invoke when called off the UI thread.
            hideFormProgress = new HideFormProgress(HideFormProgressHandler);
            if (frmProgress.InvokeRequired)
            {
                frmProgress.Invoke(hideFormProgress);
            }
            else
            {
                frmProgress.Hide();
            }

            showErrorMessage = new ShowErrorMessage(ShowErrorMessageHandler);
            if (this.InvokeRequired)
            {
                this.Invoke(showErrorMessage, new object[] { error });
            }
            else
            {
                ShowErrorMessageHandler(error);
            }
        }

        /// <summary>
        /// The user picks a PDF in the book's folder; only a file that is a key of book.PDFFileMaps
        /// is opened, and what loads is the mapped path, not the picked file.
        /// </summary>
        private void ShowOpenFileDialogForBook(Book book)
        {
            OpenFileDialog ofdOpen = new OpenFileDialog();
            ofdOpen.InitialDirectory = book.ContainerPath;
            ofdOpen.Multiselect = false;
            ofdOpen.Title = mI18N["MainForm.ofdOpen.Title"];
            ofdOpen.Filter = mI18N["MainForm.ofdOpen.Filter"] + "|*.pdf;";
            if (ofdOpen.ShowDialog() == DialogResult.OK && book.PDFFileMaps.ContainsKey(ofdOpen.FileName))
            {
                concreteFileName = Path.GetFileNameWithoutExtension(ofdOpen.FileName);
                concreteFilePath = Path.GetFullPath(ofdOpen.FileName);
                LoadDocument(book.PDFFileMaps[ofdOpen.FileName], "", "");
                mHasFile = true;
                #region File Update
                // GetHashForDoc is called here for its side effect of adding an entry for mDocId
                // when none exists; the entry is then marked protected and concreteFileName is
                // taken from its ConcretePath.
                if (documentHashNameDictionary.Values.ToArray().Where(x => x.DocID == mDocId).Count() == 0)
                {
                    GetHashForDoc();
                }
                PDFInstanceInfo concreteDocument = documentHashNameDictionary.Values.ToArray().Where(x => x.DocID == mDocId).FirstOrDefault();
                concreteDocument.IsProtected = true;
                concreteFileName = Path.GetFileNameWithoutExtension(concreteDocument.ConcretePath);
                #endregion
            }
        }

        /// <summary>
        /// Handles book reader open file progress stage event.
        /// </summary>
        /// <param name="progress">The book reader progress stage.</param>
        private void BookReader_BookProgressCall(BookProgressStage progress)
        {
            // The stage number is multiplied by a quarter of MaxProgress, and the quarter is an
            // integer division: MaxProgress 100 at stage 3 gives 75, while MaxProgress 10 gives 2
            // per stage, so stage 3 gives 6.
            int newProgress = (int)Math.Ceiling((float)((frmProgress.MaxProgress / 4) * ((int)progress)));

            updateFormProgress = new UpdateFormProgress(UpdateFormProgressHandler);
            if (frmProgress.InvokeRequired)
            {
                frmProgress.Invoke(updateFormProgress, new object[] { newProgress });
            }
            else
            {
                frmProgress.UpdateProgress(newProgress);
            }
        }

        /// <summary>
        /// Generates a random 32-character password of capital letters.
        /// </summary>
        /// <returns></returns>
        private byte[] RandomArray()
        {
            byte[] data = new byte[32];
            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[1];
                for (int i = 0; i < 32; i++)
                {
                    // Bytes of 250 and above are drawn again, so the 250 kept values fall evenly
                    // on the 25 remainders; 65 + value % 25 lies from 65 to 89, the letters A to
                    // Y. A byte of 27 gives 65 + 2 = 67, the letter C.
                    do
                    {
                        random.GetBytes(buffer);
                    } while (buffer[0] >= 250);
                    data[i] = (byte)(65 + buffer[0] % 25);
                }
            }
            return data;
        }

        private void LaunchHelp()
        {
            // Looks for help_<language code>.chm under Resources, such as help_da.chm; when it is
            // missing the en-gb file is started, and any failure there is ignored without logging.
            string chmPath = Application.StartupPath + "\\Resources\\help_" + mLanguageCode + ".chm";
            if (File.Exists(chmPath))
            {
                try
                {
                    Process.Start(chmPath);
                }
                catch (Exception e)
                {
                    ErrorLogger.LogError(false, e);
                }
            }
            else
            {
                try
                {
                    chmPath = Application.StartupPath + "\\Resources\\help_en-gb.chm";
                    Process.Start(chmPath);
                }
                catch { }
            }
        }

        private void SaveAnnotations()
        {
            string docHash = GetHashForDoc();
            // Annotations are kept per document as annotations_<40 hex digits>.fdf in
            // mAnnotationsDirectory; GetHashForDoc supplies the digits and registers the document
            // when needed.
            string savePath = mAnnotationsDirectory + String.Format(@"{0}annotations_{1}.{2}", @"\", docHash, "fdf");

            string js = String.Format("this.exportAsFDF(true, true, null, true, \"{0}\", true);", savePath);

            // The path sits inside a JavaScript string literal, where a backslash would start an
            // escape sequence, so backslashes become forward slashes. Any failure of the script is
            // ignored.
            js = js.Replace(@"\", "/");

            try
            {
                mPdfView.RunJavaScript(js);
            }
            catch { }
        }

        private void LoadAnnotations()
        {
            string docHash = GetHashForDoc();
            string loadPath = mAnnotationsDirectory + String.Format(@"{0}annotations_{1}.{2}", @"\", docHash, "fdf");
            if (!File.Exists(loadPath))
            {
                return;
            }

            string js = String.Format("this.importAnFDF(\"{0}\");", loadPath);
            js = js.Replace(@"\", "/");

            try
            {
                mPdfView.RunJavaScript(js);
                // Modified is reset to No so that importing the saved annotations does not leave
                // the document flagged as changed.
                mPdfView.SetDocumentProperty(this.mDocId, "Modified", "No");
            }
            catch { }
        }

        private int CountAnnotationsOfType(UnmanagedFunctions.AnnotationType type)
        {
            string annotationName = String.Empty;
            // A type without a mapping leaves annotationName empty, and the script then counts
            // every annotation.
            switch (type)
            {
                case UnmanagedFunctions.AnnotationType.AnnotationTypeTextBox:
                    annotationName = "Text";
                    break;
                case UnmanagedFunctions.AnnotationType.AnnotationTypeHighlight:
                    annotationName = "Highlight";
                    break;
            }

            try
            {
                object result = null;
                int intResult;
                String js = String.Empty;
                if (String.IsNullOrEmpty(annotationName))
                {
                    js = @"var annots = this.getAnnots(); annots.length;";
                }
                else
                {
                    js = String.Format(@"var annots = this.getAnnots();
                                    var count = 0;
                                    for (var i=0; i < annots.length; i++)
                                    {{
                                        if(annots[i].type == ""{0}"")
                                        {{
                                            count++;
                                        }}
                                    }}
                                    count;", annotationName);
                }


                mPdfView.RunJavaScript(js);
                // The value of the script's last expression is read back from
                // JavaScript.ExecResult; a value that does not parse gives 0, and a null result or
                // any thrown error also ends in 0.
                mPdfView.GetProperty("JavaScript.ExecResult", out result);

                return int.TryParse(result.ToString(), out intResult) ? intResult : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private List<SerialAnnotation> GetAllHighlightAnnotations()
        {
            String jsonResult = null;
            List<SerialAnnotation> annotations = new List<SerialAnnotation>();
            try
            {
                // The script returns highlights as JSON-shaped objects joined by commas, like
                // {"page":"0","colour":"RGB,1.0,1.0,0.0","quads":"..."},{...}. Colour components
                // after the first part are rounded to one decimal so they match the strings in
                // CreateAnnotationsXMLFile.
                string js = @"
                    function HighlightAnnotation (page, colour, quads){
                        this.page = page;
                        this.colour = colour;
                        this.quads = quads;
                    }
                    
                    HighlightAnnotation.prototype.toString = function (){
                        var s = [];
                        for (var k in this) {
                            if (this.hasOwnProperty(k)) s.push( '""' + k + '""' + ':' + '""' + this[k] + '""');
                        }
                        return '{' + s.join() + '}';
                    }

                    var annots = this.getAnnots();
                    var highlightAnnots = [];
                    for (var i=0; i < annots.length; i++)
                    {
                        if(annots[i].type == ""Highlight"")
                        {
                            var props=annots[i].getProps();
                            var quadstring  = props[""quads""];
                            var quads = quadstring.toString().split(',');

                            var colour = annots[i].strokeColor.toString();
                            var colourParts = colour.split(',');
                            for(var j = 1; j < colourParts.length; j++)
                            {
                                var colourPart = parseFloat(colourParts[j]).toFixed(1);
                                colourParts[j] = colourPart;
                            }
                            colour = colourParts.join();
                            
                            var highlight = new HighlightAnnotation(annots[i].page, colour, quads);
                            highlightAnnots.push(highlight);
                        }
                    }
                    highlightAnnots.toString();
                ";
                mPdfView.RunJavaScript(js, out jsonResult);

                // Splitting on "}," strips the closing brace from every item but the last, so it
                // is added back before deserialising.
                var allItems = jsonResult.Split(new String[] { "}," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String item in allItems)
                {
                    string stringItem = item;
                    if (stringItem[stringItem.Length - 1] != '}')
                    {
                        stringItem += "}";
                    }

                    StringBuilder sbAnnotationText = new StringBuilder();
                    SerialAnnotation tempAnnotation = JsonConvert.DeserializeObject<SerialAnnotation>(stringItem);
                    // The quads string is split into numbers and grouped by GetQuadListForQuads,
                    // and the text under each quad on that page is joined into the annotation's
                    // contents.
                    foreach (StringQuad quad in GetQuadListForQuads(tempAnnotation.quads.Split(new char[] { ',' })))
                    {
                        string selection = GetTextFromQuads(quad, int.Parse(tempAnnotation.page));
                        sbAnnotationText.Append(selection);
                    }

                    tempAnnotation.contents = sbAnnotationText.ToString();
                    annotations.Add(tempAnnotation);
                }

                return annotations;
            }
            catch
            {
                // Any failure returns the annotations parsed up to that point, which may be none.
                return annotations;
            }
        }

        private void CreateAnnotationsXMLFile()
        {
            Dictionary<string, List<string>> highlightedAnnotations = new Dictionary<string, List<string>>();

            // Rounded stroke colours of the six highlight colours, compared as exact strings; a
            // highlight in any other colour is left out of the export.
            string highlightGreen = "RGB,0.0,1.0,0.0";
            string highlightDarkYellow = "RGB,1.0,0.8,0.0";
            string highlightViolet = "RGB,0.8,0.5,1.0";
            string highlightYellow = "RGB,1.0,1.0,0.0";
            string highlightBlue = "RGB,0.8,0.8,1.0";
            string highlightPink = "RGB,1.0,0.8,0.8";

            string colorBrightGreen = "BRIGHT_GREEN_RTF";
            string colorYellow = "YELLOW_RTF";
            string colorBlue = "BLUE_RTF";
            string colorPink = "PINK_RTF";
            string colorMango = "DARK_YELLOW_RTF";
            string colorViolet = "VIOLET_RTF";

            List<string> brightGreenAnnots = new List<string>();
            List<string> yellowAnnots = new List<string>();
            List<string> blueAnnots = new List<string>();
            List<string> pinkAnnots = new List<string>();
            List<string> darkYellowAnnots = new List<string>();
            List<string> violetAnnots = new List<string>();

            //Load all highlight annotations.
            List<SerialAnnotation> allHighlightAnnotations = GetAllHighlightAnnotations();
            if (allHighlightAnnotations.Count > 0)
            {
                foreach (SerialAnnotation annotation in allHighlightAnnotations)
                {
                    if (annotation.colour.Equals(highlightGreen))
                    {
                        //"Green"
                        brightGreenAnnots.Add(annotation.contents);
                    }
                    else if (annotation.colour.Equals(highlightYellow))
                    {
                        //"Yellow"
                        yellowAnnots.Add(annotation.contents);
                    }
                    else if (annotation.colour.Equals(highlightBlue))
                    {
                        //"Blue"
                        blueAnnots.Add(annotation.contents);
                    }
                    else if (annotation.colour.Equals(highlightPink))
                    {
                        //"Pink"
                        pinkAnnots.Add(annotation.contents);
                    }
                    else if (annotation.colour.Equals(highlightDarkYellow))
                    {
                        //"Dark Yellow"
                        darkYellowAnnots.Add(annotation.contents);
                    }
                    else if (annotation.colour.Equals(highlightViolet))
                    {
                        //"Violet"
                        violetAnnots.Add(annotation.contents);
                    }
                }

                // With any highlights found, all six colour keys are written even when their lists
                // are empty; with none, a single "none" key with a null list is written.
                highlightedAnnotations.Add(colorBrightGreen, brightGreenAnnots);
                highlightedAnnotations.Add(colorYellow, yellowAnnots);
                highlightedAnnotations.Add(colorBlue, blueAnnots);
                highlightedAnnotations.Add(colorPink, pinkAnnots);
                highlightedAnnotations.Add(colorMango, darkYellowAnnots);
                highlightedAnnotations.Add(colorViolet, violetAnnots);
            }
            else
            {
                highlightedAnnotations.Add("none", null);
            }

            // Only written while a document is open; InstanceInfoForCurrentDoc throws
            // KeyNotFoundException if the document was never registered through GetHashForDoc. The
            // result goes to br-highlights.xml in the temp folder.
            if (mDocId > 0)
            {
                //Write the source path of the current document.
                XMLWriter.SourcePath(InstanceInfoForCurrentDoc().ConcretePath); 
            }

            //Write highlights textual contents to XML
            XMLWriter.Data(highlightedAnnotations);

            //Write the XML file to the temp folder
            XMLWriter.WriteToPath(Path.Combine(Path.GetTempPath(), "br-highlights.xml"));
        }

        private static byte[] GetHash(string inputString)
        {
            HashAlgorithm algorithm = SHA1.Create();
            return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }

        /// <summary>
        /// Hex of the SHA-1 of the UTF-8 text, two uppercase digits per byte, which makes 40
        /// characters.
        /// </summary>
        private static string GetHashString(string inputString)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in GetHash(inputString))
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }

        /// <summary>
        /// Finds the entry for mDocId. An entry whose DocID is 0 counts as none found: a new one is
        /// built from concreteFilePath, marked with whether the file is protected, and stored under
        /// the hash of concreteFileName. Otherwise the found entry's key is looked up by value.
        /// </summary>
        private string GetHashForDoc()
        {
            PDFInstanceInfo documentInfo = documentHashNameDictionary.Values.ToArray().Where(x => x.DocID == mDocId).FirstOrDefault();
            string docHash;
            if (documentInfo.DocID == 0)
            {
                documentInfo = new PDFInstanceInfo(concreteFilePath, mDocId);
                documentInfo.IsProtected = PDFParser.PDFIsProtected(concreteFilePath);
                docHash = GetHashString(concreteFileName);
                documentHashNameDictionary.Add(docHash, documentInfo);
            }
            else
            {
                docHash = documentHashNameDictionary.FirstOrDefault(x => x.Value == documentInfo).Key;
            }

            return docHash;
        }

        /// <summary>
        /// Uses the hash of concreteFileName, the same key GetHashForDoc gives the entries it adds.
        /// </summary>
        private PDFInstanceInfo InstanceInfoForCurrentDoc()
        {
            string docHash = GetHashString(concreteFileName);
            return documentHashNameDictionary[docHash];
        }

        /// <summary>
        /// Each output channel becomes 0.3 R + 0.59 G + 0.11 B of the source pixel and alpha is
        /// copied, so pure red (255,0,0) turns into a grey of about 77. The caller owns and
        /// disposes the returned bitmap.
        /// </summary>
        private Bitmap ConvertToGrayscale(Bitmap original)
        {
            //create a blank bitmap the same size as original
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);
            //get a graphics object from the new image
            Graphics g = Graphics.FromImage(newBitmap);
            //create the grayscale ColorMatrix
            ColorMatrix colorMatrix = new ColorMatrix(new float[][]{
        new float[]{.3f, .3f, .3f, 0, 0},
        new float[]{.59f, .59f, .59f, 0, 0},
        new float[]{.11f, .11f, .11f, 0, 0},
        new float[]{0, 0, 0, 1, 0},
        new float[]{0, 0, 0, 0, 1}});
            //create some image attributes
            ImageAttributes attributes = new ImageAttributes();
            //set the color matrix attribute
            attributes.SetColorMatrix(colorMatrix);
            //draw the original image on the new image
            //using the grayscale color matrix
            g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
               0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
            //dispose the Graphics object and the image attributes
            g.Dispose();
            attributes.Dispose();
            return newBitmap;
        }

        private void ExportImage()
        {
            // Protected documents go through a temp TIFF that is converted to greyscale; other
            // documents use the viewer's own export-to-image command. Errors in either branch are
            // swallowed.
            if (mProtected)
            {
                try
                {
                    SetProtectedExportOptions();

                    SaveFileDialog saveDlg = new SaveFileDialog();
                    saveDlg.DefaultExt = "tif";
                    saveDlg.Filter = "Tiff Image (*.tif)|*.tif";
                    if (saveDlg.ShowDialog() == DialogResult.OK)
                    {
                        string outputFolder = Path.GetDirectoryName(saveDlg.FileName);
                        // GetTempFileName creates an empty .tmp file and only the extension of the
                        // name is changed, so that .tmp file is deleted as well after the
                        // conversion.
                        string tempPath = Path.ChangeExtension(Path.GetTempFileName(), "tif");
                        mPdfView.SetProperty("Export.Image.FolderName", Path.GetTempPath());
                        mPdfView.SetProperty("Export.Image.FileName", tempPath);
                        // frmExport is centred over this window and shown around the
                        // ExportDocument call.
                        frmExport.Location = new Point(Location.X + this.Width / 2 - frmExport.Width / 2, Location.Y + this.Height / 2 - frmExport.Height / 2);
                        frmExport.Show();
                        mPdfView.ExportDocument(mDocId, 2);
                        frmExport.Hide();
                        // The conversion runs on a task after the dialog has closed, saving the
                        // greyscale image at the chosen path with TIFF quality 50; errors deleting
                        // the temp files are ignored.
                        Task task = new Task(() =>
                        {
                            using (Bitmap bitmap = new Bitmap(tempPath))
                            using (Bitmap grayScaleBitmap = ConvertToGrayscale(bitmap))
                            {
                                ImageCodecInfo myImageCodecInfo = GetEncoder(ImageFormat.Tiff);

                                EncoderParameters myEncoderParameters = new EncoderParameters(1);
                                System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
                                EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 50L);
                                myEncoderParameters.Param[0] = myEncoderParameter;

                                grayScaleBitmap.Save(saveDlg.FileName, myImageCodecInfo, myEncoderParameters);
                            }
                            try
                            {
                                File.Delete(tempPath);
                                File.Delete(Path.ChangeExtension(tempPath, "tmp"));
                            }
                            catch { }
                        });
                        task.Start();
                    }
                }
                catch { }
            }
            else
            {
                try
                {
                    SetGeneralExportOptions();
                    object response;
                    mPdfView.DoVerb(null, "ExecuteCommand", CommandExportToImage, out response, 0);
                }
                catch { }
            }
        }

        /// <summary>
        /// Searches the installed codecs for the format's GUID and returns null when none matches.
        /// </summary>
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();

            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        private void websiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The domain suffix follows the interface language, so da gives dk; both English
            // variants and any unlisted code use com.
            string domain = mLanguageCode;
            switch (domain)
            {
                case "en-gb":
                    domain = "com";
                    break;
                case "en-us":
                    domain = "com";
                    break;
                case "da":
                    domain = "dk";
                    break;
                case "sv":
                    domain = "se";
                    break;
                case "pt-br":
                    domain = "br";
                    break;
                case "es-mx":
                    domain = "mx";
                    break;
                case "fr-ca":
                    domain = "ca";
                    break;
                case "he":
                    domain = "il";
                    break;
                default:
                    domain = "com";
                    break;
            }

            try
            {
                // If the browser cannot be started, the error is logged and the com address is
                // tried once more, with no handler around that second call.
                Process.Start("http://www.clarosoftware." + domain + ".example/clarobookreader/");
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(false, ex);
                Process.Start("http://www.clarosoftware.com.example/clarobookreader/");
            }
        }

        /// <summary>
        /// Runs after default processing. An accepted request returns 1 to the sender and posts the
        /// matching _EX message to this window, so DoPlay or DoStop runs later from the queue
        /// rather than inside the sender's call.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            base.WndProc(ref msg);
            if (msg.Msg == WM_CLAROBOOK)
            {
                msg.Result = new IntPtr(1);
                PostMessage(this.Handle, WM_CLAROBOOK_EX, System.IntPtr.Zero, System.IntPtr.Zero);
            }
            else if (msg.Msg == WM_CLAROBOOK_PLAY)
            {
                // Play is accepted only while speech is stopped and stop only while it is not; a
                // refused request keeps whatever result base.WndProc set.
                if (mState.SpeechState == TTSState.Stopped)
                {
                    msg.Result = new IntPtr(1);
                    PostMessage(this.Handle, WM_CLAROBOOK_PLAY_EX, System.IntPtr.Zero, System.IntPtr.Zero);
                }
            }
            else if (msg.Msg == WM_CLAROBOOK_STOP)
            {
                if (mState.SpeechState != TTSState.Stopped)
                {
                    msg.Result = new IntPtr(1);
                    PostMessage(this.Handle, WM_CLAROBOOK_STOP_EX, System.IntPtr.Zero, System.IntPtr.Zero);
                }
            }
            else if (msg.Msg == WM_CLAROBOOK_EX)
            {

            }
            else if (msg.Msg == WM_CLAROBOOK_PLAY_EX)
            {
                DoPlay();
            }
            else if (msg.Msg == WM_CLAROBOOK_STOP_EX)
            {
                DoStop();
            }
        }

        /// <summary>
        /// RegisterWindowMessage returns the same id for the same name in every process, so other
        /// programs using these names reach this window; an id that is already non-zero is not
        /// registered again.
        /// </summary>
        private void RegisterMessages()
        {
            if (WM_CLAROBOOK == 0)
            {
                WM_CLAROBOOK = RegisterWindowMessage("WM_CLAROBOOK");
            }
            if (WM_CLAROBOOK_PLAY == 0)
            {
                WM_CLAROBOOK_PLAY = RegisterWindowMessage("WM_CLAROBOOK_PLAY");
            }
            if (WM_CLAROBOOK_STOP == 0)
            {
                WM_CLAROBOOK_STOP = RegisterWindowMessage("WM_CLAROBOOK_STOP");
            }

            if (WM_CLAROBOOK_EX == 0)
            {
                WM_CLAROBOOK_EX = RegisterWindowMessage("WM_CLAROBOOK_EX");
            }
            if (WM_CLAROBOOK_PLAY_EX == 0)
            {
                WM_CLAROBOOK_PLAY_EX = RegisterWindowMessage("WM_CLAROBOOK_PLAY_EX");
            }
            if (WM_CLAROBOOK_STOP_EX == 0)
            {
                WM_CLAROBOOK_STOP_EX = RegisterWindowMessage("WM_CLAROBOOK_STOP_EX");
            }
            if (WM_CLAROBOOK_INPLAY == 0)
            {
                WM_CLAROBOOK_INPLAY = RegisterWindowMessage("WM_CLAROBOOK_INPLAY");
            }
        }

        /// <summary>
        /// Stores the voice, rate, read-settings flag and volume; any failure, including one while
        /// saving, is ignored.
        /// </summary>
        private void SaveUserSettings()
        {
            try
            {
                Properties.Settings.Default.UseTalsatecReadSettings = mTalsatecReadChecked;
                Properties.Settings.Default.SelectedVoiceName = mLastVoice;
                Properties.Settings.Default.SelectedVoiceRate = mLastRate;
                Properties.Settings.Default.Volume = trbVolume.Value;
                Properties.Settings.Default.Save();
            }
            catch { }
        }

        /// <summary>
        /// Values are read in this order, so a failure stops at that step and leaves the later
        /// fields and the language picker's visibility as they were.
        /// </summary>
        private void LoadUserSettings()
        {
            try
            {
                mLastVoice = Properties.Settings.Default.SelectedVoiceName;
                mLastRate = Properties.Settings.Default.SelectedVoiceRate;
                mTalsatecReadChecked = Properties.Settings.Default.UseTalsatecReadSettings;
                trbVolume.Value = Properties.Settings.Default.Volume;
                lpcboLanguages.Visible = Properties.Settings.Default.SecondaryLanguagesEnabled;
            }
            catch { }
        }

        /// <summary>
        /// Updates the viewing mode according to which elements are visible.
        /// </summary>
        private void UpdateToolbars()
        {
            // Settings only turn checks and the comment toolbar on; nothing here clears them.
            if (Properties.Settings.Default.SearchBarVisible)
                mMenuViewSearch.Checked = true;
            if (Properties.Settings.Default.ZoomVisible)
                mMenuViewToolbarsZoom.Checked = true;
            if (Properties.Settings.Default.FindVisible)
                mMenuViewToolbarsFind.Checked = true;
            if (Properties.Settings.Default.AnnotationToolbarVisible)
            {
                mShapesTlb.Visible = true;
                mMenuViewToolbarsComment.Checked = true;
            }
            if (Properties.Settings.Default.RotateViewVisible)
                mMenuViewToolbarsRotate.Checked = true;
        }
    }
}
