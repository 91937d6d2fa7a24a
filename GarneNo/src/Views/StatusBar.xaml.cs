/*
 * A WPF status bar is hosted in a native parent window and sized to that window's rectangle on
 * request. It shows either plain text or progress through its view model, mirrors the Caps Lock
 * and Num Lock state, and opens the client/year dialog and the message popup when clicked. Setting
 * Hwnd starts key tracking: it reads the lock-key state once and subscribes to the main frame's
 * keyboard hook, so later Caps or Num releases refresh the state on the dispatcher. Each resize
 * queues a background refresh, and bursts of resizes are merged into one.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using GarneNo.ViewModels.Views;
using GarneNo.Views.Windows;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using static RalvaZo.Models.Ex;
using Point = System.Windows.Point;

namespace GarneNo.Views
{
    /// <summary>
    /// Interaction logic for StatusBar.xaml
    /// </summary>
    public partial class StatusBar : System.Windows.Controls.Primitives.StatusBar, IMfcWpf
    {
        public StatusBar()
        {
            // Vm is created by its property initializer before this body runs, so it is ready when
            // InitializeComponent sets up the bindings.
            DataContext = Vm;
            InitializeComponent();
            // Resizes can arrive in rapid bursts; RefreshBackground merges them into one pending
            // repaint.
            SizeChanged += (sender, e) =>
            {
                RefreshBackground();
            };
        }

        //#########################################################################################
        //  Mfc, needed for proper resizing etc.
        //#########################################################################################

        private nint hwnd;

        public nint Hwnd
        {
            get => hwnd;
            set
            {
                hwnd = value;
                // Reads the current lock-key state now; the hook handler below only reacts to
                // later key releases.
                Vm.UpdateKeyState();
                // Without an app, main frame or hook, no handler is attached and the lock-key
                // state is read only once, here.
                if(App.Current?.MainFrame?.KeyboardHook is not null)
                    App.Current.MainFrame.KeyboardHook.KeyUp += (sender, e) =>
                    {
                        switch (e.KeyCode)
                        {
                            case System.Windows.Forms.Keys.Capital:
                            case System.Windows.Forms.Keys.NumLock:
                                // The refresh is posted to this control's dispatcher at Background
                                // priority instead of running inside the hook callback.
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Vm.UpdateKeyState();
                                }), System.Windows.Threading.DispatcherPriority.Background);
                                break;
                        }
                    };
            }
        }
        public nint ParentHwnd { get; set; }
        public bool IsMaximized = false;

        public void OnParentSizeChanged()
        {
            // Gets the pixel width that ScreenUtil.ToPix returns for a 20-unit horizontal offset;
            // this width is held back from the status bar when the parent is not maximized.
            var widthMinus20 = ScreenUtil.ToPix(new Point(20, 0)).X;
            var rect = Mfc.GetWindowRect(ParentHwnd);
            // Example with a 20-pixel margin: a parent width of 800 gives 780 and a width of 15
            // gives 0; when maximized the full 800 is used.
            var w = IsMaximized ? rect.Width : rect.Width < widthMinus20 ? 0 : rect.Width - widthMinus20;
            var h = rect.Height;
            // Places the bar at 0,0 inside the parent, with the computed width and the parent's
            // full height.
            Mfc.SetWindowPos(Hwnd, IntPtr.Zero, 0, 0, w, h, 6u);
        }

        //#########################################################################################
        //  Actual Class
        //#########################################################################################

        public VmStatusBar Vm { get; } = new VmStatusBar();

        /// <summary>
        /// Pixel height for the parent: the height of tbClientStatus plus two units, converted by
        /// ToPix; results below 20 go through UseIf(20, ...).
        /// </summary>
        public int ParentHeightPixShouldBe =>
            ScreenUtil.ToPix(new Point(0, tbClientStatus.ActualHeight + 2)).Y.UseIf(20, x => x < 20);

        /// <summary>
        /// Dispatcher.Invoke blocks the caller until the update has run on the UI thread. Any
        /// progress value below 1 ends progress mode and ignores the text and maximum: (t, 0.5, 10)
        /// gives Normal, while (t, 3, 10) shows t at 3 of 10.
        /// </summary>
        public void UpdateProgressStatus(string progressText, double progressValue, double progressMaximum) => Dispatcher.Invoke(() =>
        {
            if (1 > progressValue)
            {
                Vm.Mode = StatusBarMode.Normal;
                return;
            }
            Vm.Text = progressText;
            Vm.Mode = StatusBarMode.Progress;
            Vm.ProgressMaximum = progressMaximum;
            Vm.ProgressValue = progressValue;
        }, System.Windows.Threading.DispatcherPriority.Background);

        void OnChangeClientAndYear(object sender, MouseButtonEventArgs e)
        {
            // The dialog opens only while the user is online; it runs inside Try, which receives
            // the app's MsgBox as its second argument.
            if (App.Current.IsUserOnline.Value)
                Try(() => { new ChangeClientAndYear().DoModal(); }, App.Current.MsgBox);
        }

        /// <summary>
        /// The lock is toggled by sending a key press through Mfc, not by setting the state
        /// directly.
        /// </summary>
        void OnSwitchCapsLock(object sender, MouseButtonEventArgs e) => new Mfc().KeyboardPress(System.Windows.Forms.Keys.Capital);
        void OnSwitchNumLock(object sender, MouseButtonEventArgs e) => new Mfc().KeyboardPress(System.Windows.Forms.Keys.NumLock);

        bool isRefreshingBackground = false; // make sure only one is pending at a time
        public void RefreshBackground()
        {
            // If a refresh is already queued, the call returns at once, so any number of calls
            // before idle time leads to a single clone.
            if (isRefreshingBackground) return;
            isRefreshingBackground = true;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                // The flag is cleared before cloning, so a size change that happens after this
                // point queues a new refresh.
                isRefreshingBackground = false;
                // Assigning a cloned brush writes a new value into Background, which makes WPF
                // redraw the background.
                Background = Background.Clone();
            }));
        }
        void OnOpenMsg(object sender, RoutedEventArgs e)
        {
            App.Current.MainFrame.Desktop.PopupMessage(null);
        }
        void OnMouseEnterMsgButton(object sender, MouseEventArgs e)
        {
            // While the pointer is over the message button, StaysOpen is true, so the popup stays
            // open.
            App.Current.MainFrame.Desktop.gdPopupMessages.StaysOpen = true;
        }
        void OnMouseLeaveMsgButton(object sender, MouseEventArgs e)
        {
            // On leaving the button, StaysOpen goes back to false.
            App.Current.MainFrame.Desktop.gdPopupMessages.StaysOpen = false;
        }

        /// <summary>
        /// Reloads the message-icon state from the view model.
        /// </summary>
        public void InvalidateImages() => Vm.UpdateMsgIconState();
    }
}
