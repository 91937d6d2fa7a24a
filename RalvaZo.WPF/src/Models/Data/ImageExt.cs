/*
 * Extension methods for WPF bitmaps, each running its memory-heavy work under the shared
 * Lockers.LargeMemory lock. GetImageInfo opens the file and reads size, DPI and bit depth into an
 * ImageInfo. GetLimitedBitmapImage uses that info, or an ImageInfo the caller passes in, to choose
 * a decode size within a pixel limit, then loads the whole image. ChangeDpi copies the pixels into
 * a new BitmapSource that differs only in DPI.
 */
using RalvaZo.Models.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;

namespace RalvaZo.WPF.Models.Data
{
    public static class ImageExt
    {
        /// <summary>
        /// Changes the resolution of an Image without data loss.
        /// </summary>
        public static BitmapSource ChangeDpi(this BitmapSource bmpSrc, float dpiX = 96, float dpiY = 96)
        {
            lock (Lockers.LargeMemory)
            {
                // Rounds bits up to whole bytes: 24 bpp gives 3 and 1 bpp gives 1.
                int bytesPerPixel = (bmpSrc.Format.BitsPerPixel + 7) / 8;

                // The stride has no row padding, so 10 pixels at 4 bytes each give 40 bytes per
                // row.
                int stride = bmpSrc.PixelWidth * bytesPerPixel;
                byte[] pixelData = new byte[stride * bmpSrc.PixelHeight];

                bmpSrc.CopyPixels(pixelData, stride, 0);

                // Pixels, format and palette stay the same and only the DPI changes, so the
                // device-independent size changes instead: 960 pixels at 192 DPI become 480 units
                // wide.
                bmpSrc = BitmapSource.Create(bmpSrc.PixelWidth, bmpSrc.PixelHeight, dpiX, dpiY, bmpSrc.Format, bmpSrc.Palette, pixelData, stride);
                return bmpSrc;
            }
        }

        /// <summary>
        /// Creates ImageInfo from an given FileInfo.
        /// </summary>
        public static ImageInfo GetImageInfo(this System.IO.FileInfo imgFileInfo, CancellationToken? ct = null)
        {
            ImageInfo ii = null;
            RalvaZo.Models.Data.LockerExt.Lock(RalvaZo.Models.Data.Lockers.LargeMemory, () =>
            {
                // FileShare.ReadWrite lets the file be read even while another handle has it open
                // for writing.
                using (var fs = new FileStream(imgFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var rs = new RelayStream(fs, ct))
                {
                    var img = new System.Windows.Media.Imaging.BitmapImage();
                    img.BeginInit();
                    img.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.DelayCreation | System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreColorProfile;
                    img.CacheOption = BitmapCacheOption.None;
                    img.StreamSource = rs;
                    img.EndInit();

                    // The properties are read here, before the using blocks dispose the stream,
                    // because the image keeps no cached copy of its data.
                    ii = new ImageInfo(img.PixelWidth, img.PixelHeight, img.Width, img.Height, img.DpiX, img.DpiY, img.Format.BitsPerPixel);
                }
            }, ct);
            return ii;
        }

        /// <summary>
        /// Loads an System.Windows.Media.Imaging.BitmapImage from given FileInfo limited to an given maximal pixel count,.
        /// </summary>
        /// <param name="imgFileInfo"></param>
        /// <param name="limitedPixelSize"></param>
        /// <returns></returns>
        public static BitmapImage GetLimitedBitmapImage(this System.IO.FileInfo imgFileInfo, System.Drawing.Size limitedPixelSize, CancellationToken? ct = null, ImageInfo ii = null)
        {
            // Passing an existing ImageInfo skips a second read of the file.
            ii = ii ?? imgFileInfo.GetImageInfo(ct);
            var img = new System.Windows.Media.Imaging.BitmapImage();

            // A limit of 0 on an axis means that axis is unlimited, so its rate is 1. For a
            // 4000x3000 image limited to 1000x1000, widthRate is 0.25 and heightRate is 0.333.
            var widthRate = limitedPixelSize.Width == 0 ? 1 : (double)limitedPixelSize.Width / ii.PixelWidth;
            var heightRate = limitedPixelSize.Height == 0 ? 1 : (double)limitedPixelSize.Height / ii.PixelHeight;
            RalvaZo.Models.Data.LockerExt.Lock(RalvaZo.Models.Data.Lockers.LargeMemory, () =>
            {
                using (var fs = new FileStream(imgFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var rs = new RelayStream(fs, ct))
                {
                    img.BeginInit();
                    img.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreColorProfile;
                    // OnLoad decodes everything during EndInit, so the returned image stays usable
                    // after the stream is closed.
                    img.CacheOption = BitmapCacheOption.OnLoad;
                    img.StreamSource = fs;

                    // Only downscaling happens. Setting just one decode dimension lets WPF keep
                    // the aspect ratio, so the example above decodes at 1000x750.
                    if (1 > widthRate || 1 > heightRate)
                    {
                        if (heightRate < widthRate)
                        {
                            img.DecodePixelHeight = limitedPixelSize.Height;
                        }
                        else
                        {
                            img.DecodePixelWidth = limitedPixelSize.Width;
                        }
                    }
                    img.EndInit();
                }
            }, ct);

            return img;
        }
    }
}
