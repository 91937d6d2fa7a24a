/*
 * Runs one video source for a live preview and snapshots. CreateVideoSource picks the first
 * configured source in this order: peak camera, uEye camera, DirectShow moniker, MJPEG URL, and
 * otherwise screen capture. Each frame is turned into a frozen BitmapImage for PreviewImage, with
 * property notifications marshalled to the main thread. A pending snapshot handler receives the
 * raw frame. StartPreview and StopPreview lock the instance so that only one source runs at a
 * time.
 */
using AForge.Video;
using AForge.Video.DirectShow;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using GarneNo.Models.Data;
using GarneNo.Models.Media.IDS;
using GarneNo.Models.Utils;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Media.Imaging;
using uEye.Types;
using IDS = GarneNo.Models.Media.IDS;

namespace GarneNo.Models.Media
{
    /// <summary>
    /// https://www.codeproject.com/Articles/701275/Csharp-Image-Capturer-as-Stream-or-Video
    /// </summary>
    public class VideoCapturer : NotifyItem
    {
        private FilterInfoCollection videoInputDevices;
        private string videoInputDeviceMoniker;
        private peak.core.DeviceDescriptor videoInputDevicePeak;
        private CameraInformation? videoInputDeviceUeye;
        private string videoUrl;

        private Rectangle? screenBounds;

        /// <summary>
        /// The DirectShow device list is created on first access and cached for the object's
        /// lifetime.
        /// </summary>
        public FilterInfoCollection VideoInputDevices => videoInputDevices = videoInputDevices ?? new FilterInfoCollection(FilterCategory.VideoInputDevice);

        /// <summary>
        /// Also notifies VideoInputDeviceName, which is derived from the moniker.
        /// </summary>
        public string VideoInputDeviceMoniker
        {
            get => videoInputDeviceMoniker;
            set
            {
                if (SetProperty(ref videoInputDeviceMoniker, value))
                {
                    NotifyPropertyChanged(nameof(VideoInputDeviceName));
                }
            }
        }

        public peak.core.DeviceDescriptor VideoInputDevicePeak
        {
            get => videoInputDevicePeak;
            set => SetProperty(ref videoInputDevicePeak, value);
        }

        public CameraInformation? VideoInputDeviceUeye
        {
            get => videoInputDeviceUeye;
            set => SetProperty(ref videoInputDeviceUeye, value);
        }

        /// <summary>
        /// Reading returns null when no device has the stored moniker; writing picks the first
        /// device with that name and throws if there is none.
        /// </summary>
        public string VideoInputDeviceName
        {
            get
            {
                var devices = VideoInputDevices.Cast<FilterInfo>();
                var deviceInfo = devices.FirstOrDefault(x => Equals(x.MonikerString, VideoInputDeviceMoniker));
                var deviceName = deviceInfo?.Name;

                return deviceName;
            }

            set
            {
                var devices = VideoInputDevices.Cast<FilterInfo>();
                var deviceInfo = devices.First(x => Equals(x.Name, value));
                var deviceMoniker = deviceInfo.MonikerString;

                VideoInputDeviceMoniker = deviceMoniker;
            }
        }

        public string VideoUrl
        {
            get => videoUrl;
            set => SetProperty(ref videoUrl, value);
        }

        public Rectangle ScreenBounds
        {
            // Defaults to the screen bounds on first read and caches them.
            get => screenBounds ?? (Rectangle)(screenBounds = ScreenUtil.GetScreenBounds());
            set => SetProperty(ref screenBounds, value);
        }

        private IVideoSource VideoSource;

        private BitmapImage previewImage;

        public BitmapImage PreviewImage
        {
            get => previewImage;
            // Frames arrive on the source's thread, so both notifications are raised on the main
            // thread; the image is frozen by OnFrameComing so it can be used there.
            private set
            {
                previewImage = value;
                AApp.TryInvokeOnMainThread(() =>
                {
                    NotifyPropertyChanged(nameof(PreviewImage));
                    NotifyCanSnapshotChanged();
                });
            }
        }

