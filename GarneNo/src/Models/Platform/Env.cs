using System.IO;
using RalvaZo.Models.Platform;

namespace GarneNo.Models.Platform
{
    public static class Env
    {
        /// <summary>
        /// The application's own folder under the user's temp folder; created on access.
        /// </summary>
        public static string DirTemp => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), AApp.cNordaza)).FullName;
    }
}
