/*
 * Starts the application: it installs exception handlers that write to the Windows event log and
 * repairs a corrupt user configuration file. It then runs DemoProtect.DemoCheck.Check, whose false
 * result ends start-up, launches the updater without waiting and opens the main window with the
 * first command-line argument. LogError is the common sink; it makes sure the event source exists,
 * then writes the exception and its inner chain as text built by ToFullDisplayString. Exceptions
 * escaping start-up go to ErrorLogger instead.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Security.Permissions;
namespace Talsatec.BookReader
{
    /// <summary>
    /// Program launcher class
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Source name under which entries are written; LogError creates it on first use if
        /// missing.
        /// </summary>
        static private string EVENT_LOG_SOURCE = "BookReader";

        // Event Log Source. This log can be in EventViewer.

        // ID for program exceptions.
        internal const int EVENTID_UITHREADEXCEPTION    = 1000;

        // ID for Unhandled exceptions.
        const int EVENTID_UNHANDLEDEXCEPTION   = 1001;

        // ID for ... Program events like "Closing"
        const int EVENTID_APPLICATION          = 1002;

        public static bool RunningOnUSBStick;

        /// <summary>
        /// Program Entry point
        /// </summary>
        [STAThread]
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        public static void Main(string[] args)
        {
            // Add the event handler for handling UI thread exceptions to the event.
            Application.ThreadException += new ThreadExceptionEventHandler(UIThreadException);

            // Add the event handler for handling non-UI thread exceptions to the event. 
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // Must run before any window is created; with CatchException, UI thread exceptions go
            // to UIThreadException instead of ending the program.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);            

            // Runs before any settings are read, so a corrupt user configuration is removed before
            // it can fail later.
            CheckSettings();

            //Start the demo checker
            try
            {
                // A false result stops start-up before the updater or main window is started.
                if (!DemoProtect.DemoCheck.Check())
                {
                    //End the application immediately.
                    Application.Exit();
                    return;
                }

                //Launch updater
                Application.EnableVisualStyles();
                // Both calls must come before the first window is created;
                // SetCompatibleTextRenderingDefault throws otherwise.
                Application.SetCompatibleTextRenderingDefault(false);

                string updateEXE = Application.StartupPath + "\\TalsatecUp.exe";
                if (System.IO.File.Exists(updateEXE))
                {
                    // The updater runs as a separate process with -silent and is not waited for,
                    // so it runs alongside the main window.
                    Process.Start(updateEXE, "-silent");
                }

                // FirstOrDefault passes null when there are no arguments; Run blocks until the
                // main form closes.
                Application.Run(new MainForm(args.FirstOrDefault()));
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(false, ex);
            }
        }


        /// <summary>
        /// Checks to see if another instance of the program is running
        /// </summary>
        /// <returns>True if another instance is running, false otherwise.</returns>
        static bool getPrevInstance()
        {
            //if there are two or more instances of TalsatecRead running
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1) 
            {
                // The count includes this process, so more than one means another copy is running;
                // processes are matched by name only.
                return true; //return true to bypass other checks since another instance is active
            }
            return false;
        }

        /// <summary>
        /// Checks to make sure that the program can exit nicely without having an 
        /// inability to save settings on the way out.
        /// </summary>
        /// <returns>true on success</returns>
        private static bool CheckSettings()
        {
            bool showAppSettingsWarning = false;

            try
            {
                // Opening the per-user configuration throws ConfigurationErrorsException when the
                // file cannot be parsed; the returned object is not kept.
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            }
            catch (ConfigurationErrorsException ex)
            {
                string filename = string.Empty;

                // The file name may be on the exception or on an inner
                // ConfigurationErrorsException; if neither has one, nothing is deleted.
                if (!string.IsNullOrEmpty(ex.Filename))
                    filename = ex.Filename;
                else if (ex.InnerException is ConfigurationErrorsException && !string.IsNullOrEmpty(((ConfigurationErrorsException)ex.InnerException).Filename))
                    filename = ((ConfigurationErrorsException)ex.InnerException).Filename;

                if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
                {
                    FileInfo fileInfo = new FileInfo(filename);
                    // The watcher is created before the delete so that a deletion completing later
                    // can still be waited for.
                    FileSystemWatcher watcher = new FileSystemWatcher(fileInfo.Directory.FullName, fileInfo.Name);
                    File.Delete(filename);

                    showAppSettingsWarning = true;

                    // If the file still exists after Delete, WaitForChanged blocks with no timeout
                    // until a Deleted event for it arrives.
                    if (File.Exists(filename))
                        watcher.WaitForChanged(WatcherChangeTypes.Deleted);
                    watcher.Dispose();
                }
            }

            // True only when a corrupt file was found and deleted.
            return (showAppSettingsWarning);
        }

        /// <summary>
        /// When an exception occurs on the UI thread.
        /// </summary>
        private static void UIThreadException(object sender, ThreadExceptionEventArgs e) 
        {
            // Reached because SetUnhandledExceptionMode chose CatchException; after logging, the
            // program keeps running.
            LogError(e.Exception, EVENTID_UITHREADEXCEPTION, EventLogEntryType.Error);
        }

        /// <summary>
        /// Performs all the work to write the Exception out to the EventLog.
        /// </summary>
        public static void LogError(Exception e, int eventID, EventLogEntryType entryType)
        {
            bool sourceExists;

            // See if there is a Source name registered for this program.
            try
            {
                // Checking or creating a source can throw, for example without administrative
                // rights; any such failure means nothing is written.
                if (EventLog.SourceExists(EVENT_LOG_SOURCE) == true)
                {
                    sourceExists = true;
                }
                // It's not there, so try to make one.
                else 
                {

                    // Creates the source in a custom log named Error, not in the Application log.
                    EventLog.CreateEventSource(EVENT_LOG_SOURCE, "Error");

                    // Now see if we were successful
                    if (EventLog.SourceExists(EVENT_LOG_SOURCE) == true)
                    {
                        sourceExists = true;
                    }
                    else
                    {
                        sourceExists = false;
                    }
                }
            }
            catch
            {
                sourceExists = false;
                // The failure is shown only while a debugger is attached; otherwise it stays
                // silent.
                if (Debugger.IsAttached)
                    MessageBox.Show("Trying to log an error in LogError, but no source exists: " + EVENT_LOG_SOURCE + Environment.NewLine + e.Message);
            }

            // Log Error only if the there is a registered SourceName that
            // matches the log we want. Try not to throw another exception!
            try
            {
                if (sourceExists == true)
                {
                    // The id passed in tells UI thread exceptions and unhandled exceptions apart
                    // in the log.
                    EventLog.WriteEntry(EVENT_LOG_SOURCE, ToFullDisplayString(e), entryType, eventID);
                }
            }
            catch (Exception except)
            {
                if (Debugger.IsAttached)
                    MessageBox.Show("Failed to log Exception." + Environment.NewLine + except.Message);
            }
        }

        /// <summary>
        /// Retrieves a list of nested exceptions for the provided exception.
        /// </summary>
        private static IEnumerable<Exception> GetNestedExceptionList(this Exception exception)
        {
            // Starts from the exception itself but yields only its inner exceptions, outermost
            // first. For A wrapping B wrapping C it yields B then C, and nothing if A has no inner
            // exception.
            Exception nestedException = exception;

            do
            {
                nestedException = nestedException.InnerException;

                if (nestedException != null)
                {
                    yield return nestedException;
                }
            }
            while (nestedException != null);
        }

        /// <summary>
        /// Creates a readable representation of a provided exception.
        /// </summary>
        private static string ToFullDisplayString(this Exception ex)
        {
            StringBuilder builder = new StringBuilder();

            // The outer exception is written without markers, and each inner one between start and
            // end markers.
            WriteExceptionDetail(builder, ex);

            builder.Append(Environment.NewLine);

            foreach (Exception exceptionNested in ex.GetNestedExceptionList())
            {
                builder.AppendFormat("Inner Exception Start {0}", Environment.NewLine);
                
                WriteExceptionDetail(builder, exceptionNested);
                
                builder.AppendFormat("Inner Exception End {0}{0}", Environment.NewLine);
            }            

            return builder.ToString();
        }

        /// <summary>
        /// Writes details about an exception to a StringBuilder.
        /// </summary>
        private static void WriteExceptionDetail(StringBuilder builder, Exception ex)
        {
            builder.AppendFormat("Message: {0}{1}", ex.Message, Environment.NewLine);
            builder.AppendFormat("{0}", Environment.NewLine);
            builder.AppendFormat("Type: {0}{1}", ex.GetType(), Environment.NewLine);
            builder.AppendFormat("HelpLink: {0}{1}", ex.HelpLink, Environment.NewLine);
            builder.AppendFormat("Source: {0}{1}", ex.Source, Environment.NewLine);
            builder.AppendFormat("TargetSite: {0}{1}", ex.TargetSite, Environment.NewLine);
            builder.AppendFormat("Data: {0}", Environment.NewLine);

            foreach (DictionaryEntry entry in ex.Data)
            {
                builder.AppendFormat("\t{0} : {1}{2}", entry.Key, entry.Value, Environment.NewLine);
            }
            
            builder.AppendFormat("StackTrace: {0}{1}", ex.StackTrace, Environment.NewLine);
        }

        /// <summary>
        /// Handles the UnhandledException event of the CurrentDomain control.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // The cast throws when a non-Exception object was thrown; that, like any failure
                // while logging, is swallowed so this handler itself never throws.
                LogError((Exception)e.ExceptionObject, EVENTID_UNHANDLEDEXCEPTION, EventLogEntryType.Error);
            }
            
            catch
            {
                // Fail silently...
            }
        }    
    }
}