        /// <summary>
        /// A snapshot is possible only while a source is running, at least one preview exists and
        /// no snapshot handler is pending.
        /// </summary>
        public bool CanSnapshot => VideoSource?.IsRunning == true && PreviewImage != null && SnapshotHandler == null;

        private void NotifyCanSnapshotChanged()
        {
            AApp.TryInvokeOnMainThread(() =>
            {
                NotifyPropertyChanged(nameof(CanSnapshot));
            });
        }

        /// <summary>
        /// While set, this handler is called with every frame; with PeakCamera that frame is
        /// disposed once the event returns, so the handler must copy what it keeps.
        /// </summary>
        private Action<Bitmap> SnapshotHandler;
        public void BeginSnapshot(Action<Bitmap> snapshotHandler)
        {
            SnapshotHandler = snapshotHandler;
            NotifyCanSnapshotChanged();
        }

        public void EndSnapshot()
        {
            SnapshotHandler = null;
            NotifyCanSnapshotChanged();
        }

        /// <summary>
        /// Runs on the source's frame thread; the snapshot handler is called outside the guarded
        /// preview conversion.
        /// </summary>
        void OnFrameComing(object sender, NewFrameEventArgs eventArgs)
        {
            Ex.Try(() =>
            {
                // "HResult=0x80004004 Message=Cannot create buffers for an image of size "..
                // https://stackoverflow.com/questions/7329045/cannot-create-buffers-for-an-image-of-size-838860800x838860800
                GC.Collect();

                var previewImage = eventArgs.Frame.ToBitmapImage();
                previewImage.Freeze();
                PreviewImage = previewImage;
            });

            SnapshotHandler?.Invoke(eventArgs.Frame);
        }

        /// <summary>
        /// The first configured field wins: if both a peak device and a DirectShow moniker are set,
        /// the peak camera is used.
        /// </summary>
        private IVideoSource CreateVideoSource()
        {
            if (videoInputDevicePeak != null)
            {
                return new PeakCamera(videoInputDevicePeak);
            }

            if (videoInputDeviceUeye != null)
            {
                return new UEyeCamera(videoInputDeviceUeye.Value);
            }

            if (!string.IsNullOrEmpty(videoInputDeviceMoniker))
            {
                return new VideoCaptureDevice(videoInputDeviceMoniker);
            }

            if (!string.IsNullOrEmpty(videoUrl))
            {
                return new MJPEGStream(videoUrl);
            }

            return new ScreenCaptureStream(ScreenBounds);
        }

        /// <summary>
        /// Stopping first guarantees that the old source is unsubscribed and stopped; Setting is
        /// notified because its value depends on the new source's type.
        /// </summary>
        public void StartPreview()
        {
            lock (this)
            {
                StopPreview();

                VideoSource = CreateVideoSource();
                VideoSource.NewFrame += OnFrameComing;
                VideoSource.Start();

                NotifyPropertyChanged(nameof(Setting));
            }
        }

        public void StopPreview()
        {
            lock (this)
            {
                if (VideoSource != null)
                {
                    // Only a running source is signalled; then the source is waited for, stopped
                    // and unsubscribed, and clearing PreviewImage also refreshes CanSnapshot.
                    if (VideoSource.IsRunning)
                    {
                        VideoSource.SignalToStop();
                    }

                    VideoSource.WaitForStop();
                    VideoSource.Stop();

                    VideoSource.NewFrame -= OnFrameComing;
                    VideoSource = null;
                }

                PreviewImage = null;
            }
        }  

        /// <summary>
        /// Only peak and uEye cameras expose settings; every other source yields null.
        /// </summary>
        public VideoSetting Setting
        {
            get
            {
                switch (VideoSource)
                {
                    case PeakCamera c:
                        return c.Setting;

                    case UEyeCamera e:
                        return e.Setting;
                }

                return null;
            }
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            base.OnDisposing(isDisposingManagedResources);

            StopPreview();
        }
    }
}
