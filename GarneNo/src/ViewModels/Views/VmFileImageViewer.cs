/*
 * A view model that shows a thumbnail of a file attached to a database record and opens that file
 * on request. The record is built from a source string into DbData. Each change of its related
 * file path runs TryUpdate, which raises the path notification, reloads the thumbnail and calls
 * two overridable hooks around the work. The image is loaded from the local file when a file
 * system is available, and otherwise from base64 data fetched from the database.
 */
using GarneNo.Models.Data;
using System;
using GarneNo.Models.Platform;
using System.Drawing;
using RalvaZo.Models.Data;
using System.IO;
using GarneNo.ViewModels.Data;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models;
using System.Threading;
using System.Windows.Media.Imaging;

namespace GarneNo.ViewModels.Views
{
    public partial class VmFileImageViewer : RalvaZo.Models.Items.NotifyItem
    {
        public readonly Func<IntPtr> HwndGetter;
        public DbBase64Data DbData { get; }
        public string ThumbnailFilePath { get; protected set; }
        public string RelatedFilePath { get => DbData.RelatedFilePath.Value; }
        public string MsgLoadingThumbnail { get => ThumbnailLoader.IsLoading ? MsgCode.ImageIsLoading.GetMessage() : string.Empty; }

        public FileImageLoader ThumbnailLoader { get; } = new FileImageLoader();

        public VmFileImageViewer(string fullSource, bool shouldAutoUpdateRelatedFile, Func<IntPtr> hwndGetter)
        {
            // The source string is parsed into indices and turned into image-array data; the flag
            // is passed on and controls whether the related file is kept up to date automatically.
            DbData = new DbBase64ArrayIndices(fullSource).ToDbBase64Data<DbImageArray>(shouldAutoUpdateRelatedFile);
            HwndGetter = hwndGetter;
            // Relays the loader's IsLoading change as MsgLoadingThumbnail, so a binding to the
            // loading message refreshes when loading starts or stops.
            ThumbnailLoader.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsLoading")
                    NotifyPropertyChanged("MsgLoadingThumbnail");
            };
            // From here on, every change of the related file path reloads the view, with no
            // explicit call needed.
            DbData.RelatedFilePath.Changed += TryUpdate;
        }

        public void TryLoadThumbnail(string filename)
        {
            ThumbnailFilePath = filename;
            // The requested size is the window rectangle grown by 50 pixels each way; for example,
            // an 800×600 window asks for 850×650.
            ThumbnailLoader.TryLoadImage(filename, Mfc.GetWindowRect(HwndGetter())
                .Size + new Size(50, 50));
        }
        void TryLoadThumbnail()
        {
            // Without a local file system the image comes from the database through the
            // TryLoadImage delegate, and invalid data skips loading altogether.
            if (DbData.NoLocalFileSystem)
            {
                if (DbData.IsInvalid)
                    return;

                // Cleared because a database image has no file path.
                ThumbnailFilePath = null;
                ThumbnailLoader.TryLoadImage(this.TryLoadImage);
            }
            else
                TryLoadThumbnail(RelatedFilePath);
        }
        /// <summary>
        /// The image stored in the database; null when there is none or the load was cancelled.
        /// </summary>
        BitmapSource TryLoadImage(CancellationToken ct) => Ex.Try(() =>
        {
            var buf = DbData.Source.FetchBase64Source();
            // Checked after the fetch, so a cancellation during the fetch still yields null, as
            // does an empty buffer.
            if (ct.IsCancellationRequested || buf.Length < 1)
                return null;
            // BitmapCacheOption.OnLoad decodes all pixels while the stream is open, so the bitmap
            // stays usable after the using block disposes the stream.
            using (var ms = new MemoryStream(buf))
                return (BitmapSource)BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        });
        protected void TryCancelLoadingThumbnail() => ThumbnailLoader.TryCancel();

        public void TryUpdate()
        {
            // Hook order: OnUpdating sees the path before any notification or load, and OnUpdated
            // runs only after the thumbnail load has been requested.
            OnUpdating(RelatedFilePath);
            NotifyPropertyChanged("RelatedFilePath");
            TryLoadThumbnail();
            OnUpdated(RelatedFilePath);
        }

        protected virtual void OnUpdating(string relatedFilePath)
        {
        }
        protected virtual void OnUpdated(string relatedFilePath)
        {
        }

        public void TryOpenRelatedFile()
        {
            var file = RelatedFilePath;
            // A path that does not exist, including null, is silently ignored.
            if (File.Exists(file))
                Process.TryStart(file);
        }
    }

}
