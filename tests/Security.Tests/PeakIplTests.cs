using System;
using System.Runtime.InteropServices;
using peak.ipl;
using Xunit;

namespace Security.Tests
{
    public class PeakIplTests
    {
        [Theory]
        [InlineData(PixelFormatName.Mono8, 1u, 8u, 8u, 8u, 5ul, 5ul)]
        [InlineData(PixelFormatName.BGRa8, 4u, 8u, 8u, 32u, 3ul, 12ul)]
        [InlineData(PixelFormatName.RGB10p32, 3u, 10u, 10u, 32u, 3ul, 12ul)]
        [InlineData(PixelFormatName.Mono10p, 1u, 10u, 10u, 10u, 3ul, 4ul)]
        public void PixelFormatFigures(PixelFormatName name, uint channels, uint significant, uint storagePerChannel, uint storagePerPixel, ulong pixels, ulong bytes)
        {
            using (var pf = new PixelFormat(name))
            {
                Assert.Equal(name.ToString(), pf.Name());
                Assert.Equal(channels, pf.NumChannels());
                Assert.Equal(significant, pf.NumSignificantBitsPerChannel());
                Assert.Equal(storagePerChannel, pf.NumStorageBitsPerChannel());
                Assert.Equal(storagePerPixel, pf.NumStorageBitsPerPixel());
                Assert.Equal((1u << (int)significant) - 1, pf.MaximumValuePerChannel());
                Assert.Equal(bytes, pf.CalculateStorageSizeOfPixels(pixels));
            }
        }

        [Fact]
        public void Mono8ConvertsToRgba8()
        {
            var mono = new byte[] { 0, 17, 128, 200, 254, 255 };
            var pin = GCHandle.Alloc(mono, GCHandleType.Pinned);
            try
            {
                using (var image = new Image(PixelFormatName.Mono8, pin.AddrOfPinnedObject(), 6, 3, 2))
                using (var rgba = image.ConvertTo(PixelFormatName.RGBa8))
                {
                    Assert.Equal(3ul, rgba.Width());
                    Assert.Equal(2ul, rgba.Height());
                    Assert.Equal(12ul, rgba.PixelFormat().CalculateStorageSizeOfPixels(rgba.Width()));
                    var bytes = new byte[24];
                    Marshal.Copy(rgba.Data(), bytes, 0, bytes.Length);
                    for (var i = 0; i < mono.Length; i++)
                        Assert.Equal(new[] { mono[i], mono[i], mono[i], (byte)255 }, new ArraySegment<byte>(bytes, i * 4, 4));
                }
                Assert.Throws<ArgumentException>(() => new Image(PixelFormatName.Mono8, pin.AddrOfPinnedObject(), 5, 3, 2));
            }
            finally
            {
                pin.Free();
            }
        }
    }
}
