using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using RalvaZo.Models;
using GarneNo.Models.Config;
using GarneNo.Models.Data;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using GarneNo.ViewModels;
using GarneNo.Views;
using GarneNo.Views.Windows;

namespace Host
{
    /// <summary>
    /// Does the native host's part and no more: a window standing for the MFC main frame, App over
    /// the command line, MainFrame on the window's handle, the handlers the host sets, Login, and
    /// the panes embedded as child windows of the frame.
    /// </summary>
    public static class Program
    {
        private const int cWsChildVisible = 0x50000000;
        private const int cMenutreeWidth = 260;
        private const int cSearchBoxHeight = 26;

        [STAThread]
        public static void Main()
        {
            var cl = Environment.CommandLine.Trim();
            var end = cl.StartsWith("\"") ? cl.IndexOf('"', 1) + 1 : cl.IndexOf(' ');
            using (var app = new App(end > 0 ? cl.Substring(end) : string.Empty))
            {
                var frame = new Window { Title = app.AppTitle, Width = 1100, Height = 750, Content = new Border() };
                frame.Show();
                using (var mainFrame = new MainFrame(new WindowInteropHelper(frame).Handle))
                {
                    app.MainFrame = mainFrame;
                    // What WM_SIZE (0 restored, 1 minimized, 2 maximized) and WM_ACTIVATE tell the native host.
                    frame.StateChanged += (s, e) => mainFrame.SizeType.Value = (int)frame.WindowState;
                    frame.Activated += (s, e) => mainFrame.IsActive.Value = true;
                    frame.Deactivated += (s, e) => mainFrame.IsActive.Value = false;
                    SetHandlers(app, mainFrame, frame);
                    if (!NewLogin(app).DoModal())
                        return;
                    PlacePanes(frame, mainFrame);
                    SetFocusHandlers(mainFrame);
                    // While the panes still have their windows: the desktop's moved, dropped and
                    // deleted items, and the desktop's and the screen's sizes in pixels.
                    frame.Closing += (s, e) => Ex.Try(() =>
                    {
                        mainFrame.Desktop.SaveDesktopInfo();
                        var desktop = new Point(mainFrame.Desktop.ActualWidth, mainFrame.Desktop.ActualHeight).ToPix();
                        var screen = new Point(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight).ToPix();
                        mainFrame.Desktop.SaveDesktopAndScreenSizes(desktop.X, desktop.Y, screen.X, screen.Y);
                    }, app.MsgBox);
                    frame.Closed += (s, e) =>
                    {
                        Ex.Try(mainFrame.SearchBox.SaveUserHistory);
                        Dispatcher.CurrentDispatcher.InvokeShutdown();
                    };
                    Dispatcher.Run();
                }
            }
        }

