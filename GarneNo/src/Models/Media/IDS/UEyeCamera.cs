/*
 * Exposes an IDS uEye camera as an AForge video source. Start opens the device, hooks the driver's
 * frame event, pushes the sensor toward full size and best quality, builds the adjustable
 * VideoSetting tree, replays saved values and starts capture into three image buffers. Stop halts
 * capture, releases the buffers and closes the device. Each frame event copies the newest buffer
 * into a Bitmap for NewFrame subscribers, and SettingLocker keeps batched setting changes from
 * overlapping frame delivery.
 */
using AForge.Video;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Interface;
using DotnetCockpit;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using uEye;
using uEye.Types;
using Defines = uEye.Defines;
using static RalvaZo.Models.Data.Extensions;
using static GarneNo.Models.Media.IDS.UEyeCameraExt;
using static GarneNo.Models.Platform.Mfc;

namespace GarneNo.Models.Media.IDS
{
    public class UEyeCamera : Camera, IVideoSource
    {
        /// <summary>
        /// ORed with CameraInfo.DeviceID in Start so that Init addresses the camera by its device
        /// ID.
        /// </summary>
        private const int UseDeviceId = 0x8000;

        /// <summary>
        /// Probes whether ueye_api.dll can be loaded and frees the handle at once, keeping no
        /// reference to the library.
        /// </summary>
        public static bool HasUEyeApi()
        {
            var hModule = LoadLibrary("ueye_api.dll");
            if (IntPtr.Zero != hModule)
            {
                FreeLibrary(hModule);
                return true;
            }
            return false;
        }

        public static void ThrowIfNoUEyeApi() => HasUEyeApi().ThrowIfFalse("Can not load \"ueye_api.dll\"");

        private uEye.Types.Range<int> RangeWidth;
        private uEye.Types.Range<int> RangeHeight;
        private CameraInformation CameraInfo { get; }

        public UEyeCamera(CameraInformation cameraInfo)
        {
            ThrowIfNoUEyeApi();
            CameraInfo = cameraInfo;
        }

        public event NewFrameEventHandler NewFrame;
        /// <summary>
        /// Runs on the driver's frame event while holding SettingLocker and then this, so no frame
        /// is delivered while a batched setting update, Start or Stop holds those locks. A frame is
        /// dropped when nobody subscribes, capture is not running, the display mode is not DIB, or
        /// no buffer has been filled (an id below 1).
        /// </summary>
        private void OnNewFrameComing(object sender, EventArgs e) => Ex.Try(() =>
        {
            lock (SettingLocker)
            lock (this)
            {
                var h = NewFrame;
                if (h == null) return;

                var camera = (Camera)sender;
                if (!camera.HasStarted()) return;

                camera.Display.Mode.Get(out var displayMode).ThrowIfError();
                if (Defines.DisplayMode.DiB != displayMode) return;

                camera.Memory.GetLast(out var memoryId).ThrowIfError();
                if (1 > memoryId) return;

                // The buffer stays locked while the Bitmap is built and the handlers run, and it
                // is unlocked even if either throws. The Bitmap is disposed after the handlers
                // return, so a subscriber must copy it to keep it.
                camera.Memory.Lock(memoryId).ThrowIfError();
                try
                {
                    Bitmap bitmap = null;
                    camera.Memory.ToBitmap(memoryId, out bitmap).ThrowIfError();
                    using (bitmap)
                        h.Invoke(this, new NewFrameEventArgs(bitmap));
                }
                finally
                {
                    camera.Memory.Unlock(memoryId);
                }
            }
        });

        public event VideoSourceErrorEventHandler VideoSourceError;

        public event PlayingFinishedEventHandler PlayingFinished;

        public string Source => CameraInfo.Model;

        public int FramesReceived => throw MsgCodeExt.TryGetException(MsgCode.OperationNotSupported);
        public long BytesReceived => throw MsgCodeExt.TryGetException(MsgCode.OperationNotSupported);
        public bool IsRunning => IsOpened && this.HasStarted();

        /// <summary>
        /// Remembers the current pixel format, tries every ColorMode and yields those the camera
        /// accepts. Because this is an iterator, it changes the live format while being enumerated
        /// and restores the original only when enumeration runs to the end.
        /// </summary>
        private IEnumerable<Defines.ColorMode> GetSupportedColorModes()
        {
            PixelFormat.Get(out var cm).ThrowIfError();
            foreach (var i in Enum.GetValues(typeof(Defines.ColorMode)).Cast<Defines.ColorMode>())
                if (PixelFormat.Set(i) == Defines.Status.Success)
                    yield return i;
            PixelFormat.Set(cm).ThrowIfError();
        }

