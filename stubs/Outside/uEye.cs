// Stand-in for the uEye .NET library (not served here): only the members GarneNo calls; one camera that delivers a generated moving pattern.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using Outside;
using uEye.Defines;
using uEye.Types;
using uEye.Types.ETH;

namespace uEye.Defines
{
    public enum Status
    {
        Success,
        NoSuccess,
        InvalidParameter,
        NotSupported
    }

    public enum DisplayMode
    {
        DiB = 1
    }

    public enum ColorMode
    {
        Mono8,
        BGR8Packed,
        BGRA8Packed
    }

    public enum ColorConvertMode
    {
        Default
    }

    public enum AutoFocusAoiPreset
    {
        Full,
        Center
    }
}

namespace uEye.Types
{
    public class Range<T>
    {
        internal Range(T minimum, T maximum, T increment)
        {
            Minimum = minimum;
            Maximum = maximum;
            Increment = increment;
        }

        public T Minimum { get; }
        public T Maximum { get; }
        public T Increment { get; }
    }

    public struct CameraInformation
    {
        internal CameraInformation(int deviceId, string model, bool inUse)
        {
            DeviceID = deviceId;
            Model = model;
            InUse = inUse;
        }

        public int DeviceID { get; }
        public string Model { get; }
        public bool InUse { get; }
    }
}

namespace uEye.Types.ETH
{
    public struct DeviceInformation
    {
        internal DeviceInformation(int deviceId)
        {
            DeviceID = deviceId;
        }

        public int DeviceID { get; }
    }
}

namespace uEye
{
    public static class Info
    {
        public static class Camera
        {
            public static Status GetCameraList(out CameraInformation[] cameras)
            {
                // The list always holds one camera, device id 1, with a fixed model name. It is
                // marked in use while a Camera is open. The uEye library lists the cameras
                // actually connected.
                cameras = new[] { new CameraInformation(global::uEye.Camera.cDeviceId, "UI-Stand-in", global::uEye.Camera.sInUse) };
                return Status.Success;
            }

            public static Status GetDeviceInfo(int deviceId, out DeviceInformation info)
            {
                info = new DeviceInformation(deviceId);
                return deviceId == global::uEye.Camera.cDeviceId ? Status.Success : Status.InvalidParameter;
            }
        }
    }

    public class Camera
    {
        internal const int cDeviceId = 1;
        internal static bool sInUse;
        private static readonly object rOpenLocker = new object();

        public Camera()
        {
            Acquisition = new AcquisitionCtl(this);
        }

        // Raised from the capture thread after each frame is written to the sequence.
        public event EventHandler EventFrame;

        public bool IsOpened { get; private set; }
        public AcquisitionCtl Acquisition { get; }
        public MemoryCtl Memory { get; } = new MemoryCtl();
        public DisplayGroup Display { get; } = new DisplayGroup();
        public ColorModeCtl PixelFormat { get; } = new ColorModeCtl();
        public ColorGroup Color { get; } = new ColorGroup();
        public SizeGroup Size { get; } = new SizeGroup();
        public GammaGroup Gamma { get; } = new GammaGroup();
        public DeviceGroup Device { get; } = new DeviceGroup();
        public TimingGroup Timing { get; } = new TimingGroup();
        public FocusGroup Focus { get; } = new FocusGroup();
        public GainGroup Gain { get; } = new GainGroup();

        // cameraId is the device id ORed with 0x8000.
        public Status Init(int cameraId)
        {
            lock (rOpenLocker)
            {
                if (IsOpened || sInUse || (cameraId & 0x7FFF) != cDeviceId)
                    return Status.NoSuccess;
                sInUse = IsOpened = true;
                return Status.Success;
            }
        }

        public Status Exit()
        {
            lock (rOpenLocker)
            {
                if (!IsOpened)
                    return Status.NoSuccess;
                Acquisition.Stop();
                Memory.Free();
                sInUse = IsOpened = false;
                return Status.Success;
            }
        }

        internal void OnFrame() => EventFrame?.Invoke(this, EventArgs.Empty);
    }

    public class AcquisitionCtl
    {
        private readonly Camera rCamera;
        private volatile bool live;
        private int generation;

