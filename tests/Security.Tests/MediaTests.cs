/*
 * Tests for media handling: camera frames and node settings, PDF cover rendering, picked sound
 * files, saved video settings, and RTF files that embed database pictures. A temporary directory
 * is created for each test instance and deleted with its contents in Dispose, and F builds paths
 * inside it. NewApp kills the image, sound and ^ZDR globals, logs in, and sets the client-101
 * locals that the database-backed tests need. The other tests depend on an attached camera, the
 * PDF renderer or the current user's registry rather than on the server.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using AForge.Video.DirectShow;
using GarneNo.Models.AnsiFile;
using GarneNo.Models.Data;
using GarneNo.Models.Media;
using GarneNo.Models.Media.IDS;
using GarneNo.Models.Platform;
using GarneNo.ViewModels.Views;
using Microsoft.Win32;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using peak.core.nodes;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using Xunit;

namespace Security.Tests
{
    [Collection("db")]
    public class MediaTests : IDisposable
    {
        private readonly NordazaServer rServer;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own directory.
        /// </summary>
        private readonly string rDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid().ToString("N"))).FullName;
        public MediaTests(NordazaServer server) { rServer = server; }
        public void Dispose() => Directory.Delete(rDir, true);

        /// <summary>A session in client 101 as after a client login (%DL, %MI, %JOB).</summary>
        private TestApp NewApp()
        {
            // Killing the media globals first keeps a value stored by an earlier test from
            // satisfying a later fetch.
            rServer.M("K ^IMAGE,^SOUND,^ZDR", "TAF");
            var du = new NordazaDbUsage(false);
            var app = new TestApp(du);
            du.LoginDb(rServer.Info());
            // %JOB set to $J supplies the subscript of the ^ZDR(%JOB,...) nodes that the RTF test
            // writes.
            du.QueryDb("S %DL=$C(167),%MI=101,%JOB=$J");
            return app;
        }

        private string F(string name) => Path.Combine(rDir, name);

        [DbFact]
        public void CameraSnapshotIsStoredScaledAsDbImage()
        {
            Bitmap frame = null;
            // Uses the first video input device found, so the test needs a camera attached.
            var cam = new VideoCaptureDevice(new FilterInfoCollection(FilterCategory.VideoInputDevice)[0].MonikerString);
            using (var taken = new ManualResetEventSlim())
            {
                // The frame is copied inside the handler, and later frames are ignored once one
                // has been kept.
                cam.NewFrame += (s, e) => { if (frame == null) { frame = new Bitmap(e.Frame); taken.Set(); } };
                cam.Start();
                Assert.True(taken.Wait(5000));
                cam.Stop();
            }
            using (var app = NewApp())
            using (frame)
            {
                var image = new DbImage("CAM/a/b/c/\"C1\"", false);
                image.Base64Data.RelatedFilePath.Value = F("cam.bmp");
                frame.Save(F("cam.bmp"), ImageFormat.Bmp);
                // The related path names the file just saved, and SaveIfValid stores that file as
                // the database image.
                image.SaveIfValid(new FileInfo(F("cam.bmp")));

                // Over 15000 bytes: stored as JPEG scaled to about 80*80*12 pixels.
                using (var stored = Image.FromStream(new MemoryStream(new DbImageArray(new[] { "\"C1\"" }).FetchBase64Source())))
                {
                    Assert.Equal(ImageFormat.Jpeg, stored.RawFormat);
                    // 80*80*12 is 76800 pixels, which at 4:3 is exactly 320 by 240.
                    Assert.Equal(new Size(320, 240), stored.Size);
                }
            }
        }

        [Fact]
        public void PeakSettingSkipsLockedNodesAndRefusesOtherTypes()
        {
            // Opens the first camera with control access and takes the first node map of its
            // remote device.
            var nm = PeakCameraExt.GetCameraInfos()[0].OpenDevice(peak.core.DeviceAccessType.Control).RemoteDevice().NodeMaps()[0];
            try
            {
                // The string overload sets the exposure time to 20000 while auto exposure is still
                // off.
                nm.SetValue("ExposureTime", "20000");
                nm.SetValue("ExposureAuto", "Continuous");
                // exposure time is locked while ExposureAuto is not "Off"
                nm.SetValue("ExposureTime", 30000);
                // The locked node keeps its earlier value: SetValue skipped it without throwing.
                Assert.Equal(20000, nm.FindNode<FloatNode>("ExposureTime").Value());
                // SetValue does not handle this node's type and throws NotSupportedException.
                Assert.Throws<NotSupportedException>(() => nm.SetValue("UserSetLoad", 1));
            }
            finally
            {
                // Auto exposure is switched off and the library closed even when an assertion
                // fails.
                nm.SetValue("ExposureAuto", "Off");
                peak.Library.Close();
            }
        }

        [Fact]
        public void PdfCoverIsFirstPageRenderedByPdfium()
        {
            var pdf = new MemoryStream();
            using (var doc = new PdfDocument())
            {
                var page = doc.AddPage();
                // The first page is 200 by 100 points with a black square over its left half, and
                // an empty second page follows, so the render must pick page 0.
                page.Width = XUnit.FromPoint(200);
                page.Height = XUnit.FromPoint(100);
                using (var gfx = XGraphics.FromPdfPage(page))
                    gfx.DrawRectangle(XBrushes.Black, 0, 0, 100, 100);
                doc.AddPage();
                doc.Save(pdf);
            }
            // The bitmap comes out 200 by 100 for a 200 by 100 point page, which puts (50,50) in
            // the black square and (150,50) in the white half.
            using (var cover = pdf.ToArray().GetPdfPageImageAt(0))
            {
                Assert.Equal(new Size(200, 100), cover.Size);
                Assert.Equal(Color.Black.ToArgb(), cover.GetPixel(50, 50).ToArgb());
                Assert.Equal(Color.White.ToArgb(), cover.GetPixel(150, 50).ToArgb());
            }
            var ex = Assert.Throws<EnumException<PdfiumError>>(() => Encoding.ASCII.GetBytes("kein PDF").GetPdfPageImageAt());
            // Bytes that are not a PDF make the renderer fail with Format, which the exception
            // carries as its HResult.
            Assert.Equal(PdfiumError.Format, ex.HResult);
        }

        [DbFact]
        public void PickedMp3IsStoredAndFetched()
        {
            using (var app = NewApp())
            {
                // three silent MPEG-1 layer III frames (128 kbit/s, 44.1 kHz, 417 bytes each)
                var mp3 = Enumerable.Range(0, 3).SelectMany(_ => new byte[] { 0xFF, 0xFB, 0x90, 0x00 }.Concat(new byte[413])).ToArray();
                File.WriteAllBytes(F("ton.mp3"), mp3);
                var picker = new VmSoundPicker("SND/a/b/c/\"S1\"");
                // what the (WPF) file dialog hands over
                typeof(VmSoundPicker).GetProperty(nameof(VmSoundPicker.SelectedFilePath)).SetValue(picker, F("ton.mp3"));
                picker.Base64Data.RelatedFilePath.Value = F("lokal.mp3");
                // Save stores the picked file in the database and also writes it to the related
                // file path.
                picker.Save();
                Assert.Equal(mp3, File.ReadAllBytes(F("lokal.mp3")));

                // A second picker on the same node gets only a related path, and the stored sound
                // is written to that file as soon as the path is set.
                var other = new VmSoundPicker("SND/a/b/c/\"S1\"");
                other.Base64Data.RelatedFilePath.Value = F("anderer.mp3");
                Assert.Equal(mp3, File.ReadAllBytes(F("anderer.mp3")));
            }
        }

        [Fact]
        public void VideoSettingBatchesChangesAndIsStoredEncrypted()
        {
            var name = "Test" + Guid.NewGuid().ToString("N");
            var batches = new List<string[]>();
            var focus = new CheckBoxVideoSetting("AutoFocus", false);
            var gain = new ComboBoxVideoSetting("GainAuto", new[] { "Off", "Once" }, "Off");
            using (var updated = new ManualResetEventSlim())
            {
                var setting = new VideoSetting(name, n => { batches.Add(n); updated.Set(); }) { new VideoSettingTab("Focus") { focus, gain } };
                // AutoFocus toggles three times and GainAuto changes once, yet the callback
                // receives a single batch that names each setting once.
                focus.IsChecked = true;
                gain.SelectedItem = "Once";
                focus.IsChecked = false;
                focus.IsChecked = true;
                // The batch callback runs later, so the test waits on the event.
                Assert.True(updated.Wait(5000));
                Assert.Equal(new[] { "AutoFocus", "GainAuto" }, batches.Single());
                setting.SaveCfg();
            }
            var key = $@"Software\NORDAZA-Software GmbH\NORDAZA\Client\Camera\{name}";
            try
            {
                // The stored Config text must not contain a setting name in plain form, while
                // LoadCfg reads both values back.
                Assert.DoesNotContain("AutoFocus", (string)Registry.CurrentUser.OpenSubKey(key).GetValue("Config"));
                Assert.Equal(new[] { "AutoFocus=True", "GainAuto=Once" }, VideoSetting.LoadCfg(name).Select(x => x.Name + "=" + x.Value));
            }
            finally
            {
                // The key name carries a fresh GUID for each run and is deleted even when an
                // assertion fails.
                Registry.CurrentUser.DeleteSubKeyTree(key);
            }
        }

        [DbFact]
        public void RtfWithDatabasePictureIsWrittenAndReadBack()
        {
            using (var app = NewApp())
            {
                // a 1x1 PNG
                var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4z8DwHwAFAAH/iZk9HQAAAABJRU5ErkJggg==");
                // The picture is stored under client 101 as node R1, which the INCLUDEPICTURE
                // field below names.
                new DbImageArray(new[] { "\"R1\"" }).StoreBase64Source(png);
                // With a save directory and file name set under ^ZDR(%JOB,"SAVE"), the written
                // file also turns up in that directory, checked byte for byte below.
                app.Du.QueryDb($"S ^ZDR(%JOB,\"SAVE\",\"DIR\",1)=\"{F("kopie")}\",^ZDR(%JOB,\"SAVE\",\"NAME\",1)=\"brief.rtf\"");

                var writer = new AnsiFileWriter(F("brief.rtf"));
                writer.WriteContent("Größe {€}\r", null);
                // With the rtf: prefix the text is kept as RTF, except that the INCLUDEPICTURE
                // field instruction is replaced by the stored picture as a \pict group in hex,
                // with lines broken by Environment.NewLine.
                writer.WriteContent("rtf:{\\b Anlage:} {\\field{\\*\\fldinst {INCLUDEPICTURE \"^IMAGE(101,\"\"R1\"\")\"}}} Ende", null);
                writer.Close();

                var text = new StringBuilder();
                var reader = new AnsiFileReader(F("brief.rtf"));
                // ReadChar fills c and returns false at the end; the space is only a starting
                // value.
                for (var c = ' '; reader.ReadChar(ref c);)
                    text.Append(c);
                reader.Close();
                var nl = Environment.NewLine;
                Assert.Equal("Größe \\{\\u8364?\\}\\par {\\b Anlage:} {\\field{ {\\pict\\picscalex100\\picscaley100\\pngblip" + nl
                    + "89504e470d0a1a0a0000000d49484452000000010000000108060000001f15c4890000000d49444154789c63f8cfc0f01f00050001ff89993d1d000000004945" + nl
                    + "4e44ae426082} }} Ende", text.ToString());
                Assert.Equal(File.ReadAllBytes(F("brief.rtf")), File.ReadAllBytes(F("kopie/brief.rtf")));

                // A picture reference with code in its subscripts is refused before that code runs.
                writer = new AnsiFileWriter(F("zwei.rtf"));
                writer.WriteContent("rtf:{\\field{\\*\\fldinst {INCLUDEPICTURE \"^IMAGE(101,$I(^NZHIT))\"}}}", null);
                writer.Close();
                Assert.Equal("0", app.Du.QueryDb("W $D(^NZHIT)"));
            }
        }
    }
}
