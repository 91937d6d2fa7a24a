/*
 * Computes the top-left position that centres a box of size r2 inside r1, in WPF doubles or in
 * System.Drawing integers.
 */
using System.Drawing;
using System.Windows;

namespace GarneNo.Models.Utils
{
    public class RectUtil
    {
        // Rect :: 왼쪽 위 점이 중심 
        public System.Windows.Point GetLocationCenter(Rect r1, System.Windows.Size r2)
        {
            return new System.Windows.Point(r1.Left + (r1.Width - r2.Width) / 2, r1.Top + (r1.Height - r2.Height) / 2);
        }

        public System.Drawing.Point GetLocationCenter(Rectangle r1, System.Drawing.Size r2)
        {
            // Integer division truncates: with r1 at (100,50), 301 by 200, and r2 100 by 50, this
            // gives (100+201/2, 50+150/2) = (200,125); a box larger than r1 gets negative offsets
            // and starts left of or above r1.
            return new System.Drawing.Point(r1.Left + (r1.Width - r2.Width) / 2, r1.Top + (r1.Height - r2.Height) / 2);
        }
    }
}