        internal AcquisitionCtl(Camera camera)
        {
            rCamera = camera;
        }

        public Status Capture()
        {
            if (!rCamera.IsOpened || !rCamera.Memory.HasSequence)
                return Status.NoSuccess;
            live = true;
            var gen = Interlocked.Increment(ref generation);
            new Thread(() => Run(gen)) { IsBackground = true }.Start();
            return Status.Success;
        }

        public Status Stop()
        {
            live = false;
            return Status.Success;
        }

        public Status HasStarted(out bool started)
        {
            started = live;
            return Status.Success;
        }

        public Status IsFinished(out bool finished)
        {
            finished = !live;
            return Status.Success;
        }

        // One frame per exposure time, at most 25 per second.
        private void Run(int gen)
        {
            for (var t = 0; live && gen == generation; t++)
            {
                if (rCamera.Memory.Fill(t))
                    rCamera.OnFrame();
                rCamera.Timing.Exposure.Get(out var ms);
                Thread.Sleep(Math.Max(40, (int)ms));
            }
        }
    }

    // Image memories of 32 bits per pixel (BGRa) in a ring sequence; a locked memory is neither written nor freed.
    public class MemoryCtl
    {
        private readonly object rLocker = new object();
        private readonly Dictionary<int, byte[]> rMemories = new Dictionary<int, byte[]>();
        private readonly List<int> rSequence = new List<int>();
        private readonly HashSet<int> rLocked = new HashSet<int>();
        private System.Drawing.Size size;
        private int last, nextId = 1, index;

        internal bool HasSequence
        {
            get { lock (rLocker) return rSequence.Count > 0; }
        }

        public Status GetLast(out int memoryId)
        {
            lock (rLocker)
                memoryId = last;
            return Status.Success;
        }

        public Status Lock(int memoryId)
        {
            lock (rLocker)
                return rMemories.ContainsKey(memoryId) && rLocked.Add(memoryId) ? Status.Success : Status.InvalidParameter;
        }

        public Status Unlock(int memoryId)
        {
            lock (rLocker)
                return rLocked.Remove(memoryId) ? Status.Success : Status.InvalidParameter;
        }

        public Status ToBitmap(int memoryId, out Bitmap bitmap)
        {
            bitmap = null;
            lock (rLocker)
            {
                if (!rMemories.TryGetValue(memoryId, out var data))
                    return Status.InvalidParameter;
                bitmap = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                var bits = bitmap.LockBits(new Rectangle(Point.Empty, size), System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
                Marshal.Copy(data, 0, bits.Scan0, data.Length);
                bitmap.UnlockBits(bits);
                return Status.Success;
            }
        }

        internal Status Allocate(int count, System.Drawing.Size aoi)
        {
            lock (rLocker)
            {
                if (rMemories.Count > 0 || count < 1)
                    return Status.NoSuccess;
                size = aoi;
                for (var i = 0; i < count; i++)
                    rMemories[nextId++] = new byte[aoi.Width * aoi.Height * 4];
                return Status.Success;
            }
        }

        internal Status InitSequence()
        {
            lock (rLocker)
            {
                rSequence.Clear();
                rSequence.AddRange(rMemories.Keys);
                return rSequence.Count > 0 ? Status.Success : Status.NoSuccess;
            }
        }

        internal Status ClearSequence()
        {
            lock (rLocker)
            {
                if (rLocked.Count > 0)
                    return Status.NoSuccess;
                rSequence.Clear();
                return Status.Success;
            }
        }

        internal Status Free()
        {
            lock (rLocker)
            {
                if (rLocked.Count > 0)
                    return Status.NoSuccess;
                rMemories.Clear();
                rSequence.Clear();
                last = 0;
                return Status.Success;
            }
        }

        // Writes frame t into the next unlocked memory of the sequence.
        internal unsafe bool Fill(int t)
        {
            lock (rLocker)
            {
                for (var i = 0; i < rSequence.Count; i++)
                {
                    var id = rSequence[index = (index + 1) % rSequence.Count];
                    if (rLocked.Contains(id))
                        continue;
                    fixed (byte* p = rMemories[id])
                        Pattern.Fill((IntPtr)p, size.Width, size.Height, size.Width * 4, 4, t);
                    last = id;
                    return true;
                }
                return false;
            }
        }
    }

