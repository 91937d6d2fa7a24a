/*
 * Writes text encoded as code page 1252 to a file, replacing any existing content. It flushes the
 * StreamWriter once the number of chars written since the last flush reaches the buffer count
 * given at construction. Closing or disposing flushes and closes the writer. The factory shows the
 * constructor's error message and returns null when the file cannot be opened.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Platform;
using System;
using System.IO;

namespace RalvaZo.Models.AnsiFile
{
    public class AnsiFileWriter : ADisposable
    {
        private readonly StreamWriter rAnsiStreamWriter;
        private readonly int rBufferCount;
        /// <summary>
        /// Chars written since the last flush; strings are counted by their length, not by their
        /// encoded bytes.
        /// </summary>
        private int Position;
        public AnsiFileWriter(string ansiFilePath, int bufferCount = 65536)
        {
            ansiFilePath = new FileInfo(ansiFilePath).FullName;
            Trace.WriteLine("Writing ansi: " + ansiFilePath);
            rAnsiStreamWriter = new StreamWriter(ansiFilePath, false, NordazaDbCsIa.cEncodingCp1252);
            rBufferCount = bufferCount;
        }

        public void WriteChar(char c)
        {
            rAnsiStreamWriter.Write(c); Position++;
            Flush(rBufferCount);
        }

        public void WriteString(string s)
        {
            rAnsiStreamWriter.Write(s); Position += s.Length;
            Flush(rBufferCount);
        }

        /// <summary>
        /// Flushes only when at least count chars are pending; with the default of 1 it flushes
        /// whenever anything was written, whereas WriteChar with a 65536 count flushes only on the
        /// 65536th pending char.
        /// </summary>
        public void Flush(int count = 1) { if (Position >= count) { rAnsiStreamWriter.Flush(); Position = 0; } }
        public void Close() => Dispose();


        protected override void OnDisposing(bool disposingManagedResources)
        {
            Ex.Try(delegate () { rAnsiStreamWriter.Flush(); });
            Ex.Try(delegate () { rAnsiStreamWriter.Close(); });
            rAnsiStreamWriter.Dispose();
        }

        public static AnsiFileWriter CreateInstance(string ansiFilePath, int bufferCount)
        {
            try { return new AnsiFileWriter(ansiFilePath, bufferCount); }
            catch (Exception ex)          
            {
                AApp.Current?.MsgBox(ex.Message, MsgLevel.Error);
            }
            return null;
        }
    }
}
