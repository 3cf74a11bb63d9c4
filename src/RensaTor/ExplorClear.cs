/*
 * Clears browser data by running the Control Panel internet-options entry point through RunDll32
 * in two passes, each hidden and waited on, so the caller blocks until both finish.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace RensaTor
{
    static class ExplorClear
    {
        /// <summary>
        /// P/Invoke declaration of the Win32 ShellExecute function, whose show-state argument uses
        /// the enum below.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        private static extern IntPtr ShellExecute(
        IntPtr hwnd,
        string lpOperation,
        string lpFile,
        string lpParameters,
        string lpDirectory,
        ShowCommands nShowCmd
        );
        /// <summary>
        /// Values mirror the Win32 show-window constants, so aliases share a value:
        /// SW_SHOWMAXIMIZED and SW_MAXIMIZE are both 3.
        /// </summary>
        public enum ShowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }


        public static void IEclear()
        {
            ClearSingle("InetCpl.cpl,ClearMyTracksByProcess 8");
            ClearSingle("InetCpl.cpl,ClearMyTracksByProcess 2");
        }

        /// <summary>
        /// Starts RunDll32 with no window and redirected streams, then waits for it to exit, so the
        /// two clearing passes never overlap.
        /// </summary>
        private static void ClearSingle(string arg)
        {
            Process p = new Process();
            p.StartInfo.FileName = "RunDll32.exe";
            p.StartInfo.Arguments = arg;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            p.WaitForExit();
            p.Dispose();
        }
    }
}
