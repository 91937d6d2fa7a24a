using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Platform;
using GarneNo.Models.Data;
using GarneNo.Models.Office.Util;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace GarneNo.Models.AnsiFile
{
  public class AnsiFileWriter : ADisposable
  {
    /// <summary>
    /// Writes to the full path given to the constructor and is closed only in OnDisposing.
    /// </summary>
    private readonly StreamWriter rAnsiStreamWriter = null;
    /// <summary>
    /// Counts characters written since the last flush, not bytes; Flush compares it with
    /// rBufferCount.
    /// </summary>
    private int Position = 0;

    private readonly int rBufferCount = 0;
    private string _firstFilePath = "";


    /// <summary>
    /// Opens with append set to false, so an existing file is overwritten. With the default
    /// bufferCount of 0x10000, the writer flushes after 65536 characters.
    /// </summary>
    public AnsiFileWriter(string ansiFilePath, int bufferCount = 0x10000)
    {
      ansiFilePath = new FileInfo(ansiFilePath).FullName;
      _firstFilePath = ansiFilePath;
      Trace.WriteLine(@"Writing ansi: " + ansiFilePath);
      rAnsiStreamWriter = new StreamWriter(ansiFilePath, false, NordazaDbCsIa.cEncodingCp1252);
      rBufferCount = bufferCount;
    }


    void writeChar(char c)
    {
      rAnsiStreamWriter.Write(c);
      Position++;
      Flush(rBufferCount);
    }

    void writeString(string s)
    {
      rAnsiStreamWriter.Write(s);
      Position += s.Length;
      Flush(rBufferCount);
    }

    public void WriteChar(char c)
    {
      // see http://support.microsoft.com/kb/258258/en-us
      // Use "\uNNNN" tag for a Unicode character.
      // N is a decimal value for the character in hexadecimal.NNNN is limited to the ANSI code-page values 0 through 255. 
      if (255 < c)
      {
        writeString($"\\u{Convert.ToUInt32(c)}?");
      }
      else
      {
        writeChar(c);
      }
    }

    public void WriteString(string s)
    {
      foreach (char c in s) WriteChar(c);
    }


    private bool isRtfContent(string content)
    {
      return content.StartsWith("rtf:{");
    }

    /// <summary>
    /// Embeds the picture at picturePath as an RTF \pict group. paramters "300/200" asks for width
    /// 300 and height 200; any part that isn't a number, or is below 1, means no size for that
    /// side.
    /// </summary>
    private StringBuilder createRtfPicture(string picturePath, string paramters)
    {
      int? specifiedWidth = null, specifiedHeight = null;
      if (!string.IsNullOrEmpty(paramters))
      {
        var t = paramters.Split('/').Select(x => x.Trim()).Take(2).Select(x => x.ToNumber()).Select(x => x.HasValue ? new int?((int)x) : null).Select(x => (x.HasValue && 1 > x.Value) ? null : x).ToArray();
        specifiedWidth = t.ElementAtOrDefault(0);
        specifiedHeight = t.ElementAtOrDefault(1);
      }

      Dictionary<ImageFormat, string> imgFmtDict = new Dictionary<ImageFormat, string>()
      {
        { ImageFormat.Png, @"\pngblip" },
        { ImageFormat.Jpeg, @"\jpegblip" }
      };
      // A path FileInfo rejects gives null here, which sends the lookup down the database branch.
      FileInfo picFileInfo = Ex.Try(() =>
      {
        return new FileInfo(picturePath);
      }, x: null);
      Action<Action<System.Drawing.Image, byte[]>> imgHandler = null;
      // File images are passed with a null buffer, so they are always re-encoded as JPEG below.
      if (picFileInfo?.Exists ?? false)
      {
        imgHandler = (h) =>
        {
          picFileInfo.OpenImage((img) =>
          {
            h(img, null);
          });
        };
      }
      else
      {
        // $QL reads the reference as data and refuses any but a canonical name, so no code in its subscripts runs.
        string queryResultName = AApp.Current.Du.TryQueryDb($@"S Q1=$QL(""{picturePath}""),Q1=$D(@""{picturePath}"") W:(10=Q1)!(11=Q1) $NA(@""{picturePath}"")");
        // An empty answer means the reference names no usable node, so the picture can't be built.
        if (string.IsNullOrEmpty(queryResultName))
        {
          throw MsgCode.IsInvalid.TryGetException(picturePath);
        }
        imgHandler = (h) =>
        {
          // The data is fetched only when the handler runs, and the same bytes go both to
          // Image.FromStream and to the handler as the raw buffer.
          var dbArray = new DbArray(queryResultName);
          var source = dbArray.FetchBase64Source();
          using (var ms = new MemoryStream(source))
          {
            using (var img = System.Drawing.Image.FromStream(ms))
            {
              h(img, source);
            }
          }
        };
      }

      StringBuilder rtfPictureSb = null;
      imgHandler((img, imgbuf) =>
      {
        const int maxWidth = 605, maxHeight = 950;
        // Without a requested size, a side is only shrunk, to fit 605 by 950. A requested size
        // sets the factor directly and can enlarge the image.
        double factorX = 1, factorY = 1;
        if (!specifiedWidth.HasValue)
        {
          if (img.Width > maxWidth)
          {// maximum width is about 17cm
            factorX = (double)maxWidth / img.Width;
          }
        }
        else
        {
          factorX = (double)specifiedWidth.Value / img.Width;
        }
        if (!specifiedHeight.HasValue)
        {
          if (img.Height > maxHeight)
          {// maximum height is about 27cm
            factorY = (double)maxHeight / img.Height;
          }
        }
        else
        {
          factorY = (double)specifiedHeight.Value / img.Height;
        }
        // The smaller factor wins, so the aspect ratio is kept. A 1210 by 800 image with no size
        // gives 0.5 and 1.0, so 0.5 is used: final 605 by 400, scale 50.
        factorX = factorY = Math.Min(factorX, factorY);

        int finalWidth = (int)(img.Width * factorX);
        int finalHeight = (int)(img.Height * factorY);
        int scale100x = (int)(factorX * 100);
        int scale100y = (int)(factorY * 100);
        string imgFormat = string.Empty;

        Action<System.Drawing.Image> hndlImgScale = (img1) =>
        {
          using (var ms = new MemoryStream())
          {
            img1.SaveToStream(ms, ImageFormat.Jpeg, 95, 50);
            ms.Position = 0;
            rtfPictureSb = ms.ToHexString().Insert(Environment.NewLine);
            // The scale is measured against the image actually encoded. After a resize to the
            // final size it becomes 100, and for an unresized image it equals the factor.
            scale100x = (int)(100d * finalWidth / img1.Width);
            scale100y = (int)(100d * finalHeight / img1.Height);
            imgFormat = imgFmtDict[ImageFormat.Jpeg];
          }
        };
        try
        {
          // An image that is not shrunk is embedded as-is if it is PNG or JPEG with raw bytes. If
          // 600 wide with width 1200 requested, the factor is 2 and \picscalex200 enlarges it.
          if (factorX >= 1 && factorY >= 1)
          {
            if (imgFmtDict.ContainsKey(img.RawFormat) && (imgbuf != null))
            {
              imgFormat = imgFmtDict[img.RawFormat];
              rtfPictureSb = imgbuf.ToHexString().Insert(Environment.NewLine);
            }
            else
            {
              hndlImgScale(img);
            }
          }
          else
          {
            // Shrunk images are resampled to the final pixel size before JPEG encoding, so the
            // embedded data stays small.
            using (var img1 = new System.Drawing.Bitmap(img, finalWidth, finalHeight))
            {
              hndlImgScale(img1);
            }
          }
        }
        finally
        {// see http://en.wikipedia.org/wiki/Rich_Text_Format#Pictures
          rtfPictureSb.Insert(0, @"{\pict\picscalex" + scale100x + @"\picscaley" + scale100y + imgFormat + Environment.NewLine);
        }
      });
      // Closes the \pict group opened in the header inserted above.
      rtfPictureSb.Append('}');
      return rtfPictureSb;
    }

    /// <summary>
    /// Returns rtfContent with the INCLUDEPICTURE field replaced by the picture group. It returns
    /// "" when the path is not a "^IMAGE" reference and no such file exists, which drops the whole
    /// content.
    /// </summary>
    private string handleRtfContentPicture(string rtfContent, string paramters)
    {
      const string strIncludePicture = "INCLUDEPICTURE";
      var idxIp = rtfContent.IndexOf(strIncludePicture);
      (2 < idxIp).ThrowIfFalse(() => $"Handling rtf picture: Can not find tag \"{strIncludePicture}\"");
      // The field ends at the first '}' after the tag. If none is found, IndexOf gives -1 and
      // lenPic is not positive.
      var idxClosePic = rtfContent.IndexOf('}', (idxIp + strIncludePicture.Length));
      var lenPic = (idxClosePic - idxIp);
      (0 < lenPic).ThrowIfFalse(() => $"Handling rtf picture: Can not find '}}' for tag \"{strIncludePicture}\"");
      var picPart = rtfContent.Substring(idxIp, lenPic);
      var idxQuote = picPart.IndexOf('"');
      // The quote must come after the tag name. -1 (no quote) or a quote inside the name is
      // rejected.
      if (strIncludePicture.Length >= idxQuote)
      {
        throw MsgCode.IsEmpty.TryGetException(strIncludePicture);
      }

      // The code treats this length as covering both quotes, so under 3 means an empty path. It
      // then skips the opening quote and drops two characters.
      var lenQuote = DbArray.GetDbStringLength(picPart, idxQuote, picPart.Length - idxQuote);
      if (3 > lenQuote)
      {
        throw MsgCode.IsEmpty.TryGetException(strIncludePicture);
      }
      ++idxQuote;
      lenQuote -= 2;
      var picturePath = picPart.Substring(idxQuote, lenQuote);

      StringBuilder rtfPictureSb;
      {
        if (!picturePath.StartsWith("^IMAGE") && !File.Exists(picturePath))
        {
          return "";
        }
        rtfPictureSb = createRtfPicture(picturePath, paramters);
        var prefixSb = rtfContent.Substring(0, idxIp);
        {
          var prefixTrimmedSb = rtfContent.Substring(0, idxIp).TrimEnd();
          string suffix = @"\*\fldinst {";
          // A prefix ending in the fldinst opener is cut off, and the '}' that closed the field is
          // skipped, so the braces stay balanced around the inserted picture.
          if (prefixTrimmedSb.EndsWith(suffix))
          {
            prefixSb = prefixTrimmedSb.Substring(0, prefixTrimmedSb.Length - suffix.Length);
            idxClosePic++;
          }
        }
        var postfixSb = rtfContent.Substring(idxClosePic);
        rtfPictureSb.Insert(0, prefixSb + " ");
        rtfPictureSb.Append(" ");
        rtfPictureSb.Append(postfixSb);
      }

      return rtfPictureSb.ToString();
    }

    private string tryHandleRtfContent(string rtfContent, string paramters)
    {
      // The lambda assigns the captured rtfContent. If handleRtfContentPicture does not return,
      // rtfContent keeps its input value.
      Ex.Try(() =>
      {
        rtfContent = handleRtfContentPicture(rtfContent, paramters);
      });

      return rtfContent;
    }

    private void writeRtfContent(string rtfContent, string paramters)
    {
      // Drops the four-character "rtf:" marker, leaving the content starting at its opening brace.
      rtfContent = rtfContent.Substring(4);
      int opened = 0;
      int closed = 0;
      for (int i = 0; i < rtfContent.Length; i++)
      {
        if ('{' == rtfContent[i] && !rtfContent.IsEscapedChar(i, '\\')) opened++;
        if ('}' == rtfContent[i] && !rtfContent.IsEscapedChar(i, '\\')) closed++;
      }

      // Content with INCLUDEPICTURE skips brace repair, since its field braces are rebuilt by the
      // picture handling.
      if ((opened != closed) && !rtfContent.Contains("INCLUDEPICTURE"))
      {
        rtfContent = RtfUtil.TrySolveFaultTolerance(rtfContent, true);
      }
      // Each carriage return becomes a \par control word followed by a space, so it can't merge
      // with the next letter.
      WriteString(tryHandleRtfContent(rtfContent.Replace(new KeyValuePair<char, string>('\r', @"\par ")).ToString(), paramters));
    }

    private void writeTxtContent(string txtContent)
    {
      // Backslashes and braces are escaped and line breaks become paragraphs, so "a{b}" is written
      // as "a\{b\}".
      WriteString(txtContent.Replace(
        new KeyValuePair<char, string>('\\', @"\\"),
        new KeyValuePair<char, string>('{' , @"\{" ),
        new KeyValuePair<char, string>('}' , @"\}" ),
        new KeyValuePair<char, string>('\r', @"\par "))
        .ToString());
    }

    public void WriteContent(string content, string paramters)
    {
      if (string.IsNullOrEmpty(content))
      {
        return;
      }
      if (isRtfContent(content))
      {
        writeRtfContent(content, paramters);
      }
      else
      {
        writeTxtContent(content);
      }
    }

    /// <summary>
    /// Joins the pieces first, so the "rtf:{" marker only needs to be at the start of the first
    /// non-empty piece.
    /// </summary>
    public void WriteContents(List<string> contents, string paramters)
    {
      if (contents.IsNullOrEmpty())
      {
        return;
      }
      var st = string.Join(string.Empty, contents);
      if (string.IsNullOrEmpty(st))
      {
        return;
      }
      if (isRtfContent(st))
      {
        // A piece ending in "\par" gets a space. Otherwise "x\par" followed by "y" would read as
        // the control word \pary.
        writeRtfContent(string.Join(string.Empty, contents.Select(x => x + (x.EndsWith(@"\par") ? " " : string.Empty))), paramters);
      }
      else
      {
        writeTxtContent(st);
      }
    }

    /// <summary>
    /// Flusht den Stream-Puffer, wenn der Eintragszähler groß genug ist.
    /// </summary>
    /// <param name="count">Schwellenwert, falls kleiner, wird Stream-Puffer nicht geflusht</param>
    public void Flush(int count = 1)
    {
      // Resets the counter only when it flushes, so Flush() with the default count of 1 flushes as
      // soon as anything was written.
      if (Position >= count)
      {
        rAnsiStreamWriter.Flush();
        Position = 0;
      }
    }

    /// <summary>
    /// Schließt die Textdatei
    /// </summary>
    public void Close()
    {
      ((IDisposable)this).Dispose();
      // Dispose comes first, so the copies below get the complete, flushed file.
      if (File.Exists(_firstFilePath))
      {
        string sDirNumBegin = "";
        string global = @"^ZDR(%JOB,""SAVE"",";
        sDirNumBegin = AApp.Current.Du.QueryDb($@"I $D({global}""DIR"",1)) N X S X="""" F  S X=$O({global}""DIR"",X)) Q:X=""""  W $G({global}""DIR"",X))_"",""")
                               .TrimEnd(',');
        // The two database answers are comma-joined lists read as directories and file names. An
        // empty list or a count mismatch copies nothing.
        if (string.IsNullOrEmpty(sDirNumBegin))
        {
          return;
        }
        var iDirNumBegin = sDirNumBegin.Split(',');
        string sDirNumEnd = "";

        sDirNumEnd = AApp.Current.Du.QueryDb($@"I $D({global}""NAME"",1)) N X S X="""" F  S X=$O({global}""NAME"",X)) Q:X=""""  W $G({global}""NAME"",X))_"",""")
                             .TrimEnd(',');
        if (string.IsNullOrEmpty(sDirNumEnd))
        {
          return;
        }
        var iDirNumEnd = sDirNumEnd.Split(',');
        if (iDirNumBegin.Length != iDirNumEnd.Length)
        {
          return;
        }
        for (int i = 0; i < iDirNumBegin.Length; i++)
        {
          if (!Directory.Exists(iDirNumBegin[i])) Directory.CreateDirectory(iDirNumBegin[i]);
          var fullName = Path.Combine(iDirNumBegin[i], iDirNumEnd[i]);
          // Skips the pair that names the written file itself, since copying a file onto itself
          // would fail.
          if (fullName == _firstFilePath)
          {
            continue;
          }
          File.Copy(_firstFilePath, fullName, true);
        }
      }
    }

    /// <summary>
    /// Flush and Close each run inside their own Ex.Try call, and Dispose runs after both.
    /// </summary>
    protected override void OnDisposing(bool isDisposingManagedResources)
    {
      Ex.Try(() =>
      {
        rAnsiStreamWriter.Flush();
      });
      Ex.Try(() =>
      {
        rAnsiStreamWriter.Close();
      });
      rAnsiStreamWriter.Dispose();
    }

    /// <summary>
    /// Shows the exception message and returns null instead of throwing, so callers must check for
    /// null.
    /// </summary>
    public static AnsiFileWriter CreateInstance(string ansiFilePath, int bufferCount)
    {
      try
      {
        return new AnsiFileWriter(ansiFilePath, bufferCount);
      }
      catch (Exception ex)
      {
        AApp.Current?.MsgBox(ex.Message);
      }
      return null;
    }
  }
}
