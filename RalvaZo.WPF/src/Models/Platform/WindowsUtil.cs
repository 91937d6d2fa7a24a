/*
 * Groups static Windows helpers that share no state: an administrator-role check on the current
 * identity, a WMI query that picks one PCI network adapter's MAC address, a per-user registry
 * entry for embedded browser emulation, and a shell-verb print launcher.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Principal;
using RalvaZo.Models;
using Microsoft.Win32;

namespace RalvaZo.WPF.Models.Platform {
	public class WindowsUtil{
		/// <summary>
		/// Checks the role of the current process token, so under UAC a non-elevated process gets
		/// false even for an administrator account.
		/// </summary>
		public static bool IsAdministrator() {
			using(WindowsIdentity wi = WindowsIdentity.GetCurrent()) {
				return (new WindowsPrincipal(wi).IsInRole(WindowsBuiltInRole.Administrator));
			}
		}
		/// <summary>
		/// Returns null when WMI lists no matching adapter. Otherwise it returns the top-ranked
		/// adapter's MAC with colons turned into hyphens, e.g. 00:1A:2B becomes 00-1A-2B.
		/// </summary>
		public static string GetMacAddress() {
			// In WQL the doubled backslash in the LIKE pattern stands for one literal backslash,
			// so only device IDs that start with PCI\ are returned.
			const string queryFormat = "Select MACAddress,PNPDeviceID,NetConnectionStatus FROM Win32_NetworkAdapter WHERE MACAddress IS NOT NULL AND PNPDeviceID IS NOT NULL AND PNPDeviceID LIKE 'PCI\\\\%'";

			using(var mosMACs = new ManagementObjectSearcher(queryFormat))
			using(var moc = mosMACs.Get()) {
				return moc.OfType<ManagementObject>()
					.OrderByDescending(x => {var order = 0;Ex.Try(()=>{ if(x["PNPDeviceID"].ToString().StartsWith("PCI\\")) order += 10000; if("2" == x["NetConnectionStatus"]?.ToString()) order += 5000;});return order;})
					.Select(x => x["MacAddress"]?.ToString().Replace(':', '-'))
					.FirstOrDefault();
			}
		}
		public static void TryUseIE11() {
			// The value name is the running executable's file name, so the setting is tied to that
			// name under the current user's hive.
			Ex.Try(()=>Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION", Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName), 11001));
		}

        /// <summary>
        /// Prints a file through its shell-associated application. waitingMilliseconds 0 returns
        /// after input idle, a negative value waits for exit, and a positive value waits at most
        /// that long. iSleep then pauses the caller.
        /// </summary>
        public static void ShellPrint(string fileName, int iSleep, int waitingMilliseconds = -1, string printerName = null) {
			var mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            var finished = false;
            try {
                using(var p = new Process()) {
                    p.StartInfo = new ProcessStartInfo {
                        FileName = fileName,
                        CreateNoWindow = true,
                        UseShellExecute = true,
						ErrorDialog = IntPtr.Zero != mainWindowHandle,
						ErrorDialogParentHandle = mainWindowHandle,
                        WindowStyle = ProcessWindowStyle.Hidden
                    };
					printerName = printerName?.Trim();
					// A blank or whitespace-only printer name falls back to the default "print"
					// verb. Otherwise "printto" gets the quoted name, so names with spaces stay
					// one argument.
					if(string.IsNullOrEmpty(printerName))
						p.StartInfo.Verb = "print";
					else {
						p.StartInfo.Verb = "printto";
						p.StartInfo.Arguments = "\"" + printerName + "\"";
					}
                    var started = p.Start();
                    // This is set as soon as Start returns, even when it returns false. A Start
                    // that throws leaves it false and skips the sleep.
                    finished = true;
                    if(!started)
                        return;
                    p.WaitForInputIdle();
                    if(0==waitingMilliseconds)
						return;
					if(0 > waitingMilliseconds)
						p.WaitForExit();
					else
						p.WaitForExit(waitingMilliseconds);
                }
            }finally {
                // The finally also runs after the early returns, so with iSleep 2000 every call
                // whose Start did not throw pauses two seconds before leaving.
                if(finished && 0 < iSleep)
                    System.Threading.Thread.Sleep(iSleep); //Espera a que se imprima
            }
        }
    }
}
