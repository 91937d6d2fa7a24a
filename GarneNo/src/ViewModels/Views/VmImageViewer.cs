/*
 * View model for one image stored with a database record, built on a file image viewer base. The
 * constructor wraps the base DbData in a DbImage, re-raises the Can* flags when the thumbnail or
 * the stored file path changes, and binds four commands. OnUpdating reloads the DbImage and
 * OnUpdated looks for a video file next to the image. Importing validates the picked files, copies
 * the first readable one into place, saves it and reloads the thumbnail. IsZoomingImage drives a
 * second loader at screen size, while AcquireTwain and ReleaseTwain share nativePtr, which Stop
 * releases before cancelling both loaders.
 */
namespace GarneNo.ViewModels.Views
{
    using RalvaZo.Models.Data;
    using RalvaZo.WPF.Models.Data;
    using GarneNo.Models.Data;
    using GarneNo.ViewModels.Data;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using RalvaZo.Models.DbUsage;
    using GarneNo.Models.Platform;
    using System.Windows.Input;
    using System.Runtime.InteropServices;
    using RalvaZo.Models;
    using RalvaZo.Models.Platform;
    using GarneNo.Views.Windows;

    public class VmImageViewer : VmFileImageViewer
    {
        private bool isZoomingImage;
        /// <summary>
        /// Takes the pointer from the previous acquire and a parent window handle, and returns the
        /// pointer that is stored in nativePtr.
        /// </summary>
        private Func<IntPtr, /* parent */IntPtr, /* srcPtr */ IntPtr> AcquireTwainHandler;
        private Action</* srcPtr */IntPtr> ReleaseTwainHandler;

        /// <param name="fullSource">dbRef^image:uid!scale:uid</param>
        public VmImageViewer(string fullSource, Func<IntPtr> hwndGetter) : base(fullSource, /*noLocalFileSystem*/ false, hwndGetter)
        {
            DbImage = new DbImage(DbData);
            // Only ImageSource changes matter here, because CanZoomImage reads it.
            ThumbnailLoader.PropertyChanged += (s, e) => { if (object.Equals(e.PropertyName, nameof(ThumbnailLoader.ImageSource))) NotifyPropertyChanged(nameof(CanZoomImage)); };
            // Both flags read Base64Data, so they are raised again whenever its stored file path
            // changes.
            DbImage.Base64Data.RelatedFilePath.Changed += () =>
            {
                NotifyPropertyChanged(nameof(CanImportImage));
                NotifyPropertyChanged(nameof(CanScanImage));
            };
            this.CmdAddOrChangeImage = new RalvaZo.WPF.Models.Data.RelayCommand(TryOpenOneImageFile);
            this.CmdImportFromSource = new RalvaZo.WPF.Models.Data.RelayCommand(TryImportImageFromSource);
            this.CmdPlayVideo = new RalvaZo.WPF.Models.Data.RelayCommand(TryPlayVideo);
            this.CmdDeleteFromDb = new RalvaZo.WPF.Models.Data.RelayCommand(TryDeleteImageFromDb);
        }


        public DbImage DbImage { get; }
        public string AppDirectoryPath { get; private set; }
        /// <summary>
        /// False only when there is no local file system and the data is invalid; with a local file
        /// system, import is always allowed.
        /// </summary>
        public bool CanImportImage => !DbImage.Base64Data.NoLocalFileSystem || !DbImage.Base64Data.IsInvalid;
        public bool CanScanImage => !DbImage.Base64Data.NoLocalFileSystem;
        public string VideoFilePath { get; private set; }
        public bool CanPlayVideo => !string.IsNullOrEmpty(VideoFilePath) && File.Exists(VideoFilePath);
        /// <summary>
        /// Zooming is offered only for a loaded thumbnail that has no playable video beside it.
        /// </summary>
        public bool CanZoomImage => ThumbnailLoader.ImageSource != null && !CanPlayVideo;
        public bool IsZoomingImage
        {
            get => isZoomingImage;
            set
            {
                // A pending large load is cancelled on every set, even when the value does not
                // change.
                LargeImageLoader.TryCancel();
                if (SetProperty(ref isZoomingImage, value, nameof(IsZoomingImage)))
                {
                    if (isZoomingImage)
                    {
                        // Without a local file system, the thumbnail file is used if it exists;
                        // otherwise the already loaded thumbnail image is reused as is.
                        if (DbData.NoLocalFileSystem)
                        {
                            if (File.Exists(ThumbnailFilePath))
                                LargeImageLoader.TryLoadImage(ThumbnailFilePath, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size, true);
                            else
                                LargeImageLoader.TryLoadImage(_ => ThumbnailLoader.ImageSource);
                        }
                        else LargeImageLoader.TryLoadImage(RelatedFilePath, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size, true);
                    }
                }
            }
        }

