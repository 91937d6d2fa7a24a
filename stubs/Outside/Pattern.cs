// Moving test pattern from which the stand-in cameras (AForge, uEye, peak) draw their generated frames.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Outside
{
    internal static class Pattern
    {
        // channel 0 red, 1 green, 2 blue of pixel (x, y) in frame t
        private static byte Value(int x, int y, int t, int channel) =>
            (byte)(channel == 0 ? x + 4 * t : channel == 1 ? y + 2 * t : (x + y) / 2 - 3 * t);

        // bytesPerPixel 4: BGRa, 3: BGR, 1: Bayer RG mosaic (R at even x and y)
        public static unsafe void Fill(IntPtr data, int width, int height, int stride, int bytesPerPixel, int t)
        {
            for (var y = 0; y < height; y++)
            {
                var d = (byte*)data + (long)y * stride;
                for (var x = 0; x < width; x++)
                {
                    if (bytesPerPixel == 1)
                    {
                        *d++ = Value(x, y, t, (x & 1) + (y & 1));
                        continue;
                    }
                    *d++ = Value(x, y, t, 2);
                    *d++ = Value(x, y, t, 1);
                    *d++ = Value(x, y, t, 0);
                    if (bytesPerPixel == 4)
                        *d++ = 255;
                }
            }
        }

        public static Bitmap NewBitmap(int width, int height, int t)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            try
            {
                Fill(bits.Scan0, width, height, bits.Stride, 3, t);
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
            return bitmap;
        }
    }
}
