/*
 * Asks the user to choose between an old and a new image by clicking one of them, then confirm the
 * choice. The window refuses to close until the confirm button has run OnApply.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using GarneNo.Models.Data;
using GarneNo.ViewModels.Windows;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;
using RalvaZo.WPF.Views.Windows;

namespace GarneNo.Views.Windows {
	/// <summary>
	/// Interaction logic for WinChangingImageConfirmation.xaml
	/// </summary>
	public partial class WinChangingImageConfirmation : ToolWindow {
		public readonly VmWinChangingImageConfirmation Vm;
		private bool confirmed= false;

		public WinChangingImageConfirmation(ImageSource oldImageSource, ImageSource newImageSource) {
			base.DataContext= Vm= new VmWinChangingImageConfirmation(oldImageSource, newImageSource);
			InitializeComponent();
			ButtonItemYes.Text= "_Confirm";
			this.ButtonItems.Add(ButtonItemYes);
		}

		/// <summary>
		/// Clicking an image only sets the matching flag on the view model; the choice still needs
		/// confirming.
		/// </summary>
		private void Old_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
			Vm.ShouldUseOldImage = true;
		}

		private void New_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
			Vm.ShouldUseNewImage = true;
		}

		protected override void OnApply(object sender, RoutedEventArgs e) {
			base.OnApply(sender, e);
			this.confirmed= true;
		}

		/// <summary>
		/// Any close before confirmation, including the title-bar close button, is cancelled with a
		/// warning.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e) {
			if (!confirmed) {
				AApp.Current.MsgBox("Bitte bestätigen Sie Ihre Auswahl!", MsgLevel.Warning);
				e.Cancel= true;
			}
			base.OnClosing(e);
		}
	}
}
