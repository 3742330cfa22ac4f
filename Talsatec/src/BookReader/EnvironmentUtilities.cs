/*
 * Reads the host facts a book records about the device that opens it.
 */
using System;

namespace Talsatec.BookReader
{
    static class EnvironmentUtilities
    {
        public static string ComputerName()
        {
            return Environment.MachineName;
        }

        public static string GetOSFriendlyName()
        {
            return Environment.OSVersion.VersionString;
        }
    }
}
