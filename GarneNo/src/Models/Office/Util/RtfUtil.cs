/*
 * Repairs RTF text that holds more than one {\rtf1 header by loading it into a WPF FlowDocument
 * and saving it again as RTF. SolveFaultTolerance gives null for non-RTF input and, unless forced,
 * when no second header is found. TrySolveFaultTolerance falls back to the input text.
 * TrySolveFaultToleranceForPreview writes a forced repair to a new temp file and falls back to the
 * source path.
 */
using RalvaZo.Models;
using RalvaZo.Models.Database;
using RalvaZo.Models.Utils;
using GarneNo.Models.Platform;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;

namespace GarneNo.Models.Office.Util
{
    public sealed class RtfUtil
	{
		public static string SolveFaultTolerance(string rtf, bool force = false)
		{
			const string
				startMarker = @"{\rtf1"
				;
			if (rtf?.StartsWith(startMarker) != true) return null;
			if (!force)
			{
				bool hasTolerence = false;
				// Searches from just past the first header; "{\rtf1 a}{\rtf1 b}" finds the second
				// header at index 9.
				for (int i = startMarker.Length; i < rtf.Length; ++i)
				{
					var chars = rtf.Skip(i).Take(startMarker.Length);
					if (chars.SequenceEqual(startMarker))
					{
						hasTolerence = true;
						break;
					}
				}
				if (!hasTolerence) return null;
			}
			string outRtf = null;
			FlowDocument doc = new FlowDocument();
			using (var stream = new MemoryStream())
			{
				using (var writer = new StreamWriter(stream))
				{
					writer.Write(rtf);
					writer.Flush();
					// Rewinds the stream so Load reads what was just written.
					stream.Position = 0;
					TextRange tr = new TextRange(doc.ContentStart, doc.ContentEnd);
					tr.Load(stream, DataFormats.Rtf);
					// A fresh range spans the loaded content; the saved bytes are decoded with
					// cEncodingCp1252.
					tr = new TextRange(doc.ContentStart, doc.ContentEnd);
					using (var stream2 = new MemoryStream())
					{
						tr.Save(stream2, DataFormats.Rtf);
						outRtf = NordazaDbCsIa.cEncodingCp1252.GetString(stream2.ToArray());
					}
				}
			}
			return outRtf;
		}

		public static string TrySolveFaultTolerance(string rtf, bool force = false) => Ex.Try(() => SolveFaultTolerance(rtf, force), null, null) ?? rtf;

		public static string TrySolveFaultToleranceForPreview(string rtfPath)
		{
			string outRtfFile = FileUtil.GenNonexistFileName(Env.DirTemp, prefix: "preview", suffix: ".rtf");
			if (!Ex.Try(() => File.WriteAllText(outRtfFile, SolveFaultTolerance(File.ReadAllText(rtfPath, Encoding.GetEncoding(1252)), force: true))))
			{
				return rtfPath;
			}
			return outRtfFile;
		}
	}
}