        /// <summary>
        /// Probes colour converter modes in the same way for one ColorMode, restoring the previous
        /// converter mode after a complete enumeration.
        /// </summary>
        private IEnumerable<Defines.ColorConvertMode> GetSupportedColorConvertMode(Defines.ColorMode colorMode)
        {
            Color.Converter.Get(colorMode, out var ccm).ThrowIfError();
            foreach (var i in Enum.GetValues(typeof(Defines.ColorConvertMode)).Cast<Defines.ColorConvertMode>())
                if (Color.Converter.Set(colorMode, i) == Defines.Status.Success)
                    yield return i;
            Color.Converter.Set(colorMode, ccm).ThrowIfError();
        }

        /// <summary>
        /// Must run after the size range is read, because the AOI is set to the maximum width and
        /// height. Only the pixel clock Set throws on failure; the status codes of the other calls
        /// are not examined.
        /// </summary>
        private void TrySetBestQuality()
        {
            Size.AOI.Set(new Rectangle(0, 0, RangeWidth.Maximum, RangeHeight.Maximum));

            // Hardware image gamma control	0x0001	Pass a Boolean pointer set to TRUE (1) to enable the function, or set the pointer to FALSE (0) to disable the function.	UINT
            Gamma.Hardware.SetEnable(true);

            if (Device.Feature.JpegCompression.Supported &&
                Device.Feature.JpegCompression.GetRange(out var jpegcr) == Defines.Status.Success)
            {
                // Minimum JPEG image quality.
                // This is the lowest JPEG compression factor without any compression so the q ual ity i s h ighest
                Device.Feature.JpegCompression.Set(jpegcr.Minimum);
            }

            // select what is the fastest
            if (Timing.PixelClock.GetRange(out var r) == Defines.Status.Success)
                Timing.PixelClock.Set(r.Maximum).ThrowIfError();

            Focus.Aoi.SetPreset((Defines.AutoFocusAoiPreset)1);

            if (Focus.Auto.Supported)
            {
                var disable = false;
                // GetEnable writes the current enabled state into disable; when it reads false,
                // autofocus is switched on.
                if (Focus.Auto.GetEnable(out disable) == Defines.Status.Success) if (!disable) Focus.Auto.SetEnable(true);
            }
        }

        /// <summary>
        /// The first NewSetting gives UpdateSetting a Focus tab to look up while saved values are
        /// replayed. Sorting by name applies AutoFocus before ManualFocus and MaxAutoFocusLimit
        /// before MinAutoFocusLimit. After capture starts, the tree is rebuilt so the sliders show
        /// the values the camera now reports.
        /// </summary>
        public void Start()
        {
            lock (this)
            {
                Init(UseDeviceId | CameraInfo.DeviceID).ThrowIfError();
                EventFrame += OnNewFrameComing;

                Size.AOI.GetSizeRange(out RangeWidth, out RangeHeight).ThrowIfError();

                TrySetBestQuality();

                Setting = NewSetting();
                Ex.Try(() => VideoSetting.LoadCfg(Source).OrderBy(v => v.Name).ForEach(v => UpdateSetting(v, null)));
                SignalToStart();

                Setting = NewSetting();
            }
        }

        /// <summary>
        /// Stops acquisition, then retries ClearSequence up to 60 times with 100 ms pauses (about 6
        /// seconds at most) until it returns 0. The image buffers are freed whether or not clearing
        /// succeeded.
        /// </summary>
        public void SignalToStop()
        {
            Acquisition.Stop().ThrowIfError();
            int i = 60;
            while (0 < i-- && 0 != MemoryHelper.ClearSequence(this))
                System.Threading.Thread.Sleep(100);
            MemoryHelper.FreeImageMems(this).ThrowIfError();
        }

        /// <summary>
        /// Allocates three image buffers, adds them to the capture sequence and starts capture;
        /// SignalToStop undoes these steps.
        /// </summary>
        private void SignalToStart()
        {
            MemoryHelper.AllocImageMems(this, 3).ThrowIfError();
            MemoryHelper.InitSequence(this).ThrowIfError();
            Acquisition.Capture().ThrowIfError();
        }

