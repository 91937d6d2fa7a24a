/*
 * Runs one TWAIN scan at a time: the user picks a source from a list, the source's own UI is
 * shown, and each transferred image reaches the caller as a stream. A static ManualResetEvent
 * gates entry. Scan resets it, and it is set again when the session ends, either in Scan's finally
 * when setup stops early or in TryClose when the session's events end it. The closed handler is
 * called once in either path. ScanPdf builds on Scan by placing each image on its own PDF page and
 * handing over the document once scanning is closed.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;
using RalvaZo.WPF.Views.Windows;
using NTwain;
using NTwain.Data;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace GarneNo.Models.Data
{
    public class NTwainExt
    {
        private static readonly TWIdentity AppId;
        private static readonly ManualResetEvent Mre;

        static NTwainExt()
        {
            // Asks NTwain for the newer data source manager only when running as a 64-bit process.
            PlatformInfo.Current.PreferNewDSM = Environment.Is64BitProcess;

            AppId = TWIdentity.CreateFromAssembly(DataGroups.Image, Assembly.GetEntryAssembly());
            // Starts signalled so the first Scan does not block.
            Mre = new ManualResetEvent(true);
        }

        /// <summary>
        /// Returns as soon as the source UI is enabled. Images and the close callback arrive later
        /// through the session events. If the scan ends before that, the close callback runs first.
        /// </summary>
        public static void Scan(Action<Stream> imageStreamHandler, Action closedHandler)
        {
            // Blocks the calling thread until the previous session has ended and set the event,
            // then claims it for this session.
            Mre.WaitOne();
            Mre.Reset();
            var mre = Mre;

            try
            {
                var ts = new TwainSession(AppId);
                var session = ts;
                try
                {
                    ThrowIfError(ts.Open());
                    var sources = ts.GetSources().ToArray();

                    var pdds = sources.Select(x => x.Name).ToArray();
                    var pdd_dlg = new WinListSelector { Title = "Quelle auswählen", ItemsSource = pdds };
                    // Cancelling the list returns before any source is opened. The finally blocks
                    // then close the session, set the gate and call closedHandler. The names keep
                    // the order of sources, so SelectedIndex indexes sources directly.
                    if (!pdd_dlg.ShowDialog().GetValueOrDefault()) return;

                    ThrowIfError(ts.OpenSource(sources[pdd_dlg.SelectedIndex].Id));
                    var src = ts.CurrentSource;

                    ts.SourceDisabled += (s, e) =>
                    {
                        // The lambdas capture ts, so TryClose clearing it through ref makes any
                        // later SourceDisabled or TransferError return early, and closedHandler
                        // runs once per session.
                        TryClose(ref ts, closedHandler);
                    };
                    ts.TransferError += (s, e) =>
                    {
                        AApp.Current.MsgBox(e.Exception ?? new Exception($"{nameof(NTwain)}-TransferError: SourceStatus={e.SourceStatus},ReturnCode={e.ReturnCode}"));
                        TryClose(ref ts, closedHandler);
                    };
                    ts.DataTransferred += (s, e) =>
                    {
                        Ex.Try(() =>
                        {
                            // Images come either as native memory, read through
                            // GetNativeImageStream, or as a file path. Each stream is disposed as
                            // soon as imageStreamHandler returns, so the handler must read it
                            // synchronously.
                            if (e.NativeData != IntPtr.Zero)
                            {
                                using (var imgStream = e.GetNativeImageStream())
                                    imageStreamHandler(imgStream);
                            }
                            else if (File.Exists(e.FileDataPath))
                            {
                                using (var inputStream = new FileStream(e.FileDataPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                    imageStreamHandler(inputStream);
                            }
                            else throw MsgCode.NotFound.TryGetException("ImageData");
                        }, AApp.Current.MsgBox);
                    };
                    ThrowIfError(src.Enable(SourceEnableMode.ShowUI, true, Process.GetCurrentProcess().MainWindowHandle));

                    // Once the source UI is enabled, the event handlers own closing. Clearing
                    // these locals stops both finally blocks from closing the session or releasing
                    // the gate. Any exception before this point leaves them set, so the session is
                    // closed and the gate released.
                    session = null;
                    mre = null;
                }
                finally { session?.Close(); }
            }
            finally
            {
                if (mre != null)
                {
                    mre.Set();
                    Ex.Try(closedHandler);
                }
            }
        }

        /// <summary>
        /// Each page gets the document's default page size, and the scanned image is scaled to fit
        /// it, up or down, keeping its aspect ratio, and centred. For example, a 612×792 page and a
        /// 1224×1000 image give ratioX 2 and ratioY about 1.26. So the height becomes 500 at full
        /// width, placed 146 from the top. A scan with no pages disposes the document and passes
        /// null to pdfHandler.
        /// </summary>
        public static void ScanPdf(Action<PdfDocument> pdfHandler)
        {
            var pdfDoc = new PdfDocument();
            Scan((imgStream) =>
            {
                // pdfDoc is cleared once an empty scan closes, so later images are ignored.
                if (pdfDoc == null) return;

                var page = pdfDoc.AddPage();
                using (var gfx = XGraphics.FromPdfPage(page))
                using (var img = XImage.FromStream(imgStream))
                {
                    var pageSize = new XSize(page.Width, page.Height);
                    var pageImgSize = pageSize;
                    {
                        var ratioX = img.Size.Width / pageImgSize.Width;
                        var ratioY = img.Size.Height / pageImgSize.Height;

                        if (ratioX > ratioY)
                            pageImgSize.Height = img.Size.Height / ratioX;
                        else
                            pageImgSize.Width = img.Size.Width / ratioY;
                    }
                    gfx.DrawImage(img, new XRect(new XPoint((pageSize.Width - pageImgSize.Width) / 2, (pageSize.Height - pageImgSize.Height) / 2), pageImgSize));
                }
            }, () =>
            {
                if (pdfDoc == null) return;

                if (1 > pdfDoc.PageCount)
                {
                    pdfDoc.Dispose();
                    pdfDoc = null;
                }
                pdfHandler(pdfDoc);
            });
        }

        private static void TryClose(ref TwainSession ts, Action closedHandler)
        {
            if (ts == null) return;
            var t = ts;
            ts = null;

            Ex.Try(() =>
            {
                // In TWAIN, state 4 and above means a source is open, so the source is closed
                // before the session.
                if (4 <= t.State)
                    t.CurrentSource?.Close();
            });
            Ex.Try(() => t.Close(), ReturnCode.Success);
            // Releases the gate before closedHandler runs, so the handler can start another Scan
            // without blocking.
            Mre.Set();
            Ex.Try(closedHandler);
        }

        private static void ThrowIfError(ReturnCode rc)
        {
            // Turns any non-success TWAIN return code into an EnumException, so Scan's finally
            // blocks can clean up.
            if (rc != ReturnCode.Success) throw new EnumException<ReturnCode>(rc, "NTwainReturnCode");
        }
    }
}
