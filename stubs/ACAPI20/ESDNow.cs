/*
 * Stand-in for the ESDNow DRM library, which can't be had here. It reports itself installed and
 * answers unpaid: the file password it hands back stays all zero, so the reader refuses the file.
 */
using System;

namespace ACAPI20
{
    static class ESDNow
    {
        /// <summary>
        /// 0 means installed, 1 that the DRM must be installed first.
        /// </summary>
        public static int CheckESDNowInstalled()
        {
            return 0;
        }

        /// <summary>
        /// No purchase is known here, so the password is left as it came.
        /// </summary>
        public static void GetFilePassword(IntPtr hwnd, string appId, string path, ref byte[] password)
        {
            Console.WriteLine("ESDNow: no purchase of " + path + " for " + appId);
        }
    }
}
