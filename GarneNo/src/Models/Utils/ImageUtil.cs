/*
 * Collects imaging helpers that move pictures between WPF bitmap sources, GDI+ Bitmaps, native
 * HBITMAP handles and files. The stream and byte loaders decode through WPF. TryGetHbitmapFromFile
 * turns an image file, the first page of a PDF, or a bundled placeholder into a handle that the
 * caller then owns. The remaining methods look up GDI+ codecs, tile or flatten images, and save
 * handles to disk. Most Try-prefixed methods swallow exceptions and return null, IntPtr.Zero or
 * false in their place.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using GarneNo.Models.Data;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace GarneNo.Models.Utils
{
    public class ImageUtil
    {
        #region BitmapImage 판
        /// <summary>
        /// Reads one pixel assuming 4-byte blue, green, red, alpha order; a null image, a
        /// coordinate past the right or bottom edge, or fewer than 4 bytes per pixel returns
        /// Transparent, so a 24-bit image gives (24+7)/8 = 3 and is rejected.
        /// </summary>
        public Color GetPixelColor(BitmapSource img, int x = 0, int y = 0)
        {
            if(img is null || x >= img.PixelWidth || y >= img.PixelHeight)
                return Color.Transparent;

            var bytesPerPixel = (img.Format.BitsPerPixel + 7) / 8;
            if (bytesPerPixel < 4)
                return Color.Transparent;

            // This is the stride of a full row, for example (100*32+7)/8 = 400 bytes for a
            // 100-pixel-wide 32-bit image, which is more than enough for the single-pixel
            // rectangle copied.
            var strideBase = (img.PixelWidth * img.Format.BitsPerPixel + 7) / 8;
            var rect = new Int32Rect(x, y, 1, 1);

            var pixelBytes = new byte[bytesPerPixel];
            img.CopyPixels(rect, pixelBytes, strideBase, 0);

            var a = pixelBytes[3];
            var r = pixelBytes[2];
            var g = pixelBytes[1];
            var b = pixelBytes[0];

            return System.Drawing.Color.FromArgb(a, r, g, b);
        }
        #endregion

        #region BitmapFrame 판
        /// <summary>
        /// Tries the decoders in a fixed order (PNG, JPEG, BMP, WMP, GIF, TIFF, icon) and rewinds
        /// to the starting position before each retry, because a failed decoder may have read past
        /// it; the stream must be seekable, the first success returns frame 0, and null comes back
        /// only when all of them fail.
        /// </summary>
        public BitmapSource BitmapSourceFromStream(System.IO.Stream s, BitmapCacheOption co = BitmapCacheOption.OnLoad)
        {
            long seek = s.Position;
            {
                try { return (new PngBitmapDecoder(s, BitmapCreateOptions.PreservePixelFormat, co)).Frames[0]; } catch (Exception) { }
                try { s.Position = seek; return (new JpegBitmapDecoder(s, BitmapCreateOptions.PreservePixelFormat, co)).Frames[0]; } catch (Exception) { }
                try { s.Position = seek; return (new BmpBitmapDecoder(s, BitmapCreateOptions.PreservePixelFormat, co)).Frames[0]; } catch (Exception) { }
                try { s.Position = seek; return (new WmpBitmapDecoder(s, BitmapCreateOptions.PreservePixelFormat, co)).Frames[0]; } catch (Exception) { }
                try { s.Position = seek; return (new GifBitmapDecoder(s, BitmapCreateOptions.PreservePixelFormat, co)).Frames[0]; } catch (Exception) { }
                try { s.Position = seek; return (new TiffBitmapDecoder(s, BitmapCreateOptions.PreservePixelFormat, co)).Frames[0]; } catch (Exception) { }
                try { s.Position = seek; return (new IconBitmapDecoder(s, BitmapCreateOptions.PreservePixelFormat, co)).Frames[0]; } catch (Exception) { }
            }
            return null;
        }

        /// <summary>
        /// OnLoad finishes decoding before returning, which is why BitmapFrameFromBytes can dispose
        /// its memory stream right after the call.
        /// </summary>
        public BitmapFrame BitmapFrameFromStream(System.IO.Stream s)
        {
            return BitmapFrame.Create(s, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
        }

        public BitmapFrame TryBitmapFrameFromStream(System.IO.Stream s)
        {
            {
                try { return BitmapFrameFromStream(s); } catch (Exception) { }
            }
            return null;
        }

        public BitmapFrame BitmapFrameFromBytes(byte[] bytes)
        {
            using (var ms = new MemoryStream(bytes))
            {
                return BitmapFrameFromStream(ms);
            }
        }

        /// <summary>
        /// On entry, width and height give the size limit passed to GetLimitedBitmap; on return
        /// they hold the actual bitmap size, or 0 and 0 with IntPtr.Zero when nothing could be
        /// loaded, and the caller owns the returned GDI handle.
        /// </summary>
        public System.IntPtr TryGetHbitmapFromFile(string filename, ref int width, ref int height)
        {
            // The values are copied into locals because a lambda cannot capture ref parameters.
            var w = width;
            var h = height;

            Bitmap bmp = null;
            Ex.Try(new Action(() =>
            {
                if (Path.GetExtension(filename) != string.Empty)
                {
                    var fi = new FileInfo(filename);
                    // Image files are loaded scaled to the limit; for a PDF, only the first page
                    // is copied into a new one-page document in memory, which is then rendered; a
                    // PDF with no pages and any other kind of file leave bmp null.
                    if (fi.IsImage())
                    {
                        bmp = fi.GetLimitedBitmap(new System.Drawing.Size(w, h));
                        return;
                    }
                    else if (PdfReader.TestPdfFile(fi.FullName) != 0)
                    {
                        using (var input = PdfReader.Open(fi.FullName, PdfDocumentOpenMode.Import))
                        {
                            if (input.PageCount > 0)
                            {
                                using (var ms = new MemoryStream())
                                {
                                    using (var output = new PdfDocument())
                                    {
                                        output.AddPage(input.Pages[0]);
                                        output.Save(ms);
                                    }
                                    ms.Position = 0;
                                    bmp = ms.ToArray().GetPdfPageImageAt(0);
                                }
                                return;
                            }
                        }
                    }

                }
                else if (filename.ToUpper() == @"IDB_NOPREVIEW")
                {
                    // A file name with no extension is handled only when it equals the placeholder
                    // token, compared without regard to case, and in that case the bundled
                    // no-preview bitmap is loaded.
                    var srcBmp = new BitmapImage();
                    srcBmp.BeginInit();
                    srcBmp.UriSource = new Uri(@"pack://application:,,,/GarneNo;component/Resources/Images/nopreview.bmp", UriKind.RelativeOrAbsolute);
                    srcBmp.EndInit();
                    bmp = srcBmp.GetBitmap();
                }

            }));
            // The sizes are reset before the null check so that every failure path reports 0 by 0.
            width = 0;
            height = 0;
            if (bmp is null)
                return IntPtr.Zero;
            // The GDI+ Bitmap is disposed on every path, but the HBITMAP from GetHbitmap is a
            // separate GDI object that survives here and must be freed by the caller.
            using (bmp)
            {
                try
                {
                    var hBmp = bmp.GetHbitmap();
                    width = bmp.Width;
                    height = bmp.Height;
                    return hBmp;
                }
                catch
                {
                    return IntPtr.Zero;
                }
            }
        }

        public System.IntPtr TryGetHbitmap(Bitmap bmp)
        {
            // Forces a garbage collection before creating the handle; if GetHbitmap throws,
            // IntPtr.Zero is returned, and otherwise the caller owns the handle.
            GC.Collect(3);
            return Ex.Try(() => bmp.GetHbitmap(), IntPtr.Zero);
        }

        /// <summary>
        /// Re-encodes the frame as PNG in memory; new Bitmap(tmp) copies the pixels, so the result
        /// no longer depends on the memory stream, which a stream-backed GDI+ Bitmap would need to
        /// keep open.
        /// </summary>
        public Bitmap BitmapFromBitmapFrame(BitmapFrame bmpFrame)
        {
            using (var ms = new MemoryStream())
            {
                var pngBmpEnc = new PngBitmapEncoder();
                pngBmpEnc.Frames.Add(bmpFrame);
                pngBmpEnc.Save(ms);

                using (var tmp = new Bitmap(ms))
                    return new Bitmap(tmp);
            }
        }

        public Bitmap BitmapFromUri(System.Uri uri)
        {
            return BitmapFromBitmapFrame(BitmapFrame.Create(uri));
        }

        /// <summary>
        /// Only a BitmapFrame or a BitmapImage loaded from a URI is handled; any other source,
        /// including a stream-backed BitmapImage, returns null.
        /// </summary>
        public Bitmap BitmapFromImageSource(System.Windows.Media.ImageSource imgSrc)
        {
            if (imgSrc is BitmapFrame bmpFrame)
                return BitmapFromBitmapFrame(bmpFrame);
            else if (imgSrc is BitmapImage bmpImg && bmpImg.UriSource != null)
                return BitmapFromUri(bmpImg.UriSource);
            return null;
        }

        public BitmapImage TryBitmapImageFromFile(string imgFilename)
        {
            return Ex.Try(()=>new FileInfo(imgFilename).GetBitmapImage(), null);
        }

        public bool SetClipboardImage(string imgFilename)
        {
            return Ex.Try(new Action(() =>
            {
                var bmpImg = new FileInfo(imgFilename).GetBitmapImage();
                System.Windows.Clipboard.SetImage(bmpImg);
            }));
        }
        #endregion

        #region ImageCodecInfo 판
        /// <summary>
        /// The codec lookups match either the format GUID or the exact, case-sensitive MIME string,
        /// and return null when no installed codec matches.
        /// </summary>
        public ImageCodecInfo FindEncoderInfo(ImageFormat format)
        {
            return new System.Collections.Generic.List<ImageCodecInfo>(ImageCodecInfo.GetImageEncoders())
                .FirstOrDefault(x => x.FormatID == format.Guid);
        }

        public ImageCodecInfo FindEncoderInfo(string mimeType)
        {
            return new System.Collections.Generic.List<ImageCodecInfo>(ImageCodecInfo.GetImageEncoders())
                .FirstOrDefault(x => x.MimeType.Equals(mimeType));
        }

        public ImageCodecInfo FindDecoderInfo(ImageFormat format)
        {
            return new System.Collections.Generic.List<ImageCodecInfo>(ImageCodecInfo.GetImageDecoders())
                .FirstOrDefault(x => x.FormatID == format.Guid);
        }

        public ImageCodecInfo FindDecoderInfo(string mimeType)
        {
            return new System.Collections.Generic.List<ImageCodecInfo>(ImageCodecInfo.GetImageDecoders())
                .FirstOrDefault(x => x.MimeType.Equals(mimeType));
        }

        /// <summary>
        /// Builds a one-entry EncoderParameters holding enc set to value, ready to pass to
        /// Image.Save together with an encoder.
        /// </summary>
        public EncoderParameters GetPngEncoderParameters(ImageFormat format, Encoder enc, long value)
        {
            FindEncoderInfo(ImageFormat.Png);
            var pngEncPs = new EncoderParameters(1);
            pngEncPs.Param[0] = new EncoderParameter(enc, value);
            return pngEncPs;
        }
        #endregion

        #region Image 판
        /// <summary>
        /// Lays the images side by side in a strip of width w*count and height h, with each source
        /// scaled into its own w by h cell at x = i*w, so three images with w = h = 32 give a 96 by
        /// 32 bitmap; with no images the width is 0 and the Bitmap constructor throws
        /// ArgumentException.
        /// </summary>
        public Bitmap ImageMerge(System.Collections.Generic.IEnumerable<Image> srcImages, int w, int h)
        {
            int length = srcImages.Count();
            Bitmap dstBitmap = new Bitmap(w * length, h);
            if (0 < length)
            {
                Rectangle rectDest = new Rectangle(0, 0, w, h);
                Image src = srcImages.ElementAt(0);

                // The output takes its DPI from the first image.
                dstBitmap.SetResolution(src.HorizontalResolution, src.VerticalResolution);
                using (Graphics graphics = Graphics.FromImage(dstBitmap))
                {
                    // SourceCopy overwrites destination pixels, alpha included, instead of
                    // blending them.
                    graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                    using (var attributes = new System.Drawing.Imaging.ImageAttributes())
                    {
                        // TileFlipXY keeps bicubic sampling at the image edges from pulling in
                        // transparent pixels from outside the source.
                        attributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                        for (int i = 0; i < length; i++)
                        {
                            src = srcImages.ElementAt(i);
                            rectDest.X = i * w;
                            graphics.DrawImage(src, rectDest, 0, 0, src.Width, src.Height, GraphicsUnit.Pixel, attributes);
                        }
                    }
                }
            }
            return dstBitmap;
        }

        /// <summary>
        /// Returns a same-size copy drawn unscaled at the origin over a solid fill of c, so
        /// transparent areas of srcImg show c.
        /// </summary>
        public Bitmap ImageAddBg(Image srcImg, Color c)
        {
            Bitmap returnImg = new Bitmap(srcImg.Width, srcImg.Height);
            {
                Rectangle rectDest = new Rectangle(System.Drawing.Point.Empty, srcImg.Size);

                using (Graphics graphics = Graphics.FromImage(returnImg))
                {
                    graphics.Clear(c);
                    graphics.DrawImageUnscaledAndClipped(srcImg, rectDest);
                }
            }
            return returnImg;
        }

        /// <summary>
        /// An existing file is deleted first, and a missing folder is created; the handle is only
        /// read from here, so the caller still owns it.
        /// </summary>
        public void HBitmapSaveAs(IntPtr hBmp, string filename, ImageFormat fmt)
        {
            var fi = new FileInfo(filename);
            if (fi.Exists)
                fi.Delete();
            else
                fi.Directory.Create();

            Image.FromHbitmap(hBmp).Save(filename, fmt);
        }

        public bool TryHBitmapSaveAs(IntPtr hBmp, string filename, ImageFormat fmt)
        {
            try
            {
                HBitmapSaveAs(
                    hBmp,
                    filename,
                    fmt);
                return true;
            }
            catch (Exception) { }
            return false;
        }
        #endregion

        #region ImageSource 판
        /// <summary>
        /// The handle must be an icon handle, because it is read with CreateBitmapSourceFromHIcon;
        /// Int32Rect.Empty takes the whole icon.
        /// </summary>
        public System.Windows.Media.ImageSource ImageSourceFromHandle(IntPtr handle)
        {
            return Imaging.CreateBitmapSourceFromHIcon(
                handle,
                Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }

        public System.Windows.Media.ImageSource ImageSourceFromIcon(Icon icon)
        {
            return this.ImageSourceFromHandle(icon.Handle);
        }
        #endregion
    }
}
