/*
 * Converts a 3 by 2 Mono8 image to RGBa8 with the image library and checks that each grey value
 * becomes red, green and blue of that value with alpha 255.
 */
using System;
using System.Runtime.InteropServices;
using peak.ipl;
using Xunit;

namespace Security.Tests
{
    public class PeakIplTests
    {
        [Fact]
        public void Mono8ConvertsToRgba8()
        {
            var mono = new byte[] { 0, 17, 128, 200, 254, 255 };
            // Pinned so the image can read the buffer by address until it is freed in finally.
            var pin = GCHandle.Alloc(mono, GCHandleType.Pinned);
            try
            {
                // 6 bytes of storage for 3 by 2 pixels, one byte each.
                using (var image = new Image(PixelFormatName.Mono8, pin.AddrOfPinnedObject(), 6, 3, 2))
                using (var rgba = image.ConvertTo(PixelFormatName.RGBa8))
                {
                    Assert.Equal(3ul, rgba.Width());
                    Assert.Equal(2ul, rgba.Height());
                    // Four bytes per pixel: a row of 3 takes 12 bytes, so the 2 rows fill the 24
                    // bytes copied below.
                    Assert.Equal(12ul, rgba.PixelFormat().CalculateStorageSizeOfPixels(rgba.Width()));
                    var bytes = new byte[24];
                    Marshal.Copy(rgba.Data(), bytes, 0, bytes.Length);
                    for (var i = 0; i < mono.Length; i++)
                        Assert.Equal(new[] { mono[i], mono[i], mono[i], (byte)255 }, new ArraySegment<byte>(bytes, i * 4, 4));
                }
            }
            finally
            {
                pin.Free();
            }
        }
    }
}
