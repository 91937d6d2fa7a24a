/*
 * View model for a tool window that holds a bindable list of dialog buttons and reports whether
 * any of them is visible. Each ButtonItem raises change notifications for its text, focusability,
 * visibility and enabled state through SetProperty. It also carries optional bindings and click
 * delegates, while IsDefault and IsCancel are fixed at construction.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using RalvaZo.Models.Items;

namespace RalvaZo.WPF.ViewModels.Windows
{
    public class VmToolWindow : VmNotifyItem
    {
        /// <summary>
        /// True when at least one button is visible; an empty collection gives false.
        /// </summary>
        public bool HasButtons => ButtonItems.FirstOrDefault(x => x.IsVisible) != null;
        public ObservableCollection<ButtonItem> ButtonItems { get; } = new ObservableCollection<ButtonItem>();

        public VmToolWindow()
        {
            // HasButtons is computed, so adds and removes must raise its notification; changing an
            // existing item's IsVisible does not fire CollectionChanged and so does not refresh
            // it.
            ButtonItems.CollectionChanged += (sender, e) => NotifyPropertyChanged(nameof(HasButtons));
        }
    }

    public class ButtonItem : NotifyItem
    {
        public bool IsDefault { get; }
        public bool IsCancel { get; }
            
        string text = string.Empty;
        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        bool isFocusable = true;
        public bool IsFocusable
        {
            get => isFocusable;
            set => SetProperty(ref isFocusable, value);
        }

        bool isVisible = true;
        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }

        bool isEnabled = true;
        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }

        public BindingBase BindingIsVisible { get; set; }
        public BindingBase BindingIsEnabled { get; set; }
        public RoutedEventHandler Clicked;
        public System.Action PerformClickHandler;

        public ButtonItem()
        {
        }

        public ButtonItem(bool isDefault, bool isCancel)
        {
            this.IsDefault = isDefault;
            this.IsCancel = isCancel;
        }

        /// <summary>
        /// Runs PerformClickHandler if one is set and does nothing otherwise; Clicked is not raised
        /// here.
        /// </summary>
        public void PerformClick()
        {
            PerformClickHandler?.Invoke();
        }
    }
}
