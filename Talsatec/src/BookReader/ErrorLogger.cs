/*
 * Logs errors for the forms and dialogs that are handed an instance. Every entry goes to
 * Program.LogError, the program's common sink, under the UI exception id.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Talsatec.BookReader
{
    public class ErrorLogger
    {
        /// <summary>
        /// Writes the exception to the event log; with showMessage the user is also shown its message.
        /// </summary>
        public static void LogError(bool showMessage, Exception ex)
        {
            Program.LogError(ex, Program.EVENTID_UITHREADEXCEPTION, EventLogEntryType.Error);
            if (showMessage)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
