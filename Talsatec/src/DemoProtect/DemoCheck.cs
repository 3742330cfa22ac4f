/*
 * Starts a protector executable from the application folder, then polls a native library for a
 * 21-byte state buffer until the state leaves its idle value or the process exits. It then writes
 * 1 into the first byte and hands the buffer back to tell the protector to close. It returns true
 * only when the final state equals one expected string; any exception, such as a missing
 * executable or library, yields false.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace DemoProtect
{
    // Check demo protection and exit app
    public class DemoCheck
    {
        // Interfacing with michelle.dll
        [DllImport("michelle.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void GetCode(byte[] code);
        [DllImport("michelle.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void SetCode(byte[] code);

        /// <summary>
        /// Launch demo protector application and check the state it reports
        /// </summary>
        /// <returns>Value indicating whether app should close or not</returns>
        public static bool Check()
        {
            try
            {
                // 4 * 5 + 1 = 21 bytes: twenty characters plus the terminating zero that both
                // compared strings end with.
                byte[] buffer = new byte[4 * 5 + 1];
                string state;

                // Start demo protection stuff and wait until it reports its state
                System.Diagnostics.Process protector = System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + "\\micCall.exe");
                do // loop until protect reports a state or exits
                {
                    GetCode(buffer);
                    state = System.Text.Encoding.ASCII.GetString(buffer);
                }
                while (state == "####################\0" && !protector.HasExited);

                // Tell demoprotector to close
                buffer[0] = 1;
                SetCode(buffer);

                if (state != "&*fu?@HAbs^Mn1^27#\\!\0")
                    return false;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
