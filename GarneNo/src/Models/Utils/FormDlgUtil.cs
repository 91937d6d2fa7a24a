/*
 * Centres a dialog over a parent window. The constructor stores the parent's bounds in device
 * pixels, taken either from a native handle or from a WPF window converted out of
 * device-independent units. AlignCenter has the shape of a dialog hook callback and moves the
 * dialog only when it receives WM_INITDIALOG.
 */
using GarneNo.Models.Platform;
using System.Drawing;
using System.Windows;

namespace GarneNo.Models.Utils
{
    public class FormDlgUtil
    {
        public FormDlgUtil(System.IntPtr parent)
        {
            ParentRect = Mfc.GetWindowRect(parent);
        }

        public FormDlgUtil(Window parent)
        {
            ParentRect = ScreenUtil.ToPix(new Rect(parent.Left, parent.Top, parent.ActualWidth, parent.ActualHeight));
        }

        private readonly Rectangle ParentRect;

        public void AlignCenter(System.IntPtr hWnd, int msg, System.IntPtr wparam, System.IntPtr lparam)
        {
            if (msg == Mfc.WM_INITDIALOG)
            {
                var rect = Mfc.GetWindowRect(hWnd);
                var loc = new RectUtil().GetLocationCenter(ParentRect, rect.Size);
                // SWP_NOSIZE keeps the dialog's size, and SWP_NOZORDER makes the HWND_TOP argument
                // ignored, so only the position changes.
                Mfc.SetWindowPos(hWnd, Mfc.HWND_TOP, loc.X, loc.Y, 0, 0, Mfc.SWP_SHOWWINDOW | Mfc.SWP_NOSIZE | Mfc.SWP_NOZORDER);
            }
        }
    }
}