        public void WaitForStop()
        {
        }

        /// <summary>
        /// The finally block unhooks the frame handler and closes the device even when stopping
        /// throws or the camera was never opened.
        /// </summary>
        public void Stop()
        {
            try
            {
                lock (this) if (IsOpened)
                    {
                        if (IsRunning) SignalToStop();
                        WaitForStop();
                    }
            }
            finally
            {
                EventFrame -= OnNewFrameComing;
                Exit();
            }
        }

        public VideoSetting Setting { get; private set; }
        private readonly object SettingLocker = new object();

        /// <summary>
        /// Builds the settings tree from the camera's current values. The Brightness tab holds
        /// exposure (only when it is supported and readable), gamma and gain; the Focus tab is
        /// added only when autofocus is supported.
        /// </summary>
        private VideoSetting NewSetting()
        {
            var cfg = new VideoSetting(Source, UpdateSetting);
            {
                VideoSettingTab tab = new VideoSettingTab("Brightness");
                {
                    if (Timing.Exposure.Supported && Timing.Exposure.Get(out var exposureTime) == Defines.Status.Success &&
                        Timing.Exposure.GetRange(out var min, out var max, out var inc) == Defines.Status.Success)
                    {
                        SliderVideoSetting setting = new SliderVideoSetting("ExposureTime", exposureTime, min, max, inc);
                        tab.Add(setting);
                    }
                    Gamma.Software.GetRange(out var gammaMin, out var gammaMax, out var gammaInc);
                    Gamma.Software.Get(out var value);
                    SliderVideoSetting gammaSetting = new SliderVideoSetting("Gamma", value, gammaMin, gammaMax, gammaInc);
                    tab.Add(gammaSetting);
                    Gain.Hardware.Factor.GetMaster(out var master);
                    // Maps the current hardware gain factor onto the 0–100 slider by probing every
                    // scaled value, keeping the valid factors and taking the last one not above
                    // the current factor. With factors 100, 110 and 120 for 0, 1 and 2 and a
                    // current factor of 115, the slider starts at 1; when no factor is valid it
                    // starts at 0.
                    master = Enumerable.Range(0, 101)
                        .Select(x =>
                        {
                            int fab = -1;
                            Gain.Hardware.Factor.InquireMaster(x, out fab);
                            return new { Factor = fab, Master = x };
                        })
                        .Where(x => (0 <= x.Factor))
                        .TakeWhile(x => x.Factor <= master)
                        .LastOrDefault()?.Master ?? 0;
                    SliderVideoSetting gmst = new SliderVideoSetting("Gain", master, 0, 100, 1);
                    tab.Add(gmst);
                }
                cfg.Add(tab);

                if (Focus.Auto.Supported)
                {
                    VideoSettingTab focusTab = new VideoSettingTab("Focus");
                    var b = false;
                    // If GetEnable fails, b stays false and the manual focus and limit sliders are
                    // left enabled.
                    if (Focus.Auto.GetEnable(out b) == Defines.Status.Success)
                    {
                        CheckBoxVideoSetting c = new CheckBoxVideoSetting("AutoFocus", b);
                        focusTab.Add(c);
                    }
                    if (Focus.Manual.GetRange(out var rng) == Defines.Status.Success &&
                        Focus.Manual.Get(out var cur) == Defines.Status.Success)
                    {
                        SliderVideoSetting c = new SliderVideoSetting("ManualFocus", cur, rng.Minimum, rng.Maximum, rng.Increment);
                        focusTab.Add(c);
                        c.IsEnabled = !b;
                    }

                    if (Focus.Limit.GetDefault(out var min, out var max) == Defines.Status.Success &&
                        Focus.Limit.Get(out var minDistance, out var maxDistance) == Defines.Status.Success)
                    {
                        // Min ranges up to max - 1 and Max starts at min + 1, so the lower limit
                        // can always stay below the upper one.
                        SliderVideoSetting c = new SliderVideoSetting("MinAutoFocusLimit", minDistance, min, max - 1, 1);
                        c.IsEnabled = !b;
                        focusTab.Add(c);
                        c = new SliderVideoSetting("MaxAutoFocusLimit", maxDistance, min + 1, max, 1);
                        c.IsEnabled = !b;
                        focusTab.Add(c);
                    }
                    cfg.Add(focusTab);
                }
            }
            return cfg;
        }

