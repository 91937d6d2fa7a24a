using System.Diagnostics;

namespace GarneNo.Models.Platform
{
    /// <summary>
    /// Windows Installer runs.
    /// </summary>
    public class Msiexec
    {
        /// <summary>
        /// Removes the installed product quietly, then starts the installation of the package;
        /// returns once the installer has started.
        /// </summary>
        public void Reinstall(string productCode, string packagePath)
        {
            using (var p = Process.Start("msiexec", $"/x {productCode} /qn"))
                p.WaitForExit();
            Process.Start("msiexec", $"/i \"{packagePath}\"")?.Dispose();
        }
    }
}