        /// <summary>
        /// The handlers the native host sets on App. Opening a memo's dialog is the native dialog
        /// engine's work; the host's share is the last memo, the search history and the tree.
        /// </summary>
        private static void SetHandlers(App app, MainFrame mainFrame, Window frame)
        {
            app.StartMemoHandler = memo =>
            {
                VmChildDialog.LastMemo = memo;
                mainFrame.SearchBox.AddUserHistory(memo);
                mainFrame.Menutree.SelectMenu(memo);
            };

            var cfg = new RegCfg();
            app.LoadSettingGeneralHandler = () =>
            {
                var g = new SettingGeneral();
                g.ShouldAutoHideMenu.Apply("0" != cfg.Get(nameof(g.ShouldAutoHideMenu)));
                g.ShouldShowActualModuleInMenu.Apply("0" != cfg.Get(nameof(g.ShouldShowActualModuleInMenu)));
                g.ShouldHideClickFieldsInTable.Apply("1" == cfg.Get(nameof(g.ShouldHideClickFieldsInTable)));
                g.ShouldLoginWithWindowUsername.Apply("1" == cfg.Get(nameof(g.ShouldLoginWithWindowUsername)));
                g.IsWaitingNotificationDisabled.Apply("1" == cfg.Get(nameof(g.IsWaitingNotificationDisabled)));
                g.PathWordForms.Apply(cfg.Get(nameof(g.PathWordForms)));
                g.PathExcelForms.Apply(cfg.Get(nameof(g.PathExcelForms)));
                g.PathImages.Apply(cfg.Get(nameof(g.PathImages)));
                g.IsWrodViewerEnabled.Apply("1" == cfg.Get(nameof(g.IsWrodViewerEnabled)));
                g.PathWordViewer.Apply(cfg.Get(nameof(g.PathWordViewer)));
                return g;
            };
            app.SaveSettingGeneralHandler = g =>
            {
                string B(bool b) => b ? "1" : "0";
                cfg.TrySet(nameof(g.ShouldAutoHideMenu), B(g.ShouldAutoHideMenu.Value));
                cfg.TrySet(nameof(g.ShouldShowActualModuleInMenu), B(g.ShouldShowActualModuleInMenu.Value));
                cfg.TrySet(nameof(g.ShouldHideClickFieldsInTable), B(g.ShouldHideClickFieldsInTable.Value));
                cfg.TrySet(nameof(g.ShouldLoginWithWindowUsername), B(g.ShouldLoginWithWindowUsername.Value));
                cfg.TrySet(nameof(g.IsWaitingNotificationDisabled), B(g.IsWaitingNotificationDisabled.Value));
                cfg.TrySet(nameof(g.PathWordForms), g.PathWordForms.Value);
                cfg.TrySet(nameof(g.PathExcelForms), g.PathExcelForms.Value);
                cfg.TrySet(nameof(g.PathImages), g.PathImages.Value);
                cfg.TrySet(nameof(g.IsWrodViewerEnabled), B(g.IsWrodViewerEnabled.Value));
                cfg.TrySet(nameof(g.PathWordViewer), g.PathWordViewer.Value);
            };

            // A dialog still open keeps its module, client and year.
            app.ChangeLoginRequester.Requested += () => VmChildDialog.ChildDialogs.Count == 0;
            app.ClientAndYearChanged = (client, year) =>
            {
                app.Data.Client.Value = client;
                frame.Title = $"{app.AppTitle} - {client} / {year}";
            };
            // Online or in another module: the panes show that module's menus, desktop and history.
            app.LoginStateChanged += () =>
            {
                frame.Title = $"{app.AppTitle} - {app.CurrentUci?.Uci} - {app.Data.CurrentClientIndex.Value} / {app.Data.CurrentYear.Value}";
                mainFrame.Menutree.TryResetMenus(null);
                mainFrame.Desktop.TryFetchDesktopItems();
                Ex.Try(mainFrame.SearchBox.LoadUserHistory, app.MsgBox);
            };
        }

        /// <summary>
        /// Login with the host's handlers: new credentials sign in on the system UCI and list the
        /// modules; the chosen module is opened and offers its clients, years and workstations.
        /// Login's OK saves the choice and brings the user online.
        /// </summary>
        private static Login NewLogin(App app)
        {
            var login = new Login
            {
                LoginHandler = l =>
                {
                    l.ResetOptions();
                    l.Ucis.Clear();
                    if (Ex.Try(() => app.Login(l.TbUser.Text, l.PbPassword.Password)))
                    {
                        l.FetchUcis();
                        l.HasUcis = l.Ucis.Count > 0;
                        l.TryFetchSingleUci();
                        if (l.Ucis.Count > 0)
                            l.CbModule.SelectedIndex = Math.Max(0, l.GetUciIndex(app.CmdLineArgs.szUCI ?? string.Empty));
                    }
                    l.UpdateOptions();
                },
                ModuleChangedHandler = l =>
                {
                    l.ResetOptions();
                    var i = l.CbModule.SelectedIndex;
                    if (i > -1 && Ex.Try(() => app.ChangeUci(app.Ucis[i]), app.MsgBox))
                    {
                        if (l.FetchClients() > 0)
                        {
                            l.ClientSelected = app.Data.CurrentClientIndex.Value;
                            l.YearSelected = app.Data.CurrentYear.Value;
                        }
                        l.FetchWorkstations();
                        l.SetCurrentWorkstation();
                    }
                    l.UpdateOptions();
                },
            };
            login.SetLoginInfos(app.CmdLineArgs.szUser ?? string.Empty, app.CmdLineArgs.szPass ?? string.Empty);
            return login;
        }