        public ICommand CmdAddOrChangeImage { get; }
        public ICommand CmdImportFromSource { get; }
        public ICommand CmdPlayVideo { get; }
        public ICommand CmdDeleteFromDb { get; }

        public FileImageLoader LargeImageLoader { get; } = new FileImageLoader();

        private void NotifyPropertiesChanged()
        {
            NotifyPropertyChanged(nameof(VideoFilePath));
            NotifyPropertyChanged(nameof(CanPlayVideo));
            NotifyPropertyChanged(nameof(CanZoomImage));
        }

        private void UpdateVideoSource()
        {
            // Leaves VideoFilePath as it was and raises no notifications.
            if (DbData.NoLocalFileSystem) return;
            VideoFilePath = Ex.Try(() =>
            {
                if (string.IsNullOrEmpty(RelatedFilePath)) return null;
                var videoExts = new[] { "avi", "mp4", "wmv" };
                var fi = new FileInfo(RelatedFilePath);
                if (!fi.Directory.Exists) return null;
                // Looks for files named after the whole image name plus one more extension, so
                // "a.jpg" finds "a.jpg.mp4". It skips the image itself and ranks hits by their
                // place in videoExts, so avi beats mp4, which beats wmv.
                return fi.Directory.EnumerateFiles(fi.Name + ".*", SearchOption.TopDirectoryOnly)
                    .Where(x => !object.Equals(fi.FullName, x.FullName))
                    .Where(x => videoExts.Contains(Path.GetExtension(x.Name).ToLowerInvariant().TrimStart('.')))
                    .OrderBy(x => videoExts.IndexOf(y => object.Equals(y, Path.GetExtension(x.Name).ToLowerInvariant().Substring(1))))
                    .FirstOrDefault()?.FullName;
            });
            // Raised even when no video is found, so bindings also see a cleared path.
            NotifyPropertiesChanged();
        }
        protected override void OnUpdating(string relatedFilePath) => DbImage.TryLoad();
        protected override void OnUpdated(string relatedFilePath) => UpdateVideoSource();
        /// <summary>
        /// Param is Full path
        /// </summary>
        private void ChangeImage(string imageFilePath)
        {
            FileInfo trgFileInfo;
            // Without a local file system the picked file is saved where it lies. Otherwise it is
            // copied over RelatedFilePath, creating the folder first.
            if (DbImage.Base64Data.NoLocalFileSystem)
                trgFileInfo = new FileInfo(imageFilePath);
            else
            {
                trgFileInfo = new FileInfo(RelatedFilePath);
                trgFileInfo.Directory.Create();
                File.Copy(imageFilePath, trgFileInfo.FullName, true);
            }
            // The scaled image and the thumbnail are built from the saved target, so they run
            // after saving.
            DbImage.SaveIfValid(trgFileInfo);
            DbImage.TryCreateScaledImage();
            TryLoadThumbnail(trgFileInfo.FullName);
        }
        /// <summary>
        /// Param is Full path
        /// </summary>
        public void TryChangeImage(string[] imageFilePaths)
        {
            Ex.Try(() =>
            {
                var exs = new System.Collections.Generic.List<Exception>();
                // The first path whose image info can be read is used; each failure is collected
                // in exs and wrapped in an AggregateException if no path works.
                var trgImageFilePath = imageFilePaths.FirstOrDefault(x => Ex.Try(() => { RalvaZo.WPF.Models.Data.ImageExt.GetImageInfo(new FileInfo(x)); }, exs.Add));
                if (string.IsNullOrEmpty(trgImageFilePath)) throw MsgCode.NoImageFound.TryGetException(new AggregateException(exs));
                ChangeImage(trgImageFilePath);
            }
            ,
            ex => App.Current.MsgBox(MsgCode.CannotAddImage.TryGetException(ex))
            );
        }

