/*
 * Window base class for dialogs owned by native MFC windows. ShowDialog attaches a native owner
 * handle and falls back to the main frame's handle when given none. On Loaded, the window is
 * centred over that owner. Close(bool), OnYes and OnNo set DialogResult and close, and OnYes first
 * runs the OnApply hook that subclasses can override.
 */
using System;
using System.Windows;
using System.Windows.Interop;

using GarneNo.Models.Utils;

namespace GarneNo.Views.Controls
{
    public class Window : System.Windows.Window
    {
        public Window()
        {
            Loaded += OnLoaded;
        }

        /// <summary>
        /// 以指定的窗口句柄作为Owner，显示模式对话框
        /// </summary>
        /// <param name="p">
        /// 作为Owner的MFC窗口句柄，如果为 IntPtr.Zero，则使用 Models.Platform.App::Current.MainFrame 的窗口句柄
        /// </param>
        /// <returns>对话框结果，未设置时为 false</returns>
        public bool ShowDialog(IntPtr p)
        {
            // A zero handle falls back to the MFC main frame. If that is also unavailable, the
            // owner stays zero and centring is later skipped.
            if (IntPtr.Zero == p)
                p = Models.Platform.App.Current?.MainFrame?.Hwnd ?? IntPtr.Zero;

            // The helper only stores the native owner. It has to be set before ShowDialog for the
            // modal window to attach to it.
            new WindowInteropHelper(this) { Owner = p };            
            ShowDialog();
            // An unset DialogResult, for example after closing with the title bar button, reports
            // false.
            return DialogResult.GetValueOrDefault();
        }

        /// <summary>
        /// 使用【系统主窗口】作为本窗口的Owner，显示模式对话框
        /// </summary>
        /// <returns></returns>
        public bool DoModal() => ShowDialog(IntPtr.Zero);

        private void OnLoaded(object sender, RoutedEventArgs e) => CentreWindowWithMfcOwner(this);

        /// <summary>
        /// 设置对话框结果并关闭窗口
        /// </summary>
        /// <param name="result"></param>
        public void Close(bool result)
        {
            DialogResult = result;
            Close();
        }

        /// <summary>
        /// OnApply runs before Close(true), so subclasses can commit changes before the dialog
        /// reports success.
        /// </summary>
        protected virtual void OnYes(object sender, RoutedEventArgs e)
        {
            OnApply(sender, e);
            Close(true);
        }

        protected virtual void OnNo(object sender, RoutedEventArgs e) => Close(false);

        protected virtual void OnApply(object sender, RoutedEventArgs e)
        {
        }

        public static void CentreWindowWithMfcOwner(System.Windows.Window win)
        {
            IntPtr p = new WindowInteropHelper(win).Owner;
            if (IntPtr.Zero == p)
            {
                return;
            }

            var ownerWndRectDip = Models.Platform.Mfc.GetWindowRectDip(p);
            // A degenerate owner rectangle, narrower or shorter than one DIP, gives no useful
            // centre, so the default placement is kept.
            if (ownerWndRectDip.Width < 1.0 || ownerWndRectDip.Height < 1.0)
            {
                return;
            }

            var locationCenter = new RectUtil()
                .GetLocationCenter(ownerWndRectDip, new System.Windows.Size(win.Width, win.Height));
            var xyPix = locationCenter.ToPix();
            var sizePix = new Point(win.Width, win.Height).ToPix();
            // The centred position and size are converted to pixels to test them against the
            // screens. Left and Top are still set from the DIP values.
            if (new System.Drawing.Rectangle(xyPix.X, xyPix.Y, sizePix.X, sizePix.Y).IntersectsWithAnyScreen())
            {
                win.WindowStartupLocation = WindowStartupLocation.Manual;
                win.Left = locationCenter.X;
                win.Top = locationCenter.Y;
            }
            else
            {
                //如果居中于MFC父窗口的位置不在任何屏幕之内，
                //转而使用系统默认的 WindowStartupLocation.CenterScreen，
                //否则，本窗口可能会“不可见”
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }
    }
}
