/*
 * Describes one button as a bindable item: the text and three flags are stored through the
 * inherited SetProperty, the default and cancel roles are fixed when it is built, and
 * PerformClickHandler lets code trigger a click.
 */
using System;
using RalvaZo.Models.Items;
using System.Windows;
using System.Windows.Data;

namespace RalvaZo.WPF.ViewModels.Windows
{
	public class ButtonInfo : NotifyItem
	{
		private string text = string.Empty;
		private bool isFocusable = true;
		private bool isVisible = true;
		private bool isEnabled = true;

		public RoutedEventHandler Clicked;

		public Action PerformClickHandler;

		public bool IsDefault { get; }
		public bool IsCancel { get; }

		public string Text { get { return text; } set { SetProperty(ref text, value); } }
		public bool IsFocusable { get { return isFocusable; } set { SetProperty(ref isFocusable, value); } }
		public bool IsVisible { get { return isVisible; } set { SetProperty(ref isVisible, value); } }
		public bool IsEnabled { get { return isEnabled; } set { SetProperty(ref isEnabled, value); } }

		public BindingBase BindingIsVisible { get; set; }
		public BindingBase BindingIsEnabled { get; set; }

		// **********

		public ButtonInfo() { }

		/// <summary>
		/// The default and cancel roles are get-only, so only this constructor can set them; the
		/// parameterless one leaves both false.
		/// </summary>
		public ButtonInfo(bool isDefault, bool isCancel)
		{
			IsDefault = isDefault;
			IsCancel = isCancel;
		}

		// **********

		public void PerformClick()
		{
			// Does nothing while no handler is assigned.
			PerformClickHandler?.Invoke();
		}

	}
}
