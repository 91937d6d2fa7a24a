/*
 * Holds the buttons a tool window shows, as bindable items. ButtonItem carries text and focus,
 * visibility and enabled flags, all with change notification, plus a Click handler. Its IsDefault
 * and IsCancel are fixed at construction. VmToolWindowContent re-raises HasButtons on every change
 * to its collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using RalvaZo.Models.Items;

namespace GarneNo.ViewModels.Views
{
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

		public bool isEnabled = true;

		public bool IsEnabled
		{
			get => isEnabled;
			set => SetProperty(ref isEnabled, value);
		}

		/// <summary>
		/// A plain public delegate field, not an event, so assigning replaces any handler set
		/// before.
		/// </summary>
		public RoutedEventHandler Click;

		/// <summary>
		/// Leaves IsDefault and IsCancel false.
		/// </summary>
		public ButtonItem() { }

		public ButtonItem(bool isDefault, bool isCancel)
		{
			this.IsDefault = isDefault;
			this.IsCancel = isCancel;
		}
	}

	public class VmToolWindowContent : NotifyItem
	{
		public ObservableCollection<ButtonItem> ButtonItems { get; } = new ObservableCollection<ButtonItem>();
		public bool HasButtons => ButtonItems.Count > 0;

		public VmToolWindowContent()
		{
			ButtonItems.CollectionChanged += (sender, e) => NotifyPropertyChanged(nameof(HasButtons));
		}
	}
}
