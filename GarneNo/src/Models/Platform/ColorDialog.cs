using System;
using System.Drawing;
using System.Windows.Forms;
using GarneNo.Models.Utils;

namespace GarneNo.Models.Platform
{
    /// <summary>
    /// The Windows colour dialog, centred over the WPF window it is opened from.
    /// </summary>
    public class ColorDialog : System.Windows.Forms.ColorDialog
    {
        private readonly FormDlgUtil rDlgUtil;

        public ColorDialog(System.Windows.Window parent)
        {
            rDlgUtil = new FormDlgUtil(parent);
        }

        protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            rDlgUtil.AlignCenter(hWnd, msg, wparam, lparam);
            return base.HookProc(hWnd, msg, wparam, lparam);
        }

        /// <summary>
        /// Lets the user pick a colour starting from color; false and color unchanged on cancel.
        /// </summary>
        public static bool Popup(System.Windows.Window parent, ref Color color)
        {
            using (var dlg = new ColorDialog(parent) { Color = color, AllowFullOpen = true, FullOpen = true })
            {
                if (DialogResult.OK != dlg.ShowDialog())
                    return false;
                color = dlg.Color;
                return true;
            }
        }
    }
}
