/*
 * Converts between device pixels and WPF device-independent units and queries the monitor layout
 * through Windows Forms Screen. Each conversion reads the DPI from a fresh desktop Graphics
 * context, where 96 DPI means one unit per pixel.
 */
using System;
using System.Linq;
using System.Windows;
using SysRect = System.Drawing.Rectangle;
using SysPoint = System.Drawing.Point;
using WndrPoint = System.Windows.Point;

namespace GarneNo.Models.Utils
{
    public static class ScreenUtil
    {
        /// <summary>
        /// Rectangle.Union takes the minimum and maximum corners, and because the starting Empty
        /// rectangle lies at (0,0), the origin is always inside the result.
        /// </summary>
        public static SysRect GetScreenBounds()
        {
            var rect = SysRect.Empty;
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                rect = SysRect.Union(rect, screen.Bounds);
            }
            return rect;
        }

        public static bool IsOnScreen(this SysPoint pt)
        {
            return System.Windows.Forms.Screen.AllScreens.Any(x => x.Bounds.Contains(pt));
        }

        public static bool IntersectsWithAnyScreen(this SysRect rect)
        {
            return System.Windows.Forms.Screen.AllScreens.Any(x => x.Bounds.IntersectsWith(rect));
        }

        public static WndrPoint ToDip(SysPoint p)
        {
            using (var gfx = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                // At 144 DPI, pixel 300 becomes 300*96/144 = 200 DIP.
                return new WndrPoint(p.X * 96 / gfx.DpiX, p.Y * 96 / gfx.DpiY);
            }
        }

        public static SysPoint ToPix(this WndrPoint p)
        {
            using (var gfx = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                // The cast truncates, so at 144 DPI a position of 100.7 DIP gives 151.05 and
                // becomes pixel 151.
                return new SysPoint((int)(gfx.DpiX / 96f * p.X), (int)(gfx.DpiY / 96f * p.Y));
            }
        }

        /// <summary>
        /// Both corners are converted and the size is taken from their difference, so at 120 DPI
        /// Rect(10,10,50,50) gives corners (12,12) and (75,75) and a size of 63 by 63.
        /// </summary>
        public static SysRect ToPix(Rect r)
        {
            var leftTop = ToPix(new WndrPoint(r.Left, r.Top));
            var rightBottom = ToPix(new WndrPoint(r.Right, r.Bottom));
            return new SysRect(leftTop.X, leftTop.Y, rightBottom.X - leftTop.X, rightBottom.Y - leftTop.Y);
        }

        public static Rect ToDip(SysRect r)
        {
            // The two-point Rect constructor normalizes the corners, so width and height come out
            // non-negative.
            return new Rect(ToDip(new SysPoint(r.Left,r.Top)), ToDip(new SysPoint(r.Right,r.Bottom)));
        }
    }
}
