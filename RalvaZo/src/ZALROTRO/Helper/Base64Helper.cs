/*
 * Converts between Base64 text and bytes, and writes decoded Base64 to a file.
 */
using System;
using System.IO;

namespace ZALROTRO.Helper
{
    public static class Base64Helper
    {
        public static byte[] GetBinaryValueFromB64(string b64)
        {
            return Convert.FromBase64String(b64);
        }

        public static void CreateFileFromBase64String(string b64, string path, string filename, string fileExtension = ".pdf")
        {
            if (string.IsNullOrEmpty(b64) || string.IsNullOrEmpty(path))
            {
                return;
            }

            // "hh" is the 12-hour clock with no AM/PM marker.
            filename = string.IsNullOrEmpty(filename) ? DateTime.Now.ToString("dd.MM.yyyy hh-mm-ss") : filename;
            Directory.CreateDirectory(path);
            // Joined with a backslash. For example, path "C:\out" and filename "a" give
            // "C:\out\a.pdf". WriteAllBytes overwrites an existing file, and invalid Base64 throws
            // FormatException.
            path = path + "\\" + filename + fileExtension;
            File.WriteAllBytes(path, GetBinaryValueFromB64(b64));
        }

        public static string GetBase64StringFromByteArray(byte[] data)
        {
            return Convert.ToBase64String(data);
        }
    }
}
