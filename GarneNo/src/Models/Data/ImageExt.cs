/*
 * Converts images between GDI+ (System.Drawing) and WPF (BitmapSource/BitmapImage), copies and
 * rescales bitmaps, encodes them to bytes or streams, and renders one PDF page to a Bitmap through
 * PDFium. File loading goes through OpenImage, which keeps the source stream and Image alive only
 * while the callback runs. For that reason GetBitmapImage and GetBitmap(FileInfo) copy or convert
 * the image inside the callback and hand the result out through a captured local. The screen DPI
 * read once in the static constructor is the target that AdjustDpi compares images against.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.WPF.Models.Data;
using GarneNo.Models.Platform;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarneNo.Models.Data
{
    public static class ImageExt
    {
        /// <summary>
        /// Start at 96 and keep that value if the static constructor cannot query a device context;
        /// otherwise they hold the DPI of the screen's desktop context.
        /// </summary>
        public static readonly float GraphicsDpiX = 96, GraphicsDpiY = 96;
        private static readonly float GraphicsDpiDeviation = 2;

        /// <summary>
        /// Graphics.FromHwnd(IntPtr.Zero) gives a context for the whole screen, so DpiX/DpiY are
        /// the display's DPI; any exception leaves the 96 defaults.
        /// </summary>
        static ImageExt()
        {
            try
            {
                using (var gr = Graphics.FromHwnd(IntPtr.Zero))
                {
                    GraphicsDpiX = gr.DpiX;
                    GraphicsDpiY = gr.DpiY;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Rescales only if either axis differs from the screen DPI by 2 or more; both axes must
        /// fall inside the tolerance for the original to come back. For example, a 72 DPI image on
        /// a 96 DPI screen differs by 24 and goes to ChangeDpi, while a 96.5 DPI image is returned
        /// unchanged.
        /// </summary>
        public static BitmapSource AdjustDpi(this BitmapSource bmpSrc)
        {
            if (GraphicsDpiDeviation > Math.Abs(GraphicsDpiX - bmpSrc.DpiX) &&
                GraphicsDpiDeviation > Math.Abs(GraphicsDpiY - bmpSrc.DpiY))
                return bmpSrc;
            return bmpSrc.ChangeDpi(GraphicsDpiX, GraphicsDpiY);
        }

        public static BitmapSource TryAdjustDpi(this BitmapSource bmpSrc)
        {
            return Ex.Try(() => bmpSrc.AdjustDpi(), bmpSrc);
        }

        public static BitmapImage ToBitmapImage(this Stream imgStream)
        {
            var bitmap = new BitmapImage();

            bitmap.BeginInit();
            // OnLoad decodes the whole image during EndInit, so the caller may dispose the stream
            // as soon as this returns, which ToBitmapImage(Image) does. The stream must already be
            // positioned at the image data.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = imgStream;
            bitmap.EndInit();

            return bitmap;
        }

        /// <summary>
        /// Round-trips through an in-memory BMP. The Seek rewinds the stream so the decoder reads
        /// from the first byte rather than from the end left by Save.
        /// </summary>
        public static BitmapImage ToBitmapImage(this Image img)
        {
            using (var imgStream = new MemoryStream())
            {
                img.Save(imgStream, ImageFormat.Bmp);
                imgStream.Seek(0, SeekOrigin.Begin);
                return imgStream.ToBitmapImage();
            }
        }

        public static byte[] GetBytes(this Image img, ImageFormat imgFormat)
        {
            using (var imgStream = new MemoryStream())
            {
                img.Save(imgStream, imgFormat);
                imgStream.Seek(0, SeekOrigin.Begin);
                return imgStream.ToArray();
            }
        }

        /// <summary>
        /// Holds Lockers.LargeMemory for the whole decode and callback, so calls through here run
        /// one at a time. FileShare.ReadWrite lets the file open even while another process has it
        /// open for writing. The Image is disposed when the handler returns, so the handler must
        /// copy out anything it keeps. A null handler only opens and decodes the file.
        /// </summary>
        public static void OpenImage(this FileInfo fi, Action<Image> imageHandler)
        {
            lock (Lockers.LargeMemory)
            using (var imgStream = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var src = Image.FromStream(imgStream))
                imageHandler?.Invoke(src);
        }

        public static BitmapImage GetBitmapImage(this FileInfo fi)
        {
            BitmapImage bmpimg = null;
            fi.OpenImage((img) => bmpimg = img.ToBitmapImage());
            return bmpimg;
        }

        /// <summary>
        /// Omitted width or height falls back to the source's own size. The whole source is
        /// stretched into the target without keeping the aspect ratio, so Copy(100×50 image, w: 48)
        /// yields 48×50. Source resolution is carried over.
        /// </summary>
        public static Bitmap Copy(this Image srcImage, int? w = null, int? h = null)
        {
            const int x = 0;
            const int y = 0;
            var destRect = new Rectangle(x, y, w ?? srcImage.Width, h ?? srcImage.Height);
            var destImage = new Bitmap(destRect.Width, destRect.Height);
            destImage.SetResolution(srcImage.HorizontalResolution, srcImage.VerticalResolution);
            using (var gr = Graphics.FromImage(destImage))
            {
                // SourceCopy overwrites destination pixels instead of blending with the new
                // bitmap's transparent background.
                gr.CompositingMode = CompositingMode.SourceCopy;
                gr.CompositingQuality = CompositingQuality.HighQuality;
                gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gr.SmoothingMode = SmoothingMode.HighQuality;
                gr.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    // Mirrors the image beyond its edges, so bicubic sampling at the border reads
                    // real pixels instead of blending in empty ones.
                    wrapMode.SetWrapMode(WrapMode.TileFlipXY);

                    gr.DrawImage(srcImage, destRect, 0, 0, srcImage.Width, srcImage.Height,
                        GraphicsUnit.Pixel, wrapMode);
                }
            }
            return destImage;
        }

        public static Bitmap GetBitmap(this FileInfo fi, int? w = null, int? h = null)
        {
            Bitmap bmp = null;
            fi.OpenImage((img) => bmp = img.Copy(w, h));
            return bmp;
        }

        /// <summary>
        /// Always produces a 32bpp premultiplied ARGB Bitmap. Bits are locked write-only and
        /// unlocked in finally even if the copy throws.
        /// </summary>
        public static Bitmap GetBitmap(this BitmapSource bmpSrc)
        {
            var bitmap = new Bitmap(bmpSrc.PixelWidth, bmpSrc.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            var data = bitmap.LockBits(new Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            try
            {
                // Int32Rect.Empty copies the whole source, and the buffer size is Height × Stride
                // of the locked target. Pixel bytes are copied as-is, with no format conversion.
                bmpSrc.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }

        /// <summary>
        /// The created BitmapSource is labelled Bgra32 and takes its DPI from the Bitmap's
        /// resolution.
        /// </summary>
        public static BitmapSource GetBitmapSource(this Bitmap bitmap)
        {
            var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);

            try
            {
                // BitmapSource.Create copies from the pointer, which is why the bits can be
                // unlocked in the finally after the return value is built.
                return BitmapSource.Create(data.Width, data.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution, PixelFormats.Bgra32, null, data.Scan0, data.Stride * data.Height, data.Stride);
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }

        /// <summary>
        /// Passes the pixel-size limit to GetLimitedBitmapImage and turns its result into a GDI+
        /// Bitmap through GetBitmap(BitmapSource).
        /// </summary>
        public static Bitmap GetLimitedBitmap(this FileInfo fi, System.Drawing.Size limitedPixelSize)
        {
            return fi.GetLimitedBitmapImage(limitedPixelSize).GetBitmap();
        }

        /// <summary>
        /// Builds a WPF image from the icon's handle at the icon's full size (Int32Rect.Empty) with
        /// default size options.
        /// </summary>
        public static ImageSource GetImageSource(this Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        // Code Example to work around the Custom JPEG Compression Level issue (Bitmap.Save())
        public static void SaveToStream(this Image img, System.IO.Stream s, ImageFormat imgfmt,
            long quality = 95L, long compression = 50L)
        {
            // First throws InvalidOperationException when no installed encoder matches the
            // format's Guid. Both quality and compression go to that encoder in a two-entry
            // parameter set.
            var imgCodec = ImageCodecInfo.GetImageEncoders().First(x => x.FormatID == imgfmt.Guid);
            var imgEncoderQ = new EncoderParameter(Encoder.Quality, quality);
            var imgEncoderC = new EncoderParameter(Encoder.Compression, compression);
            var imgEncoderParams = new EncoderParameters(2);
            imgEncoderParams.Param[0] = imgEncoderQ;
            imgEncoderParams.Param[1] = imgEncoderC;
            img.Save(s, imgCodec, imgEncoderParams);
        }

        /// <summary>
        /// The page is rendered at one pixel per PDF point onto white. Every native resource is
        /// released in reverse order of acquisition: page, PDFium bitmap, locked bits, document,
        /// library reference, then the pin.
        /// </summary>
        public static Bitmap GetPdfPageImageAt(this byte[] pdfData, int pageIndex = 0)
        {
            // Serializes PDFium use in this method. Because string literals are interned, any code
            // locking the same literal text shares this lock.
            lock ("pdfium.dll")
            {
                Pdfium.FPDF_AddRef();
                // PDFium reads the buffer until the document is closed, so it must not move.
                var pin = GCHandle.Alloc(pdfData, GCHandleType.Pinned);
                try
                {
                    var doc = Pdfium.FPDF_LoadMemDocument(pin.AddrOfPinnedObject(), pdfData.Length, string.Empty);
                    if (IntPtr.Zero == doc) Pdfium.ThrowLastError();
                    try
                    {
                        // get page width and height
                        double doubleWidth = 0, doubleHeight = 0;
                        Pdfium.FPDF_GetPageSizeByIndex(doc, pageIndex, out doubleWidth, out doubleHeight);
                        // Page sizes in points are truncated, so 595.3 × 841.9 becomes a 595 × 841
                        // bitmap.
                        var width = (int)doubleWidth;
                        var height = (int)doubleHeight;

                        // create empty target bitmap
                        var bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                        // Cleared just before the return, so the finally below disposes the bitmap
                        // only when rendering fails and never disposes the bitmap handed to the
                        // caller.
                        var bitmapDisposer = bitmap;
                        try
                        {
                            var bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                            try
                            {
                                // Wraps the locked GDI+ pixel buffer, with stride width × 4 for
                                // four bytes per pixel, so PDFium draws straight into the returned
                                // Bitmap's memory.
                                var pdfBitmap = Pdfium.FPDFBitmap_CreateEx(width, height, 4, bitmapData.Scan0, width * 4);
                                try
                                {
                                    // Fills opaque white first so areas the page leaves unpainted
                                    // do not come out transparent.
                                    var pdfWhite = 0xffffffff;
                                    Pdfium.FPDFBitmap_FillRect(pdfBitmap, 0, 0, width, height, pdfWhite);

                                    // load pdf page
                                    var page = Pdfium.FPDF_LoadPage(doc, pageIndex);
                                    if (IntPtr.Zero == page) Pdfium.ThrowLastError();

                                    // render page to target bitmap
                                    Pdfium.FPDF_RenderPageBitmap(pdfBitmap, page, 0, 0, width, height, 0, 0);
                                    Pdfium.FPDF_ClosePage(page);
                                    bitmapDisposer = null;
                                    return bitmap;
                                }
                                finally
                                {
                                    Pdfium.FPDFBitmap_Destroy(pdfBitmap);
                                }
                            }
                            finally
                            {
                                bitmap.UnlockBits(bitmapData);
                            }
                        }
                        finally
                        {
                            bitmapDisposer?.Dispose();
                        }
                    }
                    finally
                    {
                        Pdfium.FPDF_CloseDocument(doc);
                    }
                }
                finally
                {
                    Pdfium.FPDF_Release();
                    pin.Free();
                }
            }
        }
    }
}
