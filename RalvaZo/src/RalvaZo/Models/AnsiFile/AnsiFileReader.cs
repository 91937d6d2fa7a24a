/*
 * Reads a text file decoded as code page 1252 one character at a time. It refills a char array in
 * blocks from a StreamReader, so callers can step forward, back up by one or rewind to the start.
 * The static factory tries a list of paths in turn and returns the first reader that opens; when
 * none opens, it shows every collected error in one message box. Two static helpers convert single
 * characters between that code page and UTF-16, falling back to '?' when conversion throws.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Platform;

using System;
using System.IO;
using System.Text;

namespace RalvaZo.Models.AnsiFile
{
    public class AnsiFileReader : ADisposable
    {
        private readonly StreamReader rAnsiStreamReader;
        private readonly char[] rBuffer;
        /// <summary>
        /// Length is the count of valid chars last read into rBuffer, and Position is the index of
        /// the next one to hand out; Reset zeroes both so that the next ReadChar refills.
        /// </summary>
        private int Length, Position;

        public AnsiFileReader(string ansiFilePath, int bufferCount = 65536)
        {
            ansiFilePath = new FileInfo(ansiFilePath).FullName;
            Trace.WriteLine("Reading ansi: " + ansiFilePath);
            rAnsiStreamReader = new StreamReader(ansiFilePath, NordazaDbCsIa.cEncodingCp1252);
            rBuffer = new char[bufferCount];
        }

        /// <summary>
        /// Hands out buffered chars until Position reaches Length, then refills the whole buffer
        /// and recurses once to return its first char; at end of file it returns false and leaves c
        /// unchanged.
        /// </summary>
        public bool ReadChar(ref char c)
        {
            if (Position < Length)
            {
                c = rBuffer[Position++];
                return true;
            }
            Length = rAnsiStreamReader.Read(rBuffer, 0, rBuffer.Length);
            if (Length < 1)
            {
                return false;
            }
            Position = 0;
            return ReadChar(ref c);
        }

        /// <summary>
        /// Steps back only within the current block: at Position 0, including right after a refill,
        /// the call does nothing.
        /// </summary>
        public void UnreadChar()
        {
            if (Position > 0 && Position <= Length)
            {
                Position--;
            }
        }

        public void Reset() => Ex.Try(delegate () {
            rAnsiStreamReader.BaseStream.Seek(0, SeekOrigin.Begin);
            rAnsiStreamReader.DiscardBufferedData();
            Position = 0; Length = 0;
        });

        public void Close() => Dispose();

        protected override void OnDisposing(bool disposingManagedResources)
        {
            rAnsiStreamReader?.Close();
            rAnsiStreamReader?.Dispose();
        }

        /// <summary>
        /// Stops at the first path whose constructor succeeds; each failure message is appended
        /// with a blank line after it, and if every path fails the joined text is shown and null is
        /// returned.
        /// </summary>
        public static AnsiFileReader CreateInstance(string[] ansiFilePaths, int bufferCount)
        {
            string failInfo = string.Empty; AnsiFileReader ansiFileReader;
            foreach (string ansiFilePath in ansiFilePaths)
            {
                try { ansiFileReader = new AnsiFileReader(ansiFilePath, bufferCount); return ansiFileReader; }
                catch (Exception ex)
                {
                    failInfo += ex.Message + "\n\n";
                }
            }
            AApp.Current?.MsgBox(failInfo.TrimEnd(), MsgLevel.Error);
            return null;
        }

        public static AnsiFileReader CreateInstance(string ansiFilePath, int bufferCount) => CreateInstance(new string[] { ansiFilePath }, bufferCount);
        /// <summary>
        /// Only the low byte of c is converted, so 0x1C1 is treated as 0xC1.
        /// </summary>
        public static char AnsiCharToUnicodeChar(int c) => Ex.Try(delegate () { return Encoding.Unicode.GetChars(Encoding.Convert(NordazaDbCsIa.cEncodingCp1252, Encoding.Unicode, new byte[] { (byte)(c & 0xff) }))[0]; }, '?');
        /// <summary>
        /// Takes the first byte of the converted result; if the conversion throws, the code of '?'
        /// is returned instead.
        /// </summary>
        public static int UnicodeCharToAnsiChar(char c) => Ex.Try(delegate () { return (int)Encoding.Convert(Encoding.Unicode, NordazaDbCsIa.cEncodingCp1252, Encoding.Unicode.GetBytes(new char[] { c }))[0]; }, '?');

    }
}
