/*
 * Camera settings dialog that wraps a VideoSetting in a view model and tells that view model to
 * apply or cancel before the base tool-window handling of Apply and No runs.
 */
using GarneNo.Models.Config;
using GarneNo.Models.Media;
using GarneNo.ViewModels.Windows;
using RalvaZo.WPF.Views.Windows;
using System.Windows;

namespace GarneNo.Views.Windows {
	public partial class WinCameraSetting : ToolWindow {
		public readonly VmWinCameraSetting Vm;

		public WinCameraSetting(VideoSetting setting) {
			// The view model is created before InitializeComponent so the XAML bindings find it.
			base.DataContext = Vm = new VmWinCameraSetting(setting);

			InitializeComponent();
			this.ButtonItems.Add(ButtonItemYes);
			this.ButtonItems.Add(ButtonItemNo);
		}

		protected override void OnApply(object sender, RoutedEventArgs e) {
			Vm.TryApply();
			base.OnApply(sender, e);
		}

		protected override void OnNo(object sender, RoutedEventArgs e) {
			Vm.TryCacel();
			base.OnNo(sender, e);
		}
	}
}