    public class Parameter<T> where T : IComparable<T>
    {
        private readonly Range<T> rRange;
        private T value;

        internal Parameter(bool supported, T value, T minimum, T maximum, T increment)
        {
            Supported = supported;
            this.value = value;
            rRange = new Range<T>(minimum, maximum, increment);
        }

        public bool Supported { get; }

        private Status Result => Supported ? Status.Success : Status.NotSupported;

        public Status Get(out T current)
        {
            current = value;
            return Result;
        }

        public Status GetRange(out Range<T> range)
        {
            range = rRange;
            return Result;
        }

        public Status GetRange(out T minimum, out T maximum, out T increment)
        {
            minimum = rRange.Minimum;
            maximum = rRange.Maximum;
            increment = rRange.Increment;
            return Result;
        }

        public Status Set(T newValue)
        {
            if (!Supported)
                return Status.NotSupported;
            if (newValue.CompareTo(rRange.Minimum) < 0 || newValue.CompareTo(rRange.Maximum) > 0)
                return Status.InvalidParameter;
            value = newValue;
            return Status.Success;
        }
    }

    public class Switch
    {
        private bool enabled;

        public bool Supported => true;

        public Status GetEnable(out bool isEnabled)
        {
            isEnabled = enabled;
            return Status.Success;
        }

        public Status SetEnable(bool enable)
        {
            enabled = enable;
            return Status.Success;
        }
    }

    public class DisplayGroup
    {
        public DisplayModeCtl Mode { get; } = new DisplayModeCtl();
    }

    public class DisplayModeCtl
    {
        /// <summary>
        /// This always reports DiB, and no other display mode can be set here.
        /// </summary>
        public Status Get(out DisplayMode mode)
        {
            mode = DisplayMode.DiB;
            return Status.Success;
        }
    }

    // The memories hold BGRa only.
    public class ColorModeCtl
    {
        public Status Get(out ColorMode mode)
        {
            mode = ColorMode.BGRA8Packed;
            return Status.Success;
        }

        /// <summary>
        /// Mono8 and BGR8Packed are rejected with NotSupported, while the uEye library accepts them
        /// on cameras that support them.
        /// </summary>
        public Status Set(ColorMode mode) => mode == ColorMode.BGRA8Packed ? Status.Success : Status.NotSupported;
    }

    public class ColorGroup
    {
        public ConverterCtl Converter { get; } = new ConverterCtl();
    }

    public class ConverterCtl
    {
        public Status Get(ColorMode colorMode, out ColorConvertMode convertMode)
        {
            convertMode = ColorConvertMode.Default;
            return Status.Success;
        }

        /// <summary>
        /// The color mode argument is ignored, and only the default conversion is accepted.
        /// </summary>
        public Status Set(ColorMode colorMode, ColorConvertMode convertMode) => convertMode == ColorConvertMode.Default ? Status.Success : Status.NotSupported;
    }

    public class SizeGroup
    {
        public AoiCtl AOI { get; } = new AoiCtl();
    }

    // Sensor of 1280 x 1024 pixels.
    public class AoiCtl
    {
        private static readonly Range<int> rWidth = new Range<int>(32, 1280, 4), rHeight = new Range<int>(4, 1024, 2);
        internal Rectangle Rect = new Rectangle(0, 0, 1280, 1024);

        public Status GetSizeRange(out Range<int> width, out Range<int> height)
        {
            width = rWidth;
            height = rHeight;
            return Status.Success;
        }

        public Status Set(Rectangle aoi)
        {
            if (aoi.X < 0 || aoi.Y < 0 || aoi.Right > rWidth.Maximum || aoi.Bottom > rHeight.Maximum
                || aoi.Width < rWidth.Minimum || aoi.Width % rWidth.Increment != 0 || aoi.Height < rHeight.Minimum || aoi.Height % rHeight.Increment != 0)
                return Status.InvalidParameter;
            Rect = aoi;
            return Status.Success;
        }
    }

