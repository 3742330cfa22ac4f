/*
 * Stand-in for the ESDNow DRM library, which can't be had here. It reports itself installed and
 * answers unpaid: the file password it hands back stays all zero, so the reader refuses the file.
 * Only a test can make it answer paid, by setting mPurchasedPassword (by reflection) to the 32
 * bytes the DRM would hand back; nothing in the program sets it.
 */
using System;

namespace ACAPI20
{
    static class ESDNow
    {
        /// <summary>
        /// The password of a purchase; no purchase is made here, so it stays null.
        /// </summary>
        private static byte[] mPurchasedPassword;

        /// <summary>
        /// 0 means installed, 1 that the DRM must be installed first.
        /// </summary>
        public static int CheckESDNowInstalled()
        {
            return 0;
        }

        /// <summary>
        /// Without a purchase the password is left as it came; with one, its 32 bytes are copied in.
        /// </summary>
        public static void GetFilePassword(IntPtr hwnd, string appId, string path, ref byte[] password)
        {
            if (mPurchasedPassword == null)
            {
                Console.WriteLine("ESDNow: no purchase of " + path + " for " + appId);
                return;
            }
            Console.WriteLine("ESDNow: purchase of " + path + " for " + appId);
            Array.Copy(mPurchasedPassword, password, password.Length);
        }
    }
}
