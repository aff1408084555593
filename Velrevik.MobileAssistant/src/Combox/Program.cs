/*
 * Allows one running copy per executable path, using a named event created from that path. A first
 * copy makes sure a startup shortcut exists whose target is the executable followed by "/fast". It
 * then runs ComboxForm inside an ApplicationContext, which ends once the form is disposed. A later
 * copy finds the first copy's parking window by a class name built from the same path, sends it a
 * message, and exits.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Text;
using System.IO;

namespace Velrevik.MobileAssistant.Combox
{
    static class Program
    {
        /// <summary>
        /// Value that GetLastWin32Error returns when CreateEvent opened an event that already had
        /// this name, which marks a second running copy.
        /// </summary>
        private const int ERROR_ALREADY_EXISTS = 183;

        [DllImport("coredll.dll", EntryPoint = "CreateEvent",
    SetLastError = true)]
        static extern IntPtr CreateEvent(IntPtr lpEventAttributes,
            bool bManualReset, bool bInitialState, string lpName);

        [DllImport("coredll.dll", EntryPoint = "CloseHandle",
    SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        [DllImport("coredll.dll", EntryPoint = "FindWindow",
    SetLastError = true)]
        private static extern IntPtr FindWindow(string className,
            string wndName);

        [DllImport("coredll.dll")]
        static extern bool SHGetShortcutTarget(StringBuilder szShortcut,
            StringBuilder szTarget, int cbMax);

        [DllImport("coredll.dll")]
        static extern uint SHCreateShortcut(StringBuilder szShortcut,
            StringBuilder szTarget);

        [MTAThread]
        static void Main(string[] commandLineArg)
        {
            // The code base serves as the event name, as the suffix of the window class searched
            // for in the else branch, and as the shortcut target, so each copy started from the
            // same path agrees on all three.
            string exeName = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
            IntPtr hMutex = CreateEvent(
                      IntPtr.Zero, false, false, exeName);


            // This has to be read straight after CreateEvent (declared with SetLastError) before
            // any other call changes it.
            int lastError = Marshal.GetLastWin32Error();
            if (lastError != ERROR_ALREADY_EXISTS)
            {
                StringBuilder sbShortcut = new StringBuilder(
                    Environment.GetFolderPath(
                    Environment.SpecialFolder.Startup));
                sbShortcut.Append("\\combox.lnk");

                StringBuilder sbTarget = new StringBuilder(255);
                // if we are started through the startup shortcut (with additional /fast parameter)
                bool fastRun = false;
                if (SHGetShortcutTarget(sbShortcut, sbTarget, 255))
                {
                    string strTarget = sbTarget.ToString();
                    // A target ending in "/fast" means the shortcut is already current and is left
                    // alone. Otherwise, a start with no arguments is treated as if "/fast" had
                    // been passed, and the shortcut is rewritten below.
                    if (strTarget.EndsWith("/fast"))
                        fastRun = true;
                    else if (commandLineArg.Length == 0)
                        commandLineArg = new string[] { "/fast" };
                }

                // should we update the shortcut
                if (!fastRun)
                {
                    // Ensure that the startup shortcut for Combox is done.
                    FileInfo fi = new FileInfo(sbShortcut.ToString());
                    if (fi.Exists)
                    {
                        // Clearing ReadOnly first is needed because File.Delete throws on a
                        // read-only file.
                        fi.Attributes &= ~FileAttributes.ReadOnly;
                        File.Delete(sbShortcut.ToString());
                    }
                    // The same buffer is reused for the new target, which is the quoted executable
                    // path followed by " /fast"; the quotes keep a path with spaces as one
                    // argument.
                    sbTarget.Length = 0;
                    sbTarget.Append("\"");
                    sbTarget.Append(exeName);
                    sbTarget.Append("\" /fast");
                    SHCreateShortcut(sbShortcut, sbTarget);
                }

                ComboxForm form = new ComboxForm(commandLineArg);
                ApplicationContext context = new ApplicationContext(form);
                // Under Mono, Application.Exit called in a dialog's modal loop (Ctrl+Q in About or
                // Settings) disposes the form but ends only that loop; this loop ends once it runs
                // again. Without the disposed form, the quit goes to a window that still exists.
                Application.Idle += delegate
                {
                    // This runs on every idle pass, so a form disposed by a quit inside a nested
                    // modal loop is noticed once the main loop resumes. MainForm is cleared first
                    // so the context does not act on the disposed form.
                    if (form.IsDisposed)
                    {
                        context.MainForm = null;
                        context.ExitThread();
                    }
                };
                Application.Run(context);
            }
            else
            {
                // Kill the other instance of this window.
                const uint WM_CLOSE = 0x8001;
                // An empty title is passed together with the class name, so if nothing matches, no
                // message is sent.
                IntPtr hWnd = FindWindow("#NETCF_AGL_PARK_" + exeName, String.Empty);
                if (hWnd != IntPtr.Zero)
                {
                    Microsoft.WindowsCE.Forms.Message msg = Microsoft.WindowsCE.Forms.Message.Create(hWnd, (int)WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                    MessageWindow.SendMessage(ref msg);
                }
            }


            // The first copy reaches this only after Application.Run returns, so the event stays
            // open, and later copies keep being detected, for as long as it runs.
            CloseHandle(hMutex);
        }
    }
}
