/*
 * Reads a file char by char through a char buffer that is refilled from a StreamReader using the
 * shared code-page encoding, and supports a one-step unread and a rewind to the start.
 * CreateInstance tries paths in turn and reports failures in a message box. The static helpers
 * convert single chars between that code page and UTF-16.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Platform;
using System;
using System.IO;
using System.Text;

namespace GarneNo.Models.AnsiFile
{
  public class AnsiFileReader : ADisposable
  {
    private readonly StreamReader rAnsiStreamReader = null;
    private readonly char[] rBuffer = null;
    private int Length = 0;
    private int Position = 0;


    public AnsiFileReader(string ansiFilePath, int bufferCount = 0x10000)
    {
      ansiFilePath = new FileInfo(ansiFilePath).FullName;
      Trace.WriteLine(@"Reading ansi: " + ansiFilePath);
      rAnsiStreamReader = new StreamReader(ansiFilePath, NordazaDbCsIa.cEncodingCp1252);
      rBuffer = new char[bufferCount];
    }

    /// <summary>
    /// Serves from rBuffer while Position &lt; Length, otherwise refills it. At end of stream Read
    /// returns 0 and Length stays 0, so this call and every later call return false.
    /// </summary>
    public bool ReadChar(ref char c)
    {
      if (Position < Length)
      {
        c = rBuffer[Position++];
        return true;
      }
      if (0 >= (Length = rAnsiStreamReader.Read(rBuffer, 0, rBuffer.Length)))
      {
        return false;
      }
      Position = 0;
      return ReadChar(ref c);
    }

    /// <summary>
    /// Steps back within the current buffer only. After construction or Reset, Position is 0 and
    /// nothing happens.
    /// </summary>
    public void UnreadChar()
    {
      if (Position > 0 && Position <= Length)
      {
        Position--;
      }
    }

    /// <summary>
    /// Beginnt wieder von vorne zu lesen
    /// </summary>
    public void Reset()
    {
      Ex.Try(() =>
      {
        rAnsiStreamReader.BaseStream.Seek(0, SeekOrigin.Begin);
        // Drops the reader's own decoded buffer so that chars read before the seek are not
        // returned again.
        rAnsiStreamReader.DiscardBufferedData();
        Position = Length = 0;
      });
    }

    public void Close()
    {
      ((IDisposable)this).Dispose();
    }

    protected override void OnDisposing(bool isDisposingManagedResources)
    {
      rAnsiStreamReader?.Close();
      rAnsiStreamReader?.Dispose();
    }

    /// <summary>
    /// Returns the first path that opens. If none opens, it shows all failure messages joined by
    /// blank lines and returns null.
    /// </summary>
    public static AnsiFileReader CreateInstance(string[] ansiFilePaths, int bufferCount)
    {
      string msg = string.Empty;
      foreach (var ansiFilePath in ansiFilePaths)
      {
        try
        {
          return new AnsiFileReader(ansiFilePath, bufferCount);
        }
        catch (Exception ex)
        {
          msg += ex.GetMessage() + Environment.NewLine + Environment.NewLine;
        }
      }
      AApp.Current?.MsgBox(msg.TrimEnd());
      return null;
    }

    public static AnsiFileReader CreateInstance(string ansiFilePath, int bufferCount)
    {
      return CreateInstance(new string[] { ansiFilePath }, bufferCount);
    }

    public static char AnsiCharToUnicodeChar(int c)
    {
      return Ex.Try(() =>
      {
        // Only the low 8 bits count: 0x141 becomes byte 0x41, which gives 'A'.
        return Encoding.Unicode.GetChars(Encoding.Convert(NordazaDbCsIa.cEncodingCp1252, Encoding.Unicode, new byte[] { (byte)(c & 255) }))[0];
      }, x: '?');
    }

    public static int UnicodeCharToAnsiChar(char c)
    {
      return Ex.Try(() =>
      {
        return (char)Encoding.Convert(Encoding.Unicode, NordazaDbCsIa.cEncodingCp1252, Encoding.Unicode.GetBytes(new char[] { c }))[0];
      }, x: '?');
    }
  }
}
