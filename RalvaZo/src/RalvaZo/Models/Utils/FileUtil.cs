using RalvaZo.Models.Data;
using System;
using System.IO;

namespace RalvaZo.Models.Utils
{
    public static class FileUtil
    {
        /// <summary>
        /// The directory of the running program, where the icon sets are kept.
        /// </summary>
        public static DirectoryInfo GetDirectory() => new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// Throws FileNotFound unless <paramref name="fileName"/> (a name or a path relative to it) exists in <paramref name="dir"/>.
        /// </summary>
        public static FileInfo FindFileInDir(string fileName, DirectoryInfo dir)
        {
            var fi = new FileInfo(Path.Combine(dir.FullName, fileName));
            if (!fi.Exists) throw MsgCode.FileNotFound.TryGetException(fi.FullName);
            return fi;
        }

        public static string FindFileInExeDir(string fileName) => FindFileInDir(fileName, GetDirectory()).FullName;

        /// <summary>
        /// The first "prefix{n}suffix" (n = 1, 2, ...) that does not exist in <paramref name="dir"/>; the directory is created.
        /// </summary>
        public static string GenNonexistFileName(string dir, string prefix = null, string suffix = null)
        {
            Directory.CreateDirectory(dir);
            for (int i = 1; ; i++)
            {
                var fn = Path.Combine(dir, prefix + i + suffix);
                if (!File.Exists(fn) && !Directory.Exists(fn)) return fn;
            }
        }

        public static string GetRandomFileName(string dir, string ext)
        {
            Directory.CreateDirectory(dir);
            ext = string.IsNullOrEmpty(ext) ? string.Empty : "." + ext.TrimStart('.');
            return Path.Combine(dir, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ext);
        }

        /// <summary>
        /// A DirectoryInfo for an existing directory or a path ending with a separator, else a FileInfo.
        /// </summary>
        public static FileSystemInfo ParseFileName(this string fileName)
        {
            var path = Path.GetFullPath(fileName);
            if (Directory.Exists(path) || fileName.EndsWith(Path.DirectorySeparatorChar.ToString()) || fileName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                return new DirectoryInfo(path);
            return new FileInfo(path);
        }
    }
}
