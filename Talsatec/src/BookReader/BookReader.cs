/*
 * Opens the reader's protected book containers. A container is a ZIP archive holding book.json
 * (the Book's fields and the names of its PDF entries under "Files") and those PDF entries.
 * Opening reports four stages through BookProgressCall and every refusal through
 * BookValidationErrorCall; only a valid book gets its PDFs written out for the viewer, each into a
 * virtual file made through BoxedAppSDK (the first is the book's VirtPath).
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json;
using Talsatec.Virtualisation;

namespace Talsatec.BookReader
{
    /// <summary>
    /// Defines the opening stages and callbacks, and the static reader that drives a book through
    /// them. OpenProtectedFile reads book.json into the private Manifest, copies its fields onto
    /// the Book and calls ValidateBook. Only when that leaves Valid true does it extract each
    /// listed entry under a temp folder named after the container, recording each target in
    /// PDFFileMaps. Progress and errors go out through Report and ReportError, which raise the two
    /// static events shared by all callers. Exceptions from the archive work mark the book invalid
    /// and are passed on as errors, so callers get the Book back and must check Valid.
    /// </summary>
    public enum BookProgressStage
    {
        /// <summary>
        /// Values rise in the order the stages are reported; a failed open stops at the last stage
        /// it reached.
        /// </summary>
        Opened = 1,
        Read = 2,
        Validated = 3,
        Extracted = 4
    }

    delegate void BookProgress(BookProgressStage stage);
    delegate void BookValidationError(string error);

    static class BookReader
    {
        public static event BookProgress BookProgressCall;
        public static event BookValidationError BookValidationErrorCall;

        private class Manifest
        {
            public string ExpirationDate, ValidationUrl, UserPassword, EndUserName, EndUserEmail, EndUserId, OrderId, CollectionReferenceId;
            /// <summary>
            /// Starts empty, so a book.json without "Files" still opens, extracts nothing and
            /// reports Extracted.
            /// </summary>
            public List<string> Files = new List<string>();
        }

        public static Book OpenProtectedFile(string path)
        {
            Book book = new Book(path);
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(path))
                {
                    Report(BookProgressStage.Opened);
                    Manifest manifest;
                    // GetEntry returns null when book.json is missing, so Open throws and the
                    // catch below turns that into an invalid book carrying the exception message.
                    using (StreamReader reader = new StreamReader(archive.GetEntry("book.json").Open()))
                    {
                        manifest = JsonConvert.DeserializeObject<Manifest>(reader.ReadToEnd());
                    }
                    book.ExpirationDate = manifest.ExpirationDate;
                    book.ValidationUrl = manifest.ValidationUrl;
                    book.UserPassword = manifest.UserPassword;
                    book.EndUserName = manifest.EndUserName;
                    book.EndUserEmail = manifest.EndUserEmail;
                    book.EndUserId = manifest.EndUserId;
                    book.OrderId = manifest.OrderId;
                    book.CollectionReferenceId = manifest.CollectionReferenceId;
                    Report(BookProgressStage.Read);
                    ValidateBook(book);
                    // ValidateBook has already reported the reason; returning here skips both the
                    // Validated stage and extraction.
                    if (!book.Valid)
                    {
                        return book;
                    }
                    Report(BookProgressStage.Validated);
                    // For example, a container named math.book gives <temp>\math, and an entry
                    // "pdf/a.pdf" lands in <temp>\math\pdf\a.pdf, whose subfolder the next step
                    // creates.
                    string folder = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(path));
                    foreach (string name in manifest.Files)
                    {
                        string target = Path.Combine(folder, name);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        BoxedAppSDK.BoxedAppSDK_Init();
                        // The SafeFileHandle owns the returned handle, so disposing it at once
                        // closes it; ExtractToFile with overwrite then writes the entry to that
                        // same path.
                        new SafeFileHandle(BoxedAppSDK.BoxedAppSDK_CreateVirtualFile(target, BoxedAppSDK.EFileAccess.GenericWrite, BoxedAppSDK.EFileShare.Read,
                            IntPtr.Zero, BoxedAppSDK.ECreationDisposition.CreateAlways, BoxedAppSDK.EFileAttributes.Normal, IntPtr.Zero), true).Dispose();
                        archive.GetEntry(name).ExtractToFile(target, true);
                        book.PDFFileMaps[name] = target;
                        // Set only while still null, so later entries don't replace the first one.
                        if (book.VirtPath == null)
                        {
                            book.VirtPath = target;
                        }
                    }
                    Report(BookProgressStage.Extracted);
                }
            }
            catch (Exception ex)
            {
                // Failures in reading, parsing or extracting all end here; stages already reported
                // stay reported and entries already extracted stay in PDFFileMaps.
                book.Valid = false;
                ReportError(ex.Message);
            }
            return book;
        }

        /// <summary>
        /// A book is valid until its expiry date and, when it names a validation server, only if
        /// that server accepts the order for this user and device.
        /// </summary>
        public static void ValidateBook(Book book)
        {
            // Reset first so every early return leaves the book invalid, even if it was marked
            // valid before.
            book.Valid = false;
            DateTime expiry;
            // A missing or unparsable date is reported as expired too; only the date part is
            // compared, so a book expiring today still opens.
            if (!DateTime.TryParse(book.ExpirationDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out expiry) || expiry.Date < DateTime.Today)
            {
                ReportError("The book has expired.");
                return;
            }
            // With no URL the book is valid on its date alone.
            if (!String.IsNullOrEmpty(book.ValidationUrl))
            {
                try
                {
                    NameValueCollection query = new NameValueCollection();
                    query["OrderId"] = book.OrderId;
                    query["EndUserId"] = book.EndUserId;
                    query["CollectionReferenceId"] = book.CollectionReferenceId;
                    query["DeviceName"] = book.DeviceName;
                    query["DeviceOs"] = book.DeviceOs;
                    using (WebClient client = new WebClient())
                    {
                        // UploadValues posts the fields as a form and returns the response body,
                        // read here as UTF-8.
                        string answer = Encoding.UTF8.GetString(client.UploadValues(book.ValidationUrl, query));
                        // Surrounding whitespace is ignored but case is not: "OK\n" passes, while
                        // "ok" fails and is shown in the error.
                        if (answer.Trim() != "OK")
                        {
                            ReportError("The book was not validated: " + answer);
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Network and HTTP failures land here, reported apart from an explicit refusal
                    // by the server.
                    ReportError("The book could not be validated: " + ex.Message);
                    return;
                }
            }
            book.Valid = true;
        }

        private static void Report(BookProgressStage stage)
        {
            // An event with no subscribers is null, so it is checked before raising.
            if (BookProgressCall != null)
            {
                BookProgressCall(stage);
            }
        }

        private static void ReportError(string error)
        {
            if (BookValidationErrorCall != null)
            {
                BookValidationErrorCall(error);
            }
        }
    }
}
