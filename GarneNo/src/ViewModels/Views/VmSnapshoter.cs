/*
 * Drives a camera preview and saves each snapshot as a numbered file beside the image path held in
 * DbImage's related file path. Whenever that path changes, TryUpdateImageDir searches its
 * directory for files named "<name>_<number>" and shows the highest-numbered one. TryStartPreview
 * tries openable Peak cameras first, then free uEye cameras, then the first DirectShow device, and
 * reports every failure as one message in ExMsg. TrySnapshot asks the base capturer for a frame.
 * PaintImage then saves it under the next free index, waits out a two-second minimum, updates the
 * shown image and ends the snapshot.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using GarneNo.Models.Data;
using GarneNo.Models.Media.IDS;
using peak.ipl;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Stretch = System.Windows.Media.Stretch;

namespace GarneNo.ViewModels.Views {
	using DBitmap = System.Drawing.Bitmap;
	
	public class VmSnapshoter : Models.Media.VideoCapturer {
		private Stretch stretch = Stretch.Uniform;
		private string exMsg;
		private string imageDirLastImagePath;
		private BitmapImage imageDirLastImage;
		public DbImage DbImage { get; }
		public string ExMsg { get { return exMsg; } private set { SetProperty(ref exMsg, value); } }
		/// <summary>
		/// Passing null clears ExMsg; TryStartPreview clears it before probing and again after each
		/// successful start.
		/// </summary>
		public void SendException(Exception ex) {
			ExMsg = ex == null
				? null : Ex.GetMessage(ex);
		}
		public Stretch Stretch { get { return stretch; } set { SetProperty(ref stretch, value); } }
		public ICommand CmdSwitchImageStretch { get; }
		public ICommand CmdOpenImage { get; }
		public BitmapImage ImageDirLastImage { get { return imageDirLastImage; } set { SetProperty(ref imageDirLastImage, value); } }
		public VmSnapshoter(string fullSource) {
			DbImage = new DbImage(fullSource, false);
			CmdSwitchImageStretch = new RelayCommand(TrySwitchImageStretch); ;
			CmdOpenImage = new RelayCommand(TryOpenImage); ;
			DbImage.Base64Data.RelatedFilePath.Changed += TryUpdateImageDir;
		}
		/// <summary>
		/// Steps Stretch through the four WPF values in enum order and wraps around, e.g. Uniform
		/// (2) becomes UniformToFill (3), and 3 becomes (3+1)%4 = 0, None.
		/// </summary>
		private void TrySwitchImageStretch() {
			var v = (int)stretch;
			v = ++v % 4;
			Stretch = (Stretch)v;
		}
		/// <summary>
		/// Opens the last found or saved snapshot with the shell's default handler; it does nothing
		/// while no snapshot path is known.
		/// </summary>
		private void TryOpenImage() {
			Ex.Try(() => {
				if (String.IsNullOrEmpty(imageDirLastImagePath)) {
					return;
				}
				Process.Start(imageDirLastImagePath);
			}, AApp.Current.MsgBox);
		}

		/// <summary>
		/// Parses the text after the last underscore of each "&lt;imgName&gt;_*" file and drops
		/// entries ToIndex marks invalid, e.g. "cam_002.png" and "cam_010.png" give 2 and 10 in
		/// ascending order.
		/// </summary>
		private IEnumerable<int> GetExistedImageIndexes(DirectoryInfo imageDirInf, string imgName) {
			return imageDirInf.GetFiles($"{imgName}_*", SearchOption.TopDirectoryOnly)
				.Select(x => Path.GetFileNameWithoutExtension(x.Name).Split('_').Last())
				.Select(x => x.ToIndex(-1))
				.Where(x => x.IsValid)
				.Select(x => x.Value)
				.OrderBy(x => x);
		}
		private string ImageFilePath => DbImage.Base64Data.RelatedFilePath;
		/// <summary>
		/// Used by PaintImage as a guard, so a snapshot fails with a NotSpecified message when no
		/// path is set.
		/// </summary>
		private FileInfo GetImageFileInfo() {
			if (String.IsNullOrEmpty(ImageFilePath)) {
				throw MsgCodeExt.TryGetException(MsgCode.NotSpecified, "\"CAM\"");
			}
			return new FileInfo(ImageFilePath);
		}
		/// <summary>
		/// tmp stays null unless a matching file is found, so the finally block clears
		/// ImageDirLastImage for an empty path, a missing directory or no match; the early return
		/// inside try still runs finally.
		/// </summary>
		private void TryUpdateImageDir() {
			Ex.Try(() => {
				string tmp = null;
				try {
					// get snapshot directory and file name
					if (!String.IsNullOrEmpty(ImageFilePath)) {
						var imgInf = GetImageFileInfo();
						string imageDirInf = imgInf.Directory.FullName;
						string imgName = Path.GetFileNameWithoutExtension(imgInf.Name);
						// to enumerate files must the directory exist
						var dirInfo = new DirectoryInfo(imageDirInf);
						if (!dirInfo.Exists) {
							return;
						}
						tmp = dirInfo.GetFiles($"{imgName}_*", SearchOption.TopDirectoryOnly)
							.Select(x => new { Index = Path.GetFileNameWithoutExtension(x.Name).Split('_').Last().ToIndex(-1), FileInfo = x })
							.Where(x => x.Index.IsValid)
							.OrderBy(x => x.Index.Value)
							.LastOrDefault()?.FileInfo.FullName;
					}
				} finally {
					imageDirLastImagePath = tmp;
					if (String.IsNullOrEmpty(tmp)) {
						ImageDirLastImage = null;
					} else {
						var image = new BitmapImage();
						image.BeginInit();
						image.UriSource = new Uri(tmp, UriKind.Absolute);
						image.EndInit();
						ImageDirLastImage = image;
					}
				}
			}, AApp.Current.MsgBox);
		}
		/// <summary>
		/// exs gathers errors from each device probe so the final AggregateException lists them
		/// after the outer error.
		/// </summary>
		public void TryStartPreview() {
			var exs = new List<Exception>();
			Ex.Try(() => {
				SendException(null);
				// Ranks openable Peak cameras: model "U3-388xCP-C" first (-1), other models
				// starting with "U" next (1), all others last (2).
				var cam = Ex.Try(() => PeakCameraExt.GetCameraInfos().Where(x => x.IsOpenable()).OrderBy(x => {
					var model = x.ModelName();
					if ("U3-388xCP-C".Equals(model)) {
						return -1;
					} else if (model.StartsWith("U")) {
						return 1;
					} else {
						return 2;
					}
				}).FirstOrDefault(),
				null,
				ex => {
					exs.Add(ex);
				});
				if (cam != null) {
					VideoInputDevicePeak = cam;
					StartPreview();
					SendException(null);
					return;
				}
				// Ranks free uEye cameras 1 to 4 by model; the cast to nullable makes
				// FirstOrDefault return null when none is found, which the check below relies on.
				var idsDeviceInfo = Ex.Try(() => UEyeCameraExt.GetCameraInfos().Where(x => !x.InUse).OrderBy(x => {
					if ("UI1007XS".Equals(x.Model)) {
						return 1;
					} else if (x.Model.StartsWith("UI")) {
						return 2;
					} else if (x.Model.StartsWith("U")) {
						return 3;
					} else {
						return 4;
					}
				}).Cast<uEye.Types.CameraInformation?>().FirstOrDefault(),
				default,
				ex => {
					exs.Add(ex);
				});
				if (idsDeviceInfo != null) {
					VideoInputDeviceUeye = idsDeviceInfo;
					StartPreview();
					SendException(null);
					return;
				}
				// Last resort: throws NoCamera when the base capturer lists no DirectShow devices.
				MsgCodeExt.ThrowIfTrue(1 > VideoInputDevices.Count, MsgCode.NoCamera);
				VideoInputDeviceMoniker = VideoInputDevices.Cast<AForge.Video.DirectShow.FilterInfo>().First().MonikerString;
				StartPreview();
				SendException(null);
			}, ex => {
				Ex.Try(StopPreview);
				exs.Insert(0, ex);
				ex = new AggregateException(MsgCode.CannotStartCamera.GetMessage(), exs);
				SendException(ex);
			});
		}
		public void TryStopPreview() {
			Ex.Try(StopPreview);
		}
		public void TrySnapshot() {
			Ex.TryTask(() => {
				// Serialises BeginSnapshot calls from concurrent snapshot tasks on this instance.
				lock(this) {
					BeginSnapshot(PaintImage);
				}
			}, AApp.Current.MsgBox);
		}

		/// <summary>
		/// exitima is a deadline two seconds after the start. strv makes EndSnapshot run exactly
		/// once: explicitly after the UI update on success, otherwise from finally.
		/// </summary>
		private void PaintImage(DBitmap bmp) {
			Ex.Try(() => {
				var exitima = DateTime.Now.Ticks + new TimeSpan(0, 0, 2).Ticks;
				var strv = true;
				try {
					var imgInf = GetImageFileInfo();
					Extensions.ThrowIfTrue(Directory.Exists(imgInf.FullName), $"CAM \"{ImageFilePath}\" can not be specified with a directory");
					// get snapshot directory and file name
					string imageDirInf = imgInf.Directory.FullName;
					string imgName = Path.GetFileNameWithoutExtension(imgInf.Name);
					string imgExt = imgInf.Extension;
					var dirInfo = new DirectoryInfo(imageDirInf);
					if (!dirInfo.Exists) {
						dirInfo.Create();
					}
					// next file index
					var imgIdx = GetExistedImageIndexes(dirInfo, imgName).LastOrDefault() + 1;
					// save
					string filePath = Path.Combine(dirInfo.FullName, $"{imgName}_{imgIdx:000}{imgExt}");

					if (String.Compare(".BMP", imgExt, StringComparison.InvariantCultureIgnoreCase) == 0) { // no compression
						using (var fs = File.OpenWrite(filePath)) {
							bmp.Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
						}
					} else {
						// Encoder lists look like "*.JPG;*.JPEG", so ".jpg" is turned into "*.JPG"
						// for an exact match.
						var starUpperImgExt = '*' + imgExt.ToUpperInvariant();
						var enc = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders()
							.FirstOrDefault(
								x => x.FilenameExtension.Split(';').Contains(starUpperImgExt)
							);
						if (enc != null) { // try to set compression level
							// Create an Encoder object based on the GUID for the Quality parameter category.
							System.Drawing.Imaging.Encoder qualeEnc = System.Drawing.Imaging.Encoder.Quality;

							// Create an EncoderParameters object. 
							// An EncoderParameters object has an array of EncoderParameter 
							// objects. In this case, there is only one EncoderParameter object in the array.
							var encPar = new System.Drawing.Imaging.EncoderParameter(qualeEnc, 100L);
							System.Drawing.Imaging.EncoderParameters encPars = new System.Drawing.Imaging.EncoderParameters(1);
							System.Drawing.Imaging.EncoderParameter encPar2 = null;
							// TIFF encoders also get an uncompressed setting as a second
							// parameter; every other matched encoder gets only quality 100.
							if (enc.FilenameExtension.Split(';').Contains("*.TIFF")) {
								// Save the bitmap as a TIFF file without compression.
								encPar2 = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)System.Drawing.Imaging.EncoderValue.CompressionNone);
								encPars = new System.Drawing.Imaging.EncoderParameters(2);
								encPars.Param[1] = encPar2;
							} else {
								encPars = new System.Drawing.Imaging.EncoderParameters(1);
							}
							encPars.Param[0] = encPar;
							bmp.Save(filePath, enc, encPars);
						} else {
							// Without a matching encoder the bitmap is saved with the default
							// overload.
							bmp.Save(filePath);
						}
						Extensions.ThrowIfFalse(File.Exists(filePath), $"Can not write \"{filePath}\"");
					}
					// Sleeps out the rest of the two seconds, e.g. a save that took 0.5 s is
					// followed by about 1.5 s of waiting.
					var diff = exitima - DateTime.Now.Ticks;
					if (0 < diff) {
						Thread.Sleep((int)new TimeSpan(diff).TotalMilliseconds);
					}
					// update UI
					imageDirLastImagePath = filePath;
					// Shows the capturer's PreviewImage instead of reloading the file just
					// written.
					ImageDirLastImage = PreviewImage;
					strv = false;
					EndSnapshot();
				} finally {
					if (strv) {
						EndSnapshot();
					}
				}
			}, AApp.Current.MsgBox);
		}
	}
}