        /// <summary>
        /// Embeds the panes MainFrame made, and the StatusBar the host makes, as child windows of
        /// the frame and keeps them laid out: search box over the menu tree on the left, desktop
        /// on the right, status bar in its strip along the bottom.
        /// </summary>
        private static void PlacePanes(Window frame, MainFrame mainFrame)
        {
            var search = Embed(mainFrame.Hwnd, mainFrame.SearchBox);
            mainFrame.SearchBox.Hwnd = search.Handle;
            // Menutree hooks the search box's text box, which exists once the template is applied.
            mainFrame.SearchBox.UpdateLayout();
            mainFrame.Menutree.SearchBox = mainFrame.SearchBox;
            var menutree = Embed(mainFrame.Hwnd, mainFrame.Menutree);
            mainFrame.Menutree.Hwnd = menutree.Handle;
            var desktop = Embed(mainFrame.Hwnd, mainFrame.Desktop);
            mainFrame.Desktop.Hwnd = desktop.Handle;
            var strip = Embed(mainFrame.Hwnd, null);
            var statusBar = new StatusBar { ParentHwnd = strip.Handle };
            statusBar.Hwnd = Embed(strip.Handle, statusBar).Handle;

            void Layout(System.Drawing.Point size)
            {
                var y = Math.Max(0, size.Y - statusBar.ParentHeightPixShouldBe);
                Mfc.SetWindowPos(search.Handle, IntPtr.Zero, 0, 0, cMenutreeWidth, cSearchBoxHeight, Mfc.SWP_NOZORDER);
                Mfc.SetWindowPos(menutree.Handle, IntPtr.Zero, 0, cSearchBoxHeight, cMenutreeWidth, Math.Max(0, y - cSearchBoxHeight), Mfc.SWP_NOZORDER);
                Mfc.SetWindowPos(desktop.Handle, IntPtr.Zero, cMenutreeWidth, 0, Math.Max(0, size.X - cMenutreeWidth), y, Mfc.SWP_NOZORDER);
                Mfc.SetWindowPos(strip.Handle, IntPtr.Zero, 0, y, size.X, size.Y - y, Mfc.SWP_NOZORDER);
                statusBar.IsMaximized = WindowState.Maximized == frame.WindowState;
                statusBar.OnParentSizeChanged();
            }
            var client = (FrameworkElement)frame.Content;
            client.SizeChanged += (s, e) => Layout(new Point(e.NewSize.Width, e.NewSize.Height).ToPix());
            Layout(new Point(client.ActualWidth, client.ActualHeight).ToPix());
        }

        /// <summary>
        /// The focus handlers the panes declare: Tab goes between the search box and the menu tree
        /// (from the desktop to the tree), a letter typed in the tree or on the desktop starts a
        /// search with it, Esc in the search box clears it and goes back to the tree.
        /// </summary>
        private static void SetFocusHandlers(MainFrame mainFrame)
        {
            var search = mainFrame.SearchBox;
            var menutree = mainFrame.Menutree;
            void FocusSearchBox(string letter, bool shift)
            {
                var tb = search.SearchBoxTextBox;
                if (letter.Length > 0)
                    tb.Text = shift ? letter : letter.ToLowerInvariant();
                search.Focus();
                // After the focus (which selects the whole text), so the next letter is added.
                search.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => tb.CaretIndex = tb.Text.Length));
            }
            menutree.FocusSearchBoxHandler = mainFrame.Desktop.FocusSearchBoxHandler = FocusSearchBox;
            search.FocusMenutreeHandler = mainFrame.Desktop.FocusMenutreeHandler = menutree.Focus;
            search.EscKeyPressedHandler = () =>
            {
                search.Text = string.Empty;
                menutree.Focus();
            };
        }

        /// <summary>
        /// A visible child window of parent showing pane (an empty one for null).
        /// </summary>
        private static HwndSource Embed(IntPtr parent, Visual pane)
            => new HwndSource(new HwndSourceParameters(pane?.GetType().Name ?? "Strip") { ParentWindow = parent, WindowStyle = cWsChildVisible }) { RootVisual = pane };
    }
}
