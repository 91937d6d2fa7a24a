/*
 * Dialog for building or editing an ordered set of images that is written to a single file. An
 * empty path means a new set; otherwise the set is loaded from that file once the window has
 * loaded. Add, insert, replace and delete all edit rImages and then call OrderImages to renumber
 * them. Save writes the images through ImageSrcBuilder and stores the shared description list back
 * to the database.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using GarneNo.Models.Platform;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using RalvaZo.Models.Utils;
using GarneNo.Models.Data;
using GarneNo.Models.Utils;

namespace GarneNo.Views.Windows {
	public partial class ImageBinDataModifier : Window {
		/// <summary>
		/// Fetched once from the database; the same list is given to every ImageSrc and saved back
		/// on save.
		/// </summary>
		private readonly List<ImageDescription> rImageDescriptions;
		private readonly string rFilePath;
		public bool IsCreating => string.IsNullOrEmpty(rFilePath);
		public ObservableCollection<ImageSrc> rImages { get; }= new ObservableCollection<ImageSrc>();

		public ImageBinDataModifier(string fpath) {
			// DataContext and the path are set before InitializeComponent, so bindings and
			// IsCreating already see them.
			this.DataContext = this;
			this.rFilePath= fpath;
			InitializeComponent();
			if (!IsCreating) {
				this.Title = App.Current.TryGetString("str_edit_icon_set");
				tbFilePath.Text = this.rFilePath;
				tbFilePath.ToolTip = this.rFilePath;
				tbFilePath.Visibility = Visibility.Visible;
			}
			rImageDescriptions = App.Current.DbUsage.FetchImageSetDescriptions();
			ColorExt.TryUpdateColorRescrFromDb(this);
		}

		private readonly ImageUtil rImageUtil = new();

		private void OnWndLoaded(object sender, RoutedEventArgs e) {
			if (!IsCreating)
				LoadImgs();
		}

		/// <summary>
		/// Each item's Index is set to its position, for example 0, 1, 2 after a removal. Detaching
		/// and reattaching ItemsSource makes the list rebuild its rows from the renumbered items.
		/// </summary>
		private void OrderImages() {
			lbImages.ItemsSource = null;
			for (int i= 0; i< rImages.Count; i++)
				rImages[i].Index = i;
			lbImages.ItemsSource = this.rImages;
		}

		private List<ImageSrc> SelectedItems => 
				lbImages.SelectedItems.Cast<ImageSrc>().ToList();

		/// <summary>
		/// The new files are inserted just after the original, which is removed only if loading
		/// succeeded. For example, replacing item 3 with two files inserts them at 4 and 5;
		/// removing 3 moves them to 3 and 4.
		/// </summary>
		private void Replace(int index) {
			if (AddImgs(index+1)) {
				rImages.RemoveAt(index);
				OrderImages();
			}
		}

		private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e) {
			// A double-click with a modifier key, or one inside the cell with TabIndex 2, is
			// ignored; otherwise the clicked row's image is replaced.
			if (Keyboard.Modifiers != ModifierKeys.None) return;
			DataGridCell cell= (e.OriginalSource as DependencyObject)?.FindAncestorOfType<DataGridCell>();
			if ((cell != null) && (cell.TabIndex == 2)) return;
			DataGridRow row= (e.OriginalSource as DependencyObject)?.FindAncestorOfType<DataGridRow>();
			if (row == null) return;
			ImageSrc src= row.Item as ImageSrc;
			if (src == null)  return;
			Replace(src.Index);
		}

		private void OnKeyDn(object sender, KeyEventArgs e) {
			if (e.Key == Key.Delete) {
				// OnDel does not use its arguments, so null is passed; Handled keeps the key from
				// reaching other handlers.
				OnDel(null, null);
				e.Handled= true;
			}
		}

		private void OnReplace(object sender, RoutedEventArgs e) {
			var lst= this.SelectedItems;
			if (lst.Count != 1) return;
			Replace(lst[0].Index);
		}

		private void OnAdd(object sender, RoutedEventArgs e) {
			// -2 tells AddImgs to append at the end.
			AddImgs(-2);
		}

		/// <summary>
		/// The smallest removed position is kept so that, after renumbering, the item that moved
		/// into it is selected. For example, removing items at 2 and 5 leaves 2, and the item that
		/// was at 3 becomes selected if enough items remain.
		/// </summary>
		private void OnDel(object sender, RoutedEventArgs e) {
			IntIndex fidx= IntIndex.Invalid;
			foreach (var item in this.SelectedItems) {
				IntIndex idx= rImages.IndexOf(item);
				if (idx.IsValid) {
					rImages.RemoveAt(idx);
					if (!fidx.IsValid || idx < fidx) fidx= idx;
				}
			}
			OrderImages();
			if (fidx.IsValidFor(rImages.Count))
				lbImages.SelectedItems.Add(rImages[fidx]);
		}

		private void OnInsertBefore(object sender, RoutedEventArgs e) {
			var lst= this.SelectedItems;
			// Inserts before the first selected item, or at the front when nothing is selected.
			AddImgs(lst.Count > 0 ? lst.Select(x => x.Index).Min() : 0);
		}

		private void OnInsertAfter(object sender, RoutedEventArgs e) {
			var lst= this.SelectedItems;
			// Inserts after the last selected item, or appends (-2) when nothing is selected.
			AddImgs(lst.Count > 0 ? lst.Select(x => x.Index).Max()+1 : -2);
		}

		/// <summary>
		/// Replace is shown only for exactly one selected item; with no selection every entry is
		/// hidden.
		/// </summary>
		private void OnCmOpened(object sender, RoutedEventArgs e) {
			var lst= this.SelectedItems;
			if (lst.Count < 1) {
				miReplace.Visibility= Visibility.Collapsed;
				miDel.Visibility= Visibility.Collapsed;
				miInsBef.Visibility = Visibility.Collapsed;
				miInsAft.Visibility= Visibility.Collapsed;
				return;
			}
			miReplace.Visibility= lst.Count == 1 ? Visibility.Visible : Visibility.Collapsed;
			miDel.Visibility= Visibility.Visible;
			miInsBef.Visibility = Visibility.Visible;
			miInsAft.Visibility= Visibility.Visible;
		}

		/// <summary>
		/// Returns true only when the user picked files and all of them loaded. Index -2 means
		/// append. Each loaded image increments the index, so several files keep their chosen
		/// order. A failure leaves images that were already inserted in place and returns false.
		/// </summary>
		private bool AddImgs(int index) {
			OpenFileDialog dlg= new();
			dlg.Multiselect= true;
			string[] exts= new string[] { "jpeg", "jpg", "jfif", "bmp", "tif", "png", "ico", "gif", "iset" };
			List<string> lst= new();
			foreach (string ext in exts)
				lst.Add(ext.ToUpper() + " Files (*." + ext + ")|*." + ext);
			// The combined filter comes first, for example "All Image
			// Files|*.jpeg;*.jpg;…;*.iset", followed by one entry per extension and a final
			// all-files entry.
			lst.Insert(0, "All Image Files|*." + string.Join(";*.", exts));
			lst.Add("All Files (*.*)|*.*");
			dlg.Filter= string.Join("|", lst);
			if (dlg.ShowDialog() is true) {
				if (index == -2)
					index= rImages.Count;
				try {
				foreach (string fn in dlg.FileNames) {
					FileInfo fileInfo= new(fn);
					// An .iset file is an existing set, and all of its images are inserted in
					// order; any other file becomes one image named after the file without its
					// extension.
					if (".iset".Equals(fileInfo.Extension.ToLower())) {
						ImageSrcParser parser= new(fn);
						List<ImageSrc> srcs= parser.GetAll();
						foreach (ImageSrc src in srcs) {
							src.ImageDescriptions= this.rImageDescriptions;
							rImages.Insert(index, src);
							index++;
						}
					}
					else {
						using (FileStream fileStream= fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read)) {
							using (MemoryStream memoryStream = new()) {
								string nm= fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);
									rImages.Insert(index, new ImageSrc(rImageUtil.TryBitmapFrameFromStream(fileStream)) { ImageDescriptions= this.rImageDescriptions, Name= nm });
									index++;
							}
						}
					}
				}
				}
				catch (Exception exc) {
					MessageBox.Show("Kann nicht Bilder laden! \n " + exc.ToString(),
							"Error", 
							MessageBoxButton.OK, 
							MessageBoxImage.Error);
					OrderImages();
					return false;
				}
				OrderImages();
				return true;
			}
			return false;
		}
    
		private void OnCancel(object sender, RoutedEventArgs e) {
			this.DialogResult= false;
			Close();
		}

		private void OnSave(object sender, RoutedEventArgs e) {
			// A new set asks for a target path; cancelling the dialog returns and keeps the window
			// open.
			string fpath= rFilePath;
			if (IsCreating) {
				SaveFileDialog dlg= new();
				dlg.Filter = ImageSrcBuilder.cImageBinDataFilter;
				DirectoryInfo dir= FileUtil.GetDirectory();
				dlg.InitialDirectory= dir.FullName;
				if (!(dlg.ShowDialog() is true))
					return;
				fpath= dlg.FileName;
			}
			// Any error shows a message and leaves the window open, so the user can try again.
			try {
				ImageSrcBuilder builder= new(fpath);
				builder.SetAll(this.rImages.ToList());
				App.Current.DbUsage.SaveImageSetDescriptions(rImageDescriptions);
				this.DialogResult= true;
				Close();
			}
			catch (Exception exc) {
				MessageBox.Show("Kann nicht speichen! \n " + exc.ToString(),
						"Error", 
						MessageBoxButton.OK, 
						MessageBoxImage.Error);
			}
		}

		/// <summary>
		/// Used only when editing. A parse failure closes the dialog with a false result.
		/// </summary>
		private void LoadImgs() {
			try {
				ImageSrcParser parser= new(rFilePath);
				List<ImageSrc> srcs= parser.GetAll();
				foreach (ImageSrc src in srcs) {
					src.ImageDescriptions= this.rImageDescriptions;
					rImages.Add(src);
				}
			}
			catch (Exception exc) {
				MessageBox.Show("Kann nicht Bilder laden! \n " + exc.ToString(),
						"Error", 
						MessageBoxButton.OK, 
						MessageBoxImage.Error);
				this.DialogResult= false;
				Close();
				return;
			}
			OrderImages();
		}
	}
}
