using System;
using System.Diagnostics;
using System.IO;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;


namespace RalvaZo.Models.Diagnostics
{
    /// <summary>
    /// Provides access to a <see cref="Process"/>.
    /// </summary>
    public class Process
    {
        /// <summary>
        /// Starts a process with the specified <paramref name="fileName"/> and <paramref name="arguments"/>.
        /// Never throws an exception, but an message box instead.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="arguments">The command line arguments.</param>
        public static void TryStart(string fileName,string arguments)
        {
            // The two-argument constructor is used only when there are arguments.
            var startInfo = string.IsNullOrEmpty(arguments) ? new ProcessStartInfo(fileName) : new ProcessStartInfo(fileName, arguments);
            // Shell execute lets documents and links open in their associated program, not only
            // executables.
            startInfo.UseShellExecute = true;
            startInfo.LoadUserProfile = true;
            // Runs in the file's folder when a path is given; a bare name keeps the current
            // working directory.
            if (Path.GetDirectoryName(fileName) != "")
                startInfo.WorkingDirectory = Path.GetDirectoryName(fileName);
            // Shows the system error dialog when the file cannot be opened.
            startInfo.ErrorDialog = startInfo.UseShellExecute;
          
            try
            {
                System.Diagnostics.Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                // Failures become a message box; with no current app they are silently dropped.
                AApp.Current?.MsgBox(ex.Message, MsgLevel.Error);
            }
        }

        /// <summary>
        /// Starts a process with the specified <paramref name="fileName"/>.
        /// Never throws an exception, but an message box instead.
        /// N.B.: Reuses the current working directory (on some Windows Vista machines, C:\Windows\System32 <i>MU-min-400</i>).
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public static void TryStart(string fileName)
        {
            TryStart(fileName, null);
        }

    }

}
