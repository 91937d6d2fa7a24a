/*
 * Lets the user pick an MP3 file. On Save the file is copied to the related file path when one is
 * set, and its bytes are stored as base64 in the data source.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using GarneNo.Models.Data;

using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace GarneNo.ViewModels.Views {
	using RalvaZo.WPF.Models.Platform;

	public class VmSoundPicker : NotifyItem {
		public DbBase64Data Base64Data { get; }
		public string SelectedFilePath { get; private set; }
		public ICommand CmdSelectFilePath { get; }
		public VmSoundPicker(string fullSource) {
			Base64Data = new DbBase64ArrayIndices(fullSource).ToDbBase64Data<DbSoundArray>(true);
			CmdSelectFilePath = new RalvaZo.WPF.Models.Data.RelayCommand(TrySelectFilePath);
		}
		/// <summary>
		/// The first chosen file replaces the selection; the change is raised by hand because the
		/// setter does not notify.
		/// </summary>
		private void TrySelectFilePath() {
			Ex.Try(() => {
				if (AApp.Current.ShowDialogFileOpen(false,
					"Audio files|*.mp3",
					SelectedFilePath,
					"Bitte wählen Sie eine Audiodatei!",
					"") is string[] files
					&& files.FirstOrDefault() is string file
				) {
					SelectedFilePath = file;
					NotifyPropertyChanged(nameof(SelectedFilePath));
				}
			}, RalvaZo.WPF.Models.Platform.AApp.Current.MsgBox);
		}
		/// <summary>
		/// Does nothing without a selection. The copy to RelatedFilePath happens only when that
		/// path is set, and the stored bytes only when Source is non-null.
		/// </summary>
		public void Save() {
			if (String.IsNullOrEmpty(SelectedFilePath)) {
				return;
			}
			if (!String.IsNullOrEmpty(Base64Data.RelatedFilePath)) {
				using (var stream = File.OpenRead(SelectedFilePath)) {
					new FileInfo(Base64Data.RelatedFilePath).Write(stream);
				}
			}
			Base64Data.Source?.StoreBase64Source(File.ReadAllBytes(SelectedFilePath));
		}
	}
}
