/*
 * A fixed-size tool window that stays out of the taskbar and is centred on its owner. Its real
 * content is always a ToolWindowContent, and user content goes into SubContent, which XAML child
 * content also targets. The hiding DataContext and SubContent properties keep the sub content's
 * DataContext equal to the window's.
 */
using System.Windows;
using System.Collections.ObjectModel;
using GarneNo.Models.Platform;
using GarneNo.ViewModels.Views;
using System.Windows.Markup;

namespace GarneNo.Views.Controls
{
    /// <summary>
    /// 简单窗口，要显示什么内容，直接继承使用，或当做一个模块灵活加入窗口间复用
    /// <para>说它简单，因为没有Title Bar，Status Bar，但工具右键菜单，简单的按钮是和父窗口一样的</para>
    /// </summary>
    [ContentProperty("SubContent")]
    public partial class ToolWindow : Window// 和ToolWindowContent耦合严重，不能替换content
    {
        public new ToolWindowContent Content => base.Content as ToolWindowContent;
        public new object DataContext { get => base.DataContext; set { base.DataContext = value; var child = Content.SubContent as FrameworkElement; if (null != child) child.DataContext = value; } }
        public UIElement SubContent { get => Content.SubContent; set { Content.SubContent = value; var child = Content.SubContent as FrameworkElement; if (null != child) child.DataContext = DataContext; } }

        public ObservableCollection<ButtonItem> ButtonItems => Content.Vm.ButtonItems;
        /// <summary>
        /// The Yes, No and Apply buttons are created on first access and cached in slots 0, 1 and
        /// 2, so each property returns the same ButtonItem every time.
        /// </summary>
        ButtonItem[] buttons = new ButtonItem[3];
        protected ButtonItem ButtonItemYes => buttons[0] ?? (buttons[0] = new ButtonItem(true, false) { Text = App.Current.TryGetString("OK"), Click = OnYes });
        protected ButtonItem ButtonItemNo => buttons[1] ?? (buttons[1] = new ButtonItem(false, true) { Text = App.Current.TryGetString("Cancel"), Click = OnNo });
        protected ButtonItem ButtonItemApply => buttons[2] ?? (buttons[2] = new ButtonItem { Text = App.Current.TryGetString("Apply"), Click = OnApply });

        public ToolWindow()
        {
            // This must be set first, because Content, DataContext and SubContent all read
            // base.Content as a ToolWindowContent.
            base.Content = new ToolWindowContent();
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowStyle = WindowStyle.ToolWindow;
        }
    }
}
