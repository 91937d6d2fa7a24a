using RalvaZo.Models;
using RalvaZo.Models.Status;
using RalvaZo.Models.Utils;
using RalvaZo.WPF.Models.Platform;
using GarneNo.Models.Platform;
using System.Diagnostics;
using System.IO;

namespace GarneNo.Models.Dev
{
  public class Printer
  {
    /// <summary>印刷を開始し、終了を最大3000ms待って戻る</summary>
    /// <param name="fileName"></param>
    public static void Print(string fileName) {
      var p = new Process() {
        StartInfo = new ProcessStartInfo() {
          Verb = "print", FileName = fileName, CreateNoWindow = true,
          UseShellExecute = true, WindowStyle = ProcessWindowStyle.Hidden,
        }
      };
      // This returns after at most 3000 ms, even if the print handler is still running; a
      // handler that was already running starts no process to wait for.
      if (p.Start()) p.WaitForExit(3000);
    }
    public static string PrintUrl(string url, string ext, bool shouldOpen) {
      NordazaChecker.CheckNonempty(url, "URL");
      // The random temp name keeps the given extension, so the shell picks the print handler by
      // file type. The file stays for the caller, which gets its path.
      var fn = FileUtil.GetRandomFileName(Env.DirTemp, ext);
      WebClientUtil.DownloadFile(url, new FileInfo(fn));
      if (shouldOpen) {
        // The file is opened before printing starts.
        RalvaZo.Models.Diagnostics.Process.TryStart(fn);
      }
      Print(fn);
      return fn;
    }

    /// <param name="fileName"></param>
    public static bool TryShellPrint(string fileName, int iSleep, int waitingMilliseconds = -1, string printerName = null) => Ex.Try(() => { WindowsUtil.ShellPrint(fileName, iSleep, waitingMilliseconds, printerName); }, AApp.Current.MsgBox);
  }
}
