/*
 * Builds a fixed-size tool dialog whose content is a two-by-two grid: the caller's Child sits top
 * right, an optional Cover fills the left column across both rows, and a right-aligned bar of
 * buttons generated from Vm.ButtonItems sits below the child. Derived windows add ButtonItem
 * entries, usually the lazily created OK, Cancel and Apply items, and the bar is rebuilt whenever
 * that collection changes. OK runs OnApply first and closes with a true result only if OnApply
 * left the event marked handled, so overrides veto closing by skipping the base call. Owner, title
 * and string resources are resolved against the running application at construction and load time.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.WPF.Models;
using RalvaZo.WPF.Models.Media;
using RalvaZo.WPF.Models.Platform;
using RalvaZo.WPF.ViewModels.Windows;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;

namespace RalvaZo.WPF.Views.Windows
{
    /// <summary>
    /// XAML content of a derived window goes to Child instead of replacing Window.Content, which
    /// holds the layout grid.
    /// </summary>
    [ContentProperty("Child")]
    public class ToolWindow : Window
    {
        private Border ChildContainer { get; } = new Border { BorderThickness = new Thickness(0) };
        private Border CoverContainer { get; } = new Border { BorderThickness = new Thickness(0) };
        private Grid ButtonContainerContainer { get; } = new Grid();
        /// <summary>
        /// Rows = 1 keeps all buttons on one line; UpdateToolButtons sets Columns to the item count
        /// so each button gets an equal share of the width.
        /// </summary>
        private UniformGrid ButtonContainer { get; } = new UniformGrid { Rows = 1, Margin = new Thickness(18, 0, 18, 15) };

        private readonly VmToolWindow Vm;
        /// <summary>
        /// Cache for the Yes, No and Apply items, filled on first access of the matching property,
        /// so each window hands out one instance per kind.
        /// </summary>
        private ButtonItem[] buttons = new ButtonItem[3];

        /// <summary>
        /// Resource name or literal text for the title part after the application name; when it
        /// resolves to empty, the caller's Title is used instead.
        /// </summary>
        protected virtual string SubTitle { get; } = string.Empty;
        /// <summary>
        /// Raised by Center; subscribers do the actual positioning, which is needed when the owner
        /// is only a native handle.
        /// </summary>
        public static event Action<Window> Centering;

        public FrameworkElement Child
        {
            set
            {
                // Content is already the layout grid here, because SetContent runs in the base
                // constructor before derived XAML assigns Child, so the grid's Background follows
                // the child's Background.
                ChildContainer.Child = value;
                (Content as Panel)?.SetBinding(BackgroundProperty, new Binding("Background") { Source = value });
                // Keeps the cover as tall as the whole content: child ActualHeight 200, margins 10
                // and 10 and a 40-high button bar give a cover height of 260. Each assignment of
                // Child adds one more handler.
                if (null != value)
                    value.SizeChanged += (s, e) => CoverContainer.Height = (Child.ActualHeight + Child.Margin.Top + Child.Margin.Bottom + ButtonContainerContainer.ActualHeight);
            }
            get
            {
                return ChildContainer.Child as FrameworkElement;
            }
        }
        public FrameworkElement Cover
        {
            set
            {
                CoverContainer.Child = value;
            }
            get
            {
                return CoverContainer.Child as FrameworkElement;
            }
        }
        public ObservableCollection<ButtonItem> ButtonItems => Vm.ButtonItems;
        /// <summary>
        /// The literal texts go through GetString, so "_OK", if it passes IsIdentifier, is looked
        /// up under the resource key "str__OK".
        /// </summary>
        protected ButtonItem ButtonItemYes => buttons[0] ?? (buttons[0] = new ButtonItem(true, false) { Text = GetString("_OK"), Clicked = OnYes });
        protected ButtonItem ButtonItemNo => buttons[1] ?? (buttons[1] = new ButtonItem(false, true) { Text = GetString("_Cancel"), Clicked = OnNo });
        protected ButtonItem ButtonItemApply => buttons[2] ?? (buttons[2] = new ButtonItem() { Text = GetString("_Apply"), Clicked = OnApply });


        public ToolWindow()
        {
            // Vm must exist before SetContent, which binds the button bar to it and subscribes to
            // ButtonItems.
            Vm = new VmToolWindow();
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowStyle = WindowStyle.ToolWindow;

            SetContent();
            SetOwner();

            // Merging now lets lookups made during construction, such as the lazily built button
            // texts, see the resources; merging again on every Loaded pairs with the removal on
            // Unloaded.
            AApp.Current?.TryMergeAppResoures(Resources);
            Loaded += (s, e) =>
            {
                AApp.Current?.TryMergeAppResoures(Resources);
                // The title becomes the application name, a dash and the resolved SubTitle, or the
                // Title already set when SubTitle resolves to empty.
                string subTitle = GetString(SubTitle);
                if (string.IsNullOrEmpty(subTitle) && !string.IsNullOrEmpty(Title))
                    subTitle = Title;
                Title = RalvaZo.Models.Platform.AApp.AppName + " - " + subTitle;
            };
            Unloaded += (s, e) => AApp.Current?.TryRemoveAppResoures(Resources);
        }

        public void Center()
        {
            Centering?.Invoke(this);
        }

        /// <summary>
        /// Picks an owner in order: the application's main window, then AApp.Current.Context as a
        /// WPF Window, then Context as a native window handle; if none applies, the window has no
        /// owner.
        /// </summary>
        private void SetOwner()
        {
            Window window = Application.Current?.MainWindow;
            if (null != window)
            {
                Owner = window;
                return;
            }
            window = AApp.Current?.Context as Window;
            if (null != window)
            {
                Owner = window;
                return;
            }
            IntPtr handle = AApp.Current?.Context is IntPtr ? (IntPtr)AApp.Current?.Context : IntPtr.Zero;
            if (IntPtr.Zero != handle)
            {
                // A native handle can only be attached through WindowInteropHelper. WPF's
                // CenterOwner works from the Owner property, which stays unset here, so centering
                // is handed to Centering subscribers once the window is loaded.
                WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);
                windowInteropHelper.Owner = handle;
                Loaded += (s, e) => Center();
            }
        }

        protected string GetString(string name)
        {
            // Text that fails IsIdentifier is returned unchanged; otherwise "str_" plus name is
            // looked up in the window's resources, then in the application's, and name itself is
            // returned when neither holds a string.
            if (!name.IsIdentifier())
                return name;
            return Ex.Try(() =>
            {
                string key = "str_" + name;
                if (Resources[key] is string str1)
                    return str1;
                if (null == Application.Current)
                    return name;
                if (Application.Current.Resources[key] is string str2)
                    return str2;
                return name;
            }, name);
        }

        private void SetContent()
        {
            // Two rows (star, auto) by two columns (auto, star): Child in row 0 column 1, Cover in
            // column 0 across both rows, button bar in row 1 column 1.
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

            grid.Children.Add(ChildContainer);
            Grid.SetRow(ChildContainer, 0);
            Grid.SetColumn(ChildContainer, 1);

            grid.Children.Add(CoverContainer);
            Grid.SetRow(CoverContainer, 0);
            Grid.SetRowSpan(CoverContainer, 2);
            Grid.SetColumn(CoverContainer, 0);

            // The star column before the auto column pushes the button row to the right edge.
            ButtonContainerContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            ButtonContainerContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            ButtonContainerContainer.Children.Add(ButtonContainer);
            Grid.SetColumn(ButtonContainer, 1);
            grid.Children.Add(ButtonContainerContainer);
            Grid.SetRow(ButtonContainerContainer, 1);
            Grid.SetColumn(ButtonContainerContainer, 1);

            ButtonContainerContainer.DataContext = Vm;
            // The bar is hidden when Vm.HasButtons is false; FallbackValue keeps it visible when
            // the binding cannot resolve.
            ButtonContainerContainer.SetBinding(VisibilityProperty, new Binding("HasButtons") { Mode = BindingMode.OneWay, FallbackValue = true, Converter = new BooleanToVisibilityConverter() });
            // Any change to ButtonItems rebuilds every button, so items that derived constructors
            // add after this point still appear.
            ButtonItems.CollectionChanged += (s, e) =>
            {
                UpdateToolButtons();
            };
            UpdateToolButtons();

            Content = grid;
        }

        private void UpdateToolButtons()
        {
            // Discards all existing buttons and creates one per item, in collection order.
            ButtonContainer.Children.Clear();
            ButtonContainer.Columns = ButtonItems.Count;
            int colIndex = 0;
            foreach (ButtonItem btnInfo in ButtonItems)
            {
                Button toolButton = NewToolButton(btnInfo);
                ButtonContainer.Children.Add(toolButton);
                Grid.SetColumn(toolButton, colIndex++);
            }
        }

        private Button NewToolButton(ButtonItem btnInfo)
        {
            #region Label setzen

            Label labelButton = new Label()
            {
                DataContext = btnInfo,
                Style = null, // default style
                FontFamily = RalvaZo.WPF.Models.Media.FontFamily.Tahoma,
                FontSize = 12
            };
            // The label's Target is the Button that contains it, so the access key underscored in
            // Text leads to that button rather than to the label.
            Binding labelBinding = new Binding()
            {
                Mode = BindingMode.OneWay,
                FallbackValue = null,
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Button), 1)
            };
            labelButton.SetBinding(Label.TargetProperty, labelBinding);
            labelButton.SetBinding(ContentControl.ContentProperty, "Text");

            #endregion Label setzen

            Button toolButton = new Button()
            {
                DataContext = btnInfo,
                Style = null, // default style
                Margin = new Thickness(6, 0, 6, 0),
                Padding = new Thickness(1),
                VerticalAlignment = VerticalAlignment.Center,
                Background = RalvaZo.WPF.Models.Media.Brushes.BrushFFF0F0F0,
                BorderBrush = System.Windows.Media.Brushes.Green,
                Focusable = btnInfo.IsFocusable,
                Content = labelButton,
                IsCancel = btnInfo.IsCancel,
                IsDefault = btnInfo.IsDefault
            };
            // Bindings supplied by the item win; otherwise IsEnabled and IsVisible on the
            // ButtonItem (the button's DataContext) drive the button, and both default to true
            // when unresolved.
            toolButton.SetBinding(IsEnabledProperty, btnInfo.BindingIsEnabled ?? new Binding("IsEnabled") { Mode = BindingMode.OneWay, FallbackValue = true });
            toolButton.SetBinding(VisibilityProperty, btnInfo.BindingIsVisible ?? new Binding("IsVisible") { Mode = BindingMode.OneWay, FallbackValue = true, Converter = new BooleanToVisibilityConverter() });
            toolButton.Click += btnInfo.Clicked;
            // Lets code trigger the item's click; after a rebuild it points at the newest button
            // for that item.
            btnInfo.PerformClickHandler = () => toolButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            return toolButton;
        }

        public void Close(bool result)
        {
            // Setting DialogResult throws when the window was not opened with ShowDialog, so it is
            // attempted inside Ex.Try and Close runs either way.
            Ex.Try(() => DialogResult = result);
            Close();
        }

        protected virtual void OnYes(object sender, RoutedEventArgs e)
        {
            // OnApply marks the event handled only when it accepts, and only then does the window
            // close with true; a null e never closes it.
            OnApply(sender, e);
            if (e?.Handled == true)
                Close(true);
        }

        protected virtual void OnNo(object sender, RoutedEventArgs e)
        {
            Close(false);
        }

        protected virtual void OnApply(object sender, RoutedEventArgs e)
        {
            // Base acceptance. Overrides that reject must return without calling this, leaving
            // Handled false.
            if (null != e)
                e.Handled = true;
        }
    }
}