        /// <summary>
        /// Applies one named value to the camera. The AutoFocus and limit cases look up the Focus
        /// tab in Setting with First, which throws when Setting has no such tab.
        /// </summary>
        private void UpdateSetting(INameValue namedSetting, Action stop)
        {
            switch (namedSetting.Name)
            {
                case "ExposureTime":
                    Timing.Exposure.Set(Convert.ToDouble(namedSetting.Value));
                    break;
                case "Gamma":
                    Gamma.Software.Set(Convert.ToInt32(namedSetting.Value));
                    break;
                case "Gain":
                    {
                        Gain.Hardware.ConvertScaledToFactor.Master(Convert.ToInt32(namedSetting.Value), out var fab);
                        Gain.Hardware.Factor.SetMaster(fab);
                        break;
                    }

                case "AutoFocus":
                    {
                        var on = Convert.ToBoolean(namedSetting.Value);
                        Focus.Auto.SetEnable(on);
                        // Switching autofocus on disables the manual focus and limit sliders.
                        // Switching it off enables them and refreshes ManualFocus with the lens
                        // position the camera now reports.
                        foreach (var o in Setting.First(x => "Focus".Equals(x.Name)).Where(x => "ManualFocus".Equals(x.Name) || "MinAutoFocusLimit".Equals(x.Name) || "MaxAutoFocusLimit".Equals(x.Name)).WhereCast<SliderVideoSetting>())
                        {
                            if (!on)
                                if ("ManualFocus" == o.Name)
                                {
                                    Focus.Manual.Get(out var m);
                                    o.Value = m;
                                }
                            o.IsEnabled = !on;
                        }
                    }
                    break;
                case "ManualFocus":
                    Focus.Manual.Set(Convert.ToUInt32(namedSetting.Value));
                    break;
                case "MinAutoFocusLimit":
                    {
                        Focus.Limit.Get(out var mn, out var mx).ThrowIfError();
                        var v = Convert.ToInt32(namedSetting.Value);
                        // A lower limit at or above the upper one pushes the upper limit to v + 1:
                        // with limits 10..50 and v = 60, the camera gets 60..61 and the Max slider
                        // shows 61.
                        if (v < mx)
                            Focus.Limit.Set(v, mx);
                        else
                        {
                            Focus.Limit.Set(v, v + 1).ThrowIfError();
                            if (Setting.First(x => "Focus".Equals(x.Name)).First(x => "MaxAutoFocusLimit".Equals(x.Name)) is SliderVideoSetting cny)
                                cny.Value = v + 1;
                        }
                    }
                    break;
                case "MaxAutoFocusLimit":
                    {
                        Focus.Limit.Get(out var mn, out var mx).ThrowIfError();
                        var v = Convert.ToInt32(namedSetting.Value);
                        if (v > mn)
                            Focus.Limit.Set(mn, v);
                        else
                        {
                            // Arguments are evaluated left to right, so v-- passes the old v and
                            // then decrements it: with a lower limit of 30 and v = 20, the camera
                            // gets 19..20 and the Min slider shows 19.
                            Focus.Limit.Set(v - 1, v--).ThrowIfError();
                            if (Setting.First(x => "Focus".Equals(x.Name)).First(x => "MinAutoFocusLimit".Equals(x.Name)) is SliderVideoSetting cny)
                                cny.Value = v;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Applies the named settings as one batch under SettingLocker, skipping names for which
        /// GetSetting returns null. The stop action halts capture at most once and only while it is
        /// running, and the finally block restarts capture even when an update throws.
        /// </summary>
        private void UpdateSetting(string[] updatingSettingNames)
        {
            var setting = Setting;
            if (null == setting) return;
            var needStart = false;
            lock (SettingLocker)
            {
                Action stop = () =>
                {
                    if (IsRunning && !needStart)
                    {
                        needStart = true;
                        SignalToStop();
                    }
                };
                try
                {
                    foreach (var namedSetting in updatingSettingNames.Select(x => setting.GetSetting(x)).Where(x => null != x))
                        Ex.Try(() => UpdateSetting(namedSetting, stop));
                }
                finally
                {
                    if (needStart)
                        SignalToStart();
                }
            }
        }

        /// <summary>
        /// Replays the saved configuration in name order, as Start does, but without Start's
        /// surrounding Ex.Try.
        /// </summary>
        private void ApplySavedSettings() => VideoSetting.LoadCfg(Source).OrderBy(v => v.Name).ForEach(v => UpdateSetting(v, null));
    }
}
