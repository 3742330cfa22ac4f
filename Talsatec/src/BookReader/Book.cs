/*
 * Holds the data about one protected book: container path, virtual path, order, user, device and
 * expiry strings, and a map of PDF file names. The constructor stores the path, starts the book as
 * not valid, and reads the device name and OS from the host.
 */
using System.Collections.Generic;
using Talsatec.BookReader;

namespace Talsatec.BookReader
{
    class Book
    {
        public string ContainerPath;
        public string VirtPath;

        public string ExpirationDate,
                    ValidationUrl,
                    UserPassword,
                    EndUserName,
                    EndUserEmail,
                    EndUserId,
                    OrderId,
                    DeviceName,
                    DeviceOs,
                    CollectionReferenceId;

        public Dictionary<string, string> PDFFileMaps = new Dictionary<string, string>();

        public bool Valid;

        public Book(string path)
        {
            ContainerPath = path;
            Valid = false;
            DeviceName = EnvironmentUtilities.ComputerName();
            DeviceOs = EnvironmentUtilities.GetOSFriendlyName();
        }
    }
}