    /// <summary>
    /// Gamma, gain, focus and pixel clock values are only stored. The generated pattern never
    /// changes with them, unlike the image of a real camera.
    /// </summary>
    public class GammaGroup
    {
        public Switch Hardware { get; } = new Switch();
        public Parameter<int> Software { get; } = new Parameter<int>(true, 100, 1, 1000, 1);
    }

    public class DeviceGroup
    {
        public FeatureGroup Feature { get; } = new FeatureGroup();
    }

    public class FeatureGroup
    {
        /// <summary>
        /// JPEG compression always reports NotSupported here, whatever the camera.
        /// </summary>
        public Parameter<int> JpegCompression { get; } = new Parameter<int>(false, 0, 0, 0, 0);
    }

    public class TimingGroup
    {
        public Parameter<int> PixelClock { get; } = new Parameter<int>(true, 20, 5, 40, 1);
        /// <summary>
        /// The exposure range stays fixed whatever the pixel clock, whereas on uEye cameras it
        /// depends on the pixel clock and frame rate.
        /// </summary>
        public Parameter<double> Exposure { get; } = new Parameter<double>(true, 20, 0.1, 200, 0.1);
    }

    public class FocusGroup
    {
        public FocusAoiCtl Aoi { get; } = new FocusAoiCtl();
        public Switch Auto { get; } = new Switch();
        public Parameter<uint> Manual { get; } = new Parameter<uint>(true, 500, 0, 1000, 1);
        public FocusLimitCtl Limit { get; } = new FocusLimitCtl();
    }

    public class FocusAoiCtl
    {
        /// <summary>
        /// SetPreset only checks that the preset is defined; no focus area is set.
        /// </summary>
        public Status SetPreset(AutoFocusAoiPreset preset) => Enum.IsDefined(typeof(AutoFocusAoiPreset), preset) ? Status.Success : Status.InvalidParameter;
    }

    // Auto focus distance limits within 0..1000, minimum below maximum.
    public class FocusLimitCtl
    {
        private int minimum, maximum = 1000;

        public Status GetDefault(out int min, out int max)
        {
            min = 0;
            max = 1000;
            return Status.Success;
        }

        public Status Get(out int min, out int max)
        {
            min = minimum;
            max = maximum;
            return Status.Success;
        }

        public Status Set(int min, int max)
        {
            if (min < 0 || max > 1000 || min >= max)
                return Status.InvalidParameter;
            minimum = min;
            maximum = max;
            return Status.Success;
        }
    }

    public class GainGroup
    {
        public GainHardwareGroup Hardware { get; } = new GainHardwareGroup();
    }

    public class GainHardwareGroup
    {
        public GainFactorCtl Factor { get; } = new GainFactorCtl();
        public ScaledToFactorCtl ConvertScaledToFactor { get; } = new ScaledToFactorCtl();
    }

    // Gain factor 100 (x1) .. 400 (x4); scaled 0..100 maps onto it linearly.
    public class GainFactorCtl
    {
        private int master = 100;

        internal static Status Scaled(int scaled, out int factor)
        {
            factor = scaled < 0 || scaled > 100 ? -1 : 100 + 3 * scaled;
            return factor < 0 ? Status.InvalidParameter : Status.Success;
        }

        public Status GetMaster(out int factor)
        {
            factor = master;
            return Status.Success;
        }

        public Status SetMaster(int factor)
        {
            if (factor < 100 || factor > 400)
                return Status.InvalidParameter;
            master = factor;
            return Status.Success;
        }

        public Status InquireMaster(int scaled, out int factor) => Scaled(scaled, out factor);
    }

    public class ScaledToFactorCtl
    {
        public Status Master(int scaled, out int factor) => GainFactorCtl.Scaled(scaled, out factor);
    }
}

namespace DotnetCockpit
{
    // Stand-in for the MemoryHelper of the uEye .NET sample code: image memories of the camera's current AOI.
    public static class MemoryHelper
    {
        public static Status AllocImageMems(uEye.Camera camera, int count) => camera.Memory.Allocate(count, camera.Size.AOI.Rect.Size);

        public static Status InitSequence(uEye.Camera camera) => camera.Memory.InitSequence();

        public static Status ClearSequence(uEye.Camera camera) => camera.Memory.ClearSequence();

        public static Status FreeImageMems(uEye.Camera camera) => camera.Memory.Free();
    }
}
