using System.IO;
using System.Net;

namespace GarneNo.Models.Platform
{
    public static class WebClientUtil
    {
        /// <summary>
        /// Downloads url into file, creating its folder; an existing file is overwritten.
        /// </summary>
        public static void DownloadFile(string url, FileInfo file)
        {
            file.Directory.Create();
            using (var wc = new WebClient())
                wc.DownloadFile(url, file.FullName);
        }
    }
}
