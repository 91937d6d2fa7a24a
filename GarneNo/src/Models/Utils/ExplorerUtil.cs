/*
 * Copies files into a destination folder without overwriting anything, naming each copy with the
 * first free name in the "name - Copy (n)" pattern, and returns only the sources that were copied
 * successfully.
 */
using RalvaZo.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GarneNo.Models.Utils
{
    public class ExplorerUtil
    {
        #region Copy 판
        /// <summary>
        /// Tries x = 0, 1, 2 and so on lazily, so for "a" + ".txt" it tests "a.txt", then "a - Copy
        /// (1).txt", then "a - Copy (2).txt", and First stops at the first path that does not exist
        /// yet.
        /// </summary>
        private static string GetAutoRenameCopiedFileName(string dir, string fileName, string fileExtension)
        {
            return Enumerable.First<string>(Enumerable.Select<int, string>(Enumerable.Range(0, int.MaxValue), x =>
            {
                var str = Path.Combine(dir, fileName + (x == 0 ? string.Empty : string.Format(" - Copy ({0})", x)) + fileExtension);
                if (File.Exists(str))
                    return null;
                return str;
            }), x => !string.IsNullOrEmpty(x));
        }

        private static void CopyFileWithAutoRenameCopiedFile(string sourceFileFullName, string destDirectory)
        {
            var fi = new FileInfo(sourceFileFullName);
            var fileName = GetAutoRenameCopiedFileName(destDirectory, Path.GetFileNameWithoutExtension(fi.Name), fi.Extension);
            // Creates the destination folder, and any missing parents, before the copy; File.Copy
            // still throws if a file appears at the chosen name in between.
            new FileInfo(fileName).Directory.Create();
            File.Copy(fi.FullName, fileName);
        }

        public static List<string> TryCopyFiles(List<string> sourceFileNames, string destDir)
        {
            if (sourceFileNames is null)
                return null;

            // A null list returns null; sources that do not exist are skipped, and each copy runs
            // inside Try, whose boolean result decides whether that source stays in the returned
            // list.
            return sourceFileNames.Where(x => File.Exists(x)).Where(x=>Ex.Try(new System.Action(() => CopyFileWithAutoRenameCopiedFile(x, destDir)))).ToList();
        }
        #endregion
    }
}
