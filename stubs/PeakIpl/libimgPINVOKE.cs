// Stand-in for the native IDS peak IPL library (libimg entry points of the SWIG binding): handles are GCHandles to managed objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace peak.ipl
{
    internal class libimgPINVOKE
    {
        public class SWIGPendingException
        {
            [ThreadStatic]
            private static Exception pending;

            public static bool Pending => pending != null;

            /// <summary>
            /// In this stub Set overwrites an exception that is still pending, while SWIG's
            /// generated Set throws an ApplicationException in that case.
            /// </summary>
            public static void Set(Exception e) => pending = e;

            public static Exception Retrieve()
            {
                var e = pending;
                pending = null;
                return e;
            }
        }

        private sealed class Line
        {
            public int Format, Orientation;
            public uint Offset;
            public List<List<uint>> Channels;

            public Line Copy() => new Line { Format = Format, Orientation = Orientation, Offset = Offset, Channels = CopyChannels() };

            public List<List<uint>> CopyChannels() => Channels.Select(x => x.ToList()).ToList();
        }

        private sealed class Point
        {
            public uint x, y;
        }

        internal static IntPtr New(object o) => GCHandle.ToIntPtr(GCHandle.Alloc(o));

        internal static void Free(HandleRef h) => GCHandle.FromIntPtr(h.Handle).Free();

        private static T Get<T>(HandleRef h)
        {
            if (h.Handle == IntPtr.Zero)
                throw new ArgumentNullException(typeof(T).Name, "Attempt to dereference null " + typeof(T).Name);
            return (T)GCHandle.FromIntPtr(h.Handle).Target;
        }

        // a native failure becomes a pending exception, rethrown by the wrapper after the call
        private static T Run<T>(Func<T> f)
        {
            try
            {
                return f();
            }
            catch (Exception e)
            {
                SWIGPendingException.Set(e);
                return default(T);
            }
        }

        private static string Text(int f) => ((PixelFormatName)f).ToString();

        // PFNC codes carry the storage bits per pixel in bits 16..23 (Mono10p 10, RGB10p32 32)
        private static uint Bpp(int f) => (uint)(f >> 16) & 0xFF;

        private static uint Channels(int f)
        {
            var n = Text(f);
            return n.StartsWith("RGBa") || n.StartsWith("BGRa") ? 4u : n.StartsWith("RGB") || n.StartsWith("BGR") ? 3u : f == 0 ? 0u : 1u;
        }

        private static uint Significant(int f) => f == 0 ? 0 : uint.Parse(Regex.Match(Text(f), @"\d+").Value);

        // unpacked formats store each channel in whole bytes, packed ones in its significant bits
        private static uint StorageBitsPerChannel(int f)
        {
            uint c = Channels(f), b = Bpp(f);
            return c != 0 && b % c == 0 && b / c % 8 == 0 ? b / c : Significant(f);
        }

        private static Line NewLine(Image image, int orientation, uint offset)
        {
            var horizontal = orientation == (int)Orientation.Horizontal;
            if (offset >= (horizontal ? image.Height() : image.Width()))
                throw new ArgumentOutOfRangeException(nameof(offset));
            var f = (int)image.rName;
            var len = horizontal ? image.Width() : image.Height();
            var channels = new List<List<uint>>();
            for (uint c = 0; c < Channels(f); c++)
            {
                var values = new List<uint>();
                for (ulong i = 0; i < len; i++)
                    values.Add(horizontal ? image.Value(i, offset, c) : image.Value(offset, i, c));
                channels.Add(values);
            }
            return new Line { Format = f, Orientation = orientation, Offset = offset, Channels = channels };
        }

        public static void delete_peak_ipl_PixelFormat(HandleRef h) => Free(h);

        public static IntPtr new_peak_ipl_PixelFormat__SWIG_0() => New(0);

        public static IntPtr new_peak_ipl_PixelFormat__SWIG_1(int name) => Run(() => Enum.IsDefined(typeof(PixelFormatName), name)
            ? New(name) : throw new ArgumentException("Invalid pixel format " + name, nameof(name)));

        public static IntPtr new_peak_ipl_PixelFormat__SWIG_2(HandleRef other) => Run(() => New(Get<int>(other)));

        public static string peak_ipl_PixelFormat_Name(HandleRef h) => Run(() => Text(Get<int>(h)));

        public static int peak_ipl_PixelFormat_PixelFormatName(HandleRef h) => Run(() => Get<int>(h));

        public static uint peak_ipl_PixelFormat_NumSignificantBitsPerChannel(HandleRef h) => Run(() => Significant(Get<int>(h)));

        public static uint peak_ipl_PixelFormat_NumStorageBitsPerChannel(HandleRef h) => Run(() => StorageBitsPerChannel(Get<int>(h)));

        public static uint peak_ipl_PixelFormat_NumChannels(HandleRef h) => Run(() => Channels(Get<int>(h)));

        public static uint peak_ipl_PixelFormat_MaximumValuePerChannel(HandleRef h) => Run(() => (1u << (int)Significant(Get<int>(h))) - 1);

        public static uint peak_ipl_PixelFormat_NumSignificantBitsPerPixel(HandleRef h) => Run(() => Significant(Get<int>(h)) * Channels(Get<int>(h)));

        public static uint peak_ipl_PixelFormat_NumStorageBitsPerPixel(HandleRef h) => Run(() => Bpp(Get<int>(h)));

        public static int peak_ipl_PixelFormat_Endianness(HandleRef h) => Run(() => (int)(Get<int>(h) == 0 ? Endianness.Unknown : Endianness.LittleEndian));

        public static ulong peak_ipl_PixelFormat_CalculateStorageSizeOfPixels(HandleRef h, ulong numPixels) => Run(() => (numPixels * Bpp(Get<int>(h)) + 7) / 8);

        public static void delete_peak_ipl_PixelLine(HandleRef h) => Free(h);

        public static IntPtr new_peak_ipl_PixelLine__SWIG_0(HandleRef image, int orientation, uint offset) => Run(() => New(NewLine(Get<Image>(image), orientation, offset)));

        public static IntPtr new_peak_ipl_PixelLine__SWIG_1(HandleRef other) => Run(() => New(Get<Line>(other).Copy()));

        public static int peak_ipl_PixelLine_PixelFormatName(HandleRef h) => Run(() => Get<Line>(h).Format);

        public static int peak_ipl_PixelLine_Orientation(HandleRef h) => Run(() => Get<Line>(h).Orientation);

        public static uint peak_ipl_PixelLine_Offset(HandleRef h) => Run(() => Get<Line>(h).Offset);

        public static IntPtr peak_ipl_PixelLine_Channels(HandleRef h) => Run(() => New(Get<Line>(h).CopyChannels()));

        // a Channel is its Values vector, so the Values pointer is the Channel pointer
        public static void delete_peak_ipl_PixelLine_Channel(HandleRef h) => Free(h);

        public static IntPtr new_peak_ipl_PixelLine_Channel() => New(new List<uint>());

        public static IntPtr peak_ipl_PixelLine_Channel_Values_get(HandleRef h) => Run(() =>
        {
            Get<List<uint>>(h);
            return h.Handle;
        });

        public static void peak_ipl_PixelLine_Channel_Values_set(HandleRef h, HandleRef values) => Run(() =>
        {
            var v = Get<List<uint>>(values).ToArray();
            var l = Get<List<uint>>(h);
            l.Clear();
            l.AddRange(v);
            return 0;
        });

        public static IntPtr peak_ipl_PixelRow_SWIGUpcast(IntPtr p) => p;

        public static void delete_peak_ipl_PixelRow(HandleRef h) => Free(h);

        public static IntPtr new_peak_ipl_PixelRow__SWIG_0(HandleRef image, uint row) => Run(() => New(NewLine(Get<Image>(image), (int)Orientation.Horizontal, row)));

        public static IntPtr new_peak_ipl_PixelRow__SWIG_1(HandleRef other) => new_peak_ipl_PixelLine__SWIG_1(other);

        public static IntPtr peak_ipl_PixelColumn_SWIGUpcast(IntPtr p) => p;

        public static void delete_peak_ipl_PixelColumn(HandleRef h) => Free(h);

        public static IntPtr new_peak_ipl_PixelColumn__SWIG_0(HandleRef image, uint column) => Run(() => New(NewLine(Get<Image>(image), (int)Orientation.Vertical, column)));

        public static IntPtr new_peak_ipl_PixelColumn__SWIG_1(HandleRef other) => new_peak_ipl_PixelLine__SWIG_1(other);

        public static void delete_peak_ipl_Point2D(HandleRef h) => Free(h);

        public static IntPtr new_peak_ipl_Point2D() => New(new Point());

        public static void peak_ipl_Point2D_x_set(HandleRef h, uint v) => Run(() => Get<Point>(h).x = v);

        public static uint peak_ipl_Point2D_x_get(HandleRef h) => Run(() => Get<Point>(h).x);

        public static void peak_ipl_Point2D_y_set(HandleRef h, uint v) => Run(() => Get<Point>(h).y = v);

        public static uint peak_ipl_Point2D_y_get(HandleRef h) => Run(() => Get<Point>(h).y);
    }
}
