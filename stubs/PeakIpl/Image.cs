// Stand-in for the SWIG binding peak.ipl.Image over the native IDS peak IPL image: wraps a pixel buffer and converts it to RGBa8 or BGRa8.
using System;
using System.Runtime.InteropServices;

namespace peak.ipl
{
    public class Image : IDisposable
    {
        internal readonly PixelFormatName rName;
        private readonly ulong rWidth, rHeight;
        private readonly uint rChannels, rBitsPerPixel, rBitsPerChannel, rSignificantBits;
        private HandleRef swigCPtr;
        private IntPtr data;
        private bool ownsData;

        public Image(PixelFormatName pixelFormatName, IntPtr buffer, ulong bufferSize, ulong width, ulong height)
        {
            if (buffer == IntPtr.Zero)
                throw new ArgumentNullException(nameof(buffer));
            using (var pf = new PixelFormat(pixelFormatName))
            {
                if (pf.NumChannels() == 0 || bufferSize < pf.CalculateStorageSizeOfPixels(width * height))
                    throw new ArgumentException($"Buffer of {bufferSize} bytes does not hold {width}x{height} {pixelFormatName} pixels", nameof(bufferSize));
                rChannels = pf.NumChannels();
                rBitsPerPixel = pf.NumStorageBitsPerPixel();
                rBitsPerChannel = pf.NumStorageBitsPerChannel();
                rSignificantBits = pf.NumSignificantBitsPerChannel();
            }
            rName = pixelFormatName;
            rWidth = width;
            rHeight = height;
            data = buffer;
            swigCPtr = new HandleRef(this, GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak)));
        }

        ~Image()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    libimgPINVOKE.Free(swigCPtr);
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                    if (ownsData)
                        Marshal.FreeHGlobal(data);
                    data = IntPtr.Zero;
                }
            }
        }

        internal static HandleRef getCPtr(Image obj) => obj == null ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;

        public ulong Width() => rWidth;

        public ulong Height() => rHeight;

        public IntPtr Data() => data;

        public PixelFormat PixelFormat() => new PixelFormat(rName);

        public unsafe Image ConvertTo(PixelFormatName outputPixelFormat)
        {
            // In this stub only RGBa8 and BGRa8 can be produced, and Bayer input takes each colour
            // from its 2x2 cell without interpolating. The IDS peak IPL converts to more formats,
            // such as Mono8 and RGB8, and interpolates Bayer data.
            if (outputPixelFormat != PixelFormatName.RGBa8 && outputPixelFormat != PixelFormatName.BGRa8)
                throw new NotSupportedException($"Conversion {rName} -> {outputPixelFormat}");
            if (data == IntPtr.Zero)
                throw new ObjectDisposedException(nameof(Image));
            var size = rWidth * rHeight * 4;
            var result = new Image(outputPixelFormat, Marshal.AllocHGlobal((IntPtr)(long)size), size, rWidth, rHeight) { ownsData = true };
            var name = rName.ToString();
            var bayer = name.StartsWith("Bayer") ? Array.IndexOf(new[] { "RG", "GR", "GB", "BG" }, name.Substring(5, 2)) : -1;
            var bgr = name.StartsWith("BGR");
            var shift = (int)rSignificantBits - 8;
            var red = outputPixelFormat == PixelFormatName.BGRa8 ? 2 : 0;
            var d = (byte*)result.data;
            for (ulong y = 0; y < rHeight; y++)
                for (ulong x = 0; x < rWidth; x++, d += 4)
                {
                    uint r, g, b;
                    if (bayer >= 0)
                    {
                        r = Cell(x, y, bayer);
                        g = (Cell(x, y, bayer ^ 1) + Cell(x, y, bayer ^ 2)) / 2;
                        b = Cell(x, y, 3 - bayer);
                    }
                    else if (rChannels == 1)
                        r = g = b = Value(x, y, 0);
                    else
                    {
                        r = Value(x, y, bgr ? 2u : 0u);
                        g = Value(x, y, 1);
                        b = Value(x, y, bgr ? 0u : 2u);
                    }
                    d[red] = (byte)(r >> shift);
                    d[1] = (byte)(g >> shift);
                    d[2 - red] = (byte)(b >> shift);
                    d[3] = 255;
                }
            return result;
        }

        // pixels are packed without gaps; a channel's bits are read LSB first (GenICam packing)
        internal unsafe uint Value(ulong x, ulong y, uint channel)
        {
            var pos = (y * rWidth + x) * rBitsPerPixel + channel * rBitsPerChannel;
            var p = (byte*)data + (long)(pos >> 3);
            int shift = (int)(pos & 7), n = (shift + (int)rBitsPerChannel + 7) / 8;
            ulong v = 0;
            for (var i = 0; i < n; i++)
                v |= (ulong)p[i] << (8 * i);
            return (uint)(v >> shift) & ((1u << (int)rBitsPerChannel) - 1);
        }

        // the k-th pixel (row by row) of the 2x2 Bayer cell holding (x, y), clamped to the image
        private uint Cell(ulong x, ulong y, int k) =>
            Value(Math.Min((x & ~1UL) + (ulong)(k & 1), rWidth - 1), Math.Min((y & ~1UL) + (ulong)(k >> 1), rHeight - 1), 0);
    }
}
