using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AxPDFXCviewAxLib;
using Talsatec.BookReader;
using UglyToad.PdfPig.Writer;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Core;

namespace Tests
{
    /// <summary>
    /// Creates the main window as Program.Main does behind its trial check, and reaches its
    /// controls and handlers by name.
    /// </summary>
    static class Reader
    {
        /// <summary>
        /// UI thread exceptions as Program.Main's handler receives them.
        /// </summary>
        public static readonly System.Collections.Generic.List<Exception> Errors = new System.Collections.Generic.List<Exception>();

        static Reader()
        {
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => Errors.Add(e.Exception);
        }

        public static string MakePdf(string name, params string[][] pages)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (string[] lines in pages)
            {
                PdfPageBuilder page = builder.AddPage(595, 842);
                for (int i = 0; i < lines.Length; i++)
                {
                    page.AddText(lines[i], 12, new PdfPoint(50, 780 - i * 20), font);
                }
            }
            string path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        public static MainForm Open(string path)
        {
            MainForm form = new MainForm(path);
            form.Disposed += (sender, e) => Release(form);
            form.Show();
            Pump(1000);
            return form;
        }

        /// <summary>
        /// The engine is one per process: a window that is closed, or left hidden, must stop
        /// hearing its end of stream.
        /// </summary>
        public static void Release(MainForm form)
        {
            Get<AcaSpeakNet.AcaSpeak>(form, "mAcaSpeakEngine").EndStream -= (AcaSpeakNet.AcaSpeak.EndStreamEventHandler)Delegate.CreateDelegate(typeof(AcaSpeakNet.AcaSpeak.EndStreamEventHandler), form, "mAcaSpeakEngine_EndStream");
        }

        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                try
                {
                    Application.DoEvents();
                }
                catch (Exception ex)
                {
                    // Mono raises timer exceptions here instead of through Application.ThreadException.
                    Errors.Add(ex);
                }
                System.Threading.Thread.Sleep(10);
            }
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        /// <summary>
        /// A key pressed on the viewer: down (256), char (258) or up (257), Ctrl held or not.
        /// </summary>
        public static void Key(MainForm form, int code, int msg, bool ctrl = false)
        {
            // Mono's X11 driver keeps Control.ModifierKeys in its key state table.
            Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object keyboard = x11.GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            byte[] state = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keyboard);
            state[0x11] = (byte)(ctrl ? 0x80 : 0);
            AxCoPDFXCview view = Get<AxCoPDFXCview>(form, "mPdfView");
            if (msg == 258)
                Call(view, "OnKeyPress", new KeyPressEventArgs((char)code));
            else
                Call(view, msg == 256 ? "OnKeyDown" : "OnKeyUp", new KeyEventArgs((Keys)code | (ctrl ? Keys.Control : Keys.None)));
            state[0x11] = 0;
        }

        /// <summary>
        /// The lines the stand-ins (and anything else) print while the action runs.
        /// </summary>
        public static string Output(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(old);
            }
            Console.Write(writer);
            return writer.ToString();
        }

        public static object Property(MainForm form, string name)
        {
            object value;
            Get<AxCoPDFXCview>(form, "mPdfView").GetProperty(name, out value);
            return value;
        }
    }
}