        public void SetAcquireTwainHandler(Func<IntPtr, IntPtr, IntPtr> acquireTwainHandler) => AcquireTwainHandler = acquireTwainHandler;
        public void SetReleaseTwainHandler(Action<IntPtr> releaseTwainHandler) => ReleaseTwainHandler = releaseTwainHandler;
        /// <summary>
        /// Passed back into the next acquire, and reset to zero after release.
        /// </summary>
        private IntPtr nativePtr = IntPtr.Zero;
        public void AcquireTwain()
        {
            if (AcquireTwainHandler == null) return;
            // The parent of the window from HwndGetter becomes the parent handle for the Twain
            // source.
            nativePtr = AcquireTwainHandler.Invoke(
                nativePtr,
                Mfc.GetParent(HwndGetter()));
        }
        public void ReleaseTwain()
        {
            if (ReleaseTwainHandler == null) return;
            ReleaseTwainHandler.Invoke(nativePtr);
            nativePtr = IntPtr.Zero;
        }

        public void Stop()
        {
            ReleaseTwain();
            TryCancelLoadingThumbnail();
            LargeImageLoader.TryCancel();
        }

        private void TryDeleteImageFromDb()
        {
            // Deletes the local file, then the database entry, then clears the thumbnail by
            // loading an empty path.
            var filePath = DbImage.Base64Data.RelatedFilePath.Value;
            var fileName = DbImage.Base64Data?.Source?.Name;
            if (!string.IsNullOrEmpty(filePath)) File.Delete(filePath);
            if (!string.IsNullOrEmpty(fileName))
            {
                // The result of this query becomes the name used in the next one.
                fileName = AApp.Current.Du.QueryDb($"W $NA({fileName})");
                AApp.Current.Du.QueryDb($"K {fileName}");
            }
            ThumbnailLoader.TryLoadImage(string.Empty, default(Size), false);
        }

        /// <summary>
        /// Adding or changing an image goes through the same file dialog and import as an import
        /// from source.
        /// </summary>
        private void TryOpenOneImageFile() => TryImportImageFromSource();

        private void TryImportImageFromSource()
        {
            var ss = App.Current.ShowDialogFileOpen(false,
                "Alle Dateien|*.*" +
                "|Windows Bitmap|*.bmp" +
                "|JPEG Dateien|*.jpg; *.jpeg" +
                "|GIF Dateien (unkomprimiert)|*.gif" +
                "|PCX Dateien|*.pcx" +
                "|PNG Dateien|*.png" +
                "|PICT Dateien|*.pict" +
                "|TIFF Dateien|*.tiff" +
                "|TARGA Dateien|*.tga" +
                "|Windows Metafile|*.wmf" +
                "|Windows Enhanced Metafile|*.emf" +
                "|Portierbare Graustufen Datei|*.pgm" +
                "|Portierbare Pixeltabellen Datei|*.ppm" +
                "|Photoshop Datei|*.psd" +
                "||",
                dir: this.AppDirectoryPath);
            // A null result ends the import with no change.
            if (ss == null) return;
            TryChangeImage(ss);
        }

        private void TryAcquireFromDevice()
        {
            AcquireTwain();
        }

        private void TryPlayVideo()
        {
            // Opens the video in its own window; the Uri needs VideoFilePath to be an absolute
            // path.
            var player = new WinMediaPlayer() { Title = "Playing " + VideoFilePath, MediaSource = new Uri(VideoFilePath) };
            player.Show();
        }
    }
}
