using System;
using GarneNo.Models.Utils;

namespace GarneNo.Models.Platform
{
    /// <summary>
    /// The Windows font dialog, centred over the WPF window it is opened from.
    /// </summary>
    public class FontDialog : System.Windows.Forms.FontDialog
    {
        private readonly FormDlgUtil rDlgUtil;

        public FontDialog(System.Windows.Window parent)
        {
            rDlgUtil = new FormDlgUtil(parent);
        }

        protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            rDlgUtil.AlignCenter(hWnd, msg, wparam, lparam);
            return base.HookProc(hWnd, msg, wparam, lparam);
        }
    }
}
