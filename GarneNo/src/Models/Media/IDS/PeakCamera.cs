/*
 * Exposes an IDS peak camera as an AForge IVideoSource. Start initializes the peak library and
 * opens the device. It loads the camera's default user set, applies saved settings, allocates and
 * queues buffers, starts acquisition, builds the Setting model and then runs StreamingFrame on a
 * background task. StreamingFrame waits for each filled buffer, converts it to BGRa8, raises
 * NewFrame with a Bitmap over that memory and requeues the buffer. The loop and the setting
 * updates share SettingLocker, so buffers are never reallocated while a frame is in flight. Stop
 * cancels the loop, waits for it, closes the device and then closes the library.
 */
using AForge.Video;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Interface;
using std;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using peak;
using peak.ipl;

namespace GarneNo.Models.Media.IDS
{
    public class PeakCamera : ADisposable, IVideoSource
    {
        public PeakCamera(peak.core.DeviceDescriptor deviceDescriptor)
        {
            this.deviceDescriptor = deviceDescriptor;
        }

        public event NewFrameEventHandler NewFrame;
        public event VideoSourceErrorEventHandler VideoSourceError;
        public event PlayingFinishedEventHandler PlayingFinished;

        /// <summary>
        /// The camera model name; it is also the key for VideoSetting.LoadCfg and for the
        /// VideoSetting built in NewSetting.
        /// </summary>
        public string Source => deviceDescriptor.ModelName();

        /// <summary>
        /// True only while a token source exists and has not been cancelled; before the first
        /// start, or after SignalToStop sets the source to null, the comparison null == false gives
        /// false, which ends the StreamingFrame loop.
        /// </summary>
        public bool IsRunning => StreamingTaskCancellationTokenSource?.IsCancellationRequested == false;

        public delegate void CountersUpdatedEventHandler(object sender, uint frameCounter, uint errorCounter);
        public delegate void MessageBoxTriggerEventHandler(object sender, string messageTitle, string messageText);

        /// <summary>
        /// Counted only for frames actually delivered to a NewFrame subscriber.
        /// </summary>
        public int FramesReceived { get; private set; }

        public long BytesReceived => throw MsgCode.OperationNotSupported.TryGetException();

        /// <summary>
        /// Null until OpenDevice has started acquisition; UpdateSetting(string[]) returns early
        /// while it is null.
        /// </summary>
        public VideoSetting Setting { get; private set; }

        private readonly peak.core.DeviceDescriptor deviceDescriptor;
        private peak.core.Device device;
        private peak.core.DataStream dataStream;
        /// <summary>
        /// First node map of the remote device; CloseDevice sets it to null, which
        /// UpdateSetting(INameValue, Action) checks before touching the camera.
        /// </summary>
        private peak.core.NodeMap Nm;
        /// <summary>
        /// Guards the token source and task across start, SignalToStop and WaitForStop.
        /// </summary>
        private readonly object StreamingTaskLocker = new object();
        private Task StreamingTask;
        private CancellationTokenSource StreamingTaskCancellationTokenSource;
        /// <summary>
        /// Reset after every buffer that arrives and incremented for every failed iteration.
        /// </summary>
        private int StreamingFrameErrorCount;
        /// <summary>
        /// Held by the streaming loop for each whole frame and by UpdateSetting(string[]) for a
        /// whole batch, so buffers are only stopped, revoked and reallocated between frames.
        /// </summary>
        private readonly object SettingLocker = new object();

        /// <summary>
        /// Repeats until IsRunning turns false, taking SettingLocker per iteration so that setting
        /// updates can get in between frames; a pending update may wait up to the 1000 ms buffer
        /// timeout.
        /// </summary>
        private void StreamingFrame()
        {
            while (IsRunning)
            {
                lock (SettingLocker)
                {
                    try
                    {
                        var buffer = dataStream.WaitForFinishedBuffer(1000);
                        StreamingFrameErrorCount = 0;
                        try
                        {
                            // Takes the smaller of the node's PayloadSize and the buffer's size,
                            // so the image never covers more memory than the buffer holds.
                            var payloadSize = Math.Min(Nm.GetPayloadSize(), buffer.Size());
                            // The source image wraps the buffer's memory; converting to BGRa8
                            // gives four bytes per pixel in the layout that Format32bppArgb
                            // expects.
                            using (var image = new peak.ipl.Image((PixelFormatName)buffer.PixelFormat(), buffer.BasePtr(), payloadSize,
                                buffer.Width(), buffer.Height()))
                            using (var convertedImage = image.ConvertTo(PixelFormatName.BGRa8))
                            {
                                var w = Convert.ToInt32(convertedImage.Width());
                                var h = Convert.ToInt32(convertedImage.Height());
                                // Bytes per BGRa8 row, four per pixel: width 1280 gives 5120.
                                var stride = Convert.ToInt32(
                                    convertedImage.PixelFormat().CalculateStorageSizeOfPixels(
                                        convertedImage.Width()));
                                // Copies the event to a local so that an unsubscribe between the
                                // null check and the call cannot cause a null invocation.
                                var nff = NewFrame;
                                if (nff != null)
                                {
                                    // This Bitmap constructor uses the converted image's memory
                                    // directly, and the bitmap is disposed right after the handler
                                    // returns, so handlers must copy any pixels they keep.
                                    using (var bitmap = new Bitmap(w, h, stride, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
                                        convertedImage.Data()))
                                    {
                                        FramesReceived++;
                                        nff(this, new NewFrameEventArgs(bitmap));
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Requeues the buffer even when conversion or a handler throws, so the
                            // pool of queued buffers does not shrink.
                            dataStream.QueueBuffer(buffer);
                        }
                    }
                    catch (Exception)
                    {
                        // not handling frame errors
                        StreamingFrameErrorCount++;
                        // Any failure, including a buffer wait that ends without a frame, is
                        // counted and followed by a 300 ms pause before the next try.
                        Thread.Sleep(300);
                    }
                }
            }
        }

        /// <summary>
        /// Announces the minimum required number of buffers, each sized to the current PayloadSize,
        /// queues them, starts the host-side stream and only then sends AcquisitionStart to the
        /// camera, so buffers are ready when frames arrive.
        /// </summary>
        private void StartAcquisition()
        {
            var payloadSize = Nm.GetPayloadSize();
            foreach (var buffer in Enumerable.Range(0, (int)dataStream.NumBuffersAnnouncedMinRequired())
                .Select(x => dataStream.AllocAndAnnounceBuffer(payloadSize)))
            {
                dataStream.QueueBuffer(buffer);
            }
            dataStream.StartAcquisition();            
            Nm.Execute("AcquisitionStart");
        }

        /// <summary>
        /// Reverses StartAcquisition: it stops the camera, aborts any pending buffer wait, stops
        /// the stream while ignoring errors, discards queued data, then revokes and disposes every
        /// announced buffer so the next StartAcquisition can allocate buffers for a new payload
        /// size.
        /// </summary>
        private void StopAcquisition()
        {
            Nm.Execute("AcquisitionStop");
            dataStream.KillWait();
            try
            {
                dataStream.StopAcquisition();
            }
            catch (Exception)
            {
                // ignore
            }
       
            dataStream.Flush(peak.core.DataStreamFlushMode.DiscardAll);
            foreach (var buffer in dataStream.AnnouncedBuffers())
            {
                dataStream.RevokeBuffer(buffer);
                buffer.Dispose();
            }
        }

        private void OpenDevice(peak.core.DeviceDescriptor deviceDescriptor)
        {
            device = deviceDescriptor.OpenDevice(peak.core.DeviceAccessType.Control);
            (device == null).ThrowIfTrue("can not open Peak Camera");

            dataStream = device.DataStreams().FirstOrDefault()?.OpenDataStream();
            (dataStream == null).ThrowIfTrue("Can not get data stream");
            Nm = device.RemoteDevice().NodeMaps()[0];

            Ex.Try(() =>
            {
                // Resets the camera to its "Default" user set, so that the saved settings below
                // are applied to a known state.
                Nm.FindNode<peak.core.nodes.EnumerationNode>("UserSetSelector").SetCurrentEntry("Default");
                Nm.Execute("UserSetLoad");
            });

            Ex.Try(() =>
            {
                var setting = VideoSetting.LoadCfg(Source);
                // Saved settings are applied in name order with no stop callback, because
                // acquisition has not started yet; StartAcquisition then sizes its buffers from
                // the resulting PayloadSize.
                foreach (var namedSetting in setting.OrderBy(x => x.Name))
                {
                    UpdateSetting(namedSetting, null);
                }
            });

            StartAcquisition();
            // The sliders are built after the saved settings are applied so that they show the
            // camera's current values; UpdateExposureTimeSetting needs Setting to be assigned
            // first.
            Setting = NewSetting();
            UpdateExposureTimeSetting();
        }

        /// <summary>
        /// Stops acquisition on the camera, tears down the stream and its buffers, then resets
        /// TLParamsLocked to 0; each step only runs for handles that are still set, and each handle
        /// is set to null afterwards.
        /// </summary>
        private void CloseDevice()
        {
            if (device != null)
            {
                Ex.Try(() =>
                {
                    device.RemoteDevice().NodeMaps()[0].Execute("AcquisitionStop");
                });
                device = null;
            }

            if (dataStream != null)
            {
                Ex.Try(StopAcquisition);
                dataStream.Dispose();
                dataStream = null;
            }

            if (Nm != null)
            {
                Ex.Try(() =>
                {
                    Nm.FindNode<peak.core.nodes.IntegerNode>("TLParamsLocked").SetValue(0);
                });
                Nm = null;
            }
        }

        /// <summary>
        /// Creates a fresh token source for each run; the loop ends by polling IsRunning, not
        /// through the token passed to Task.Run.
        /// </summary>
        private void start()
        {
            lock (StreamingTaskLocker)
            {
                StreamingTaskCancellationTokenSource = new CancellationTokenSource();

                StreamingTask = Task.Run(StreamingFrame, StreamingTaskCancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// OpenDevice already starts acquisition, so the streaming task is started last; each Start
        /// is paired with the peak.Library.Close in Stop.
        /// </summary>
        public void Start()
        {
            peak.Library.Initialize();

            OpenDevice(deviceDescriptor);

            start();
        }

        /// <summary>
        /// Cancelling and setting the source to null makes IsRunning false, so the loop exits after
        /// its current iteration; when the source is already null the call does nothing.
        /// </summary>
        public void SignalToStop()
        {
            lock (StreamingTaskLocker)
            {
                StreamingTaskCancellationTokenSource?.Cancel();
                StreamingTaskCancellationTokenSource?.Dispose();
                StreamingTaskCancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Blocks until the streaming loop returns; the loop never takes StreamingTaskLocker, so
        /// holding it while waiting cannot stall the loop.
        /// </summary>
        public void WaitForStop()
        {
            lock (StreamingTaskLocker)
            {
                StreamingTask?.Wait();
                StreamingTask?.Dispose();
                StreamingTask = null;
            }
        }

        public void Stop()
        {
            try
            {
                SignalToStop();

                WaitForStop();

                CloseDevice();
            }
            finally
            {
                // Runs even when stopping or closing throws, so each library initialization from
                // Start is matched by a close.
                peak.Library.Close();
            }
        }

        private VideoSetting NewSetting()
        {
            var setting = new VideoSetting(Source, UpdateSetting);

            var tab1 = new VideoSettingTab("Sizing");
            var widthNode = Nm.FindNode<peak.core.nodes.IntegerNode>("Width");
            var width = new SliderVideoSetting("Width"
                , widthNode.Value()
                , widthNode.Minimum()
                , Nm.FindNode<peak.core.nodes.IntegerNode>("WidthMax").Value()
                , widthNode.Increment());
            tab1.Add(width);
            var heightNode = Nm.FindNode<peak.core.nodes.IntegerNode>("Height");
            var height = new SliderVideoSetting("Height"
                , heightNode.Value()
                , heightNode.Minimum()
                , Nm.FindNode<peak.core.nodes.IntegerNode>("HeightMax").Value()
                , heightNode.Increment());
            tab1.Add(height);
            setting.Add(tab1);

            var tab2 = new VideoSettingTab("Brightness");
            var items = new [] { "Off", "Once", "Continuous" };
            var exposureAutoValue = Nm.FindNode<peak.core.nodes.EnumerationNode>("ExposureAuto").CurrentEntry().StringValue();
            var exposureAution = new ComboBoxVideoSetting("ExposureAuto", items, exposureAutoValue);
            tab2.Add(exposureAution);
            var exposureTimeNode = Nm.FindNode<peak.core.nodes.FloatNode>("ExposureTime");
            // The exposure slider steps in ten times the node's own increment.
            var exposureTime = new SliderVideoSetting("ExposureTime", exposureTimeNode.Value(), exposureTimeNode.Minimum(), exposureTimeNode.Maximum(), exposureTimeNode.Increment()*10);
            tab2.Add(exposureTime);
            var gainAutoValue = Nm.FindNode<peak.core.nodes.EnumerationNode>("GainAuto")
                .CurrentEntry().StringValue();
            var gainAuto = new ComboBoxVideoSetting("GainAuto", items, gainAutoValue);
            tab2.Add(gainAuto);
            setting.Add(tab2);

            return setting;
        }

        private void UpdateExposureTimeSetting()
        {
            // The exposure time slider is enabled only while ExposureAuto reads "Off".
            if (Setting?.GetSetting("ExposureTime") is SliderVideoSetting exposureTime)
            {
                exposureTime.IsEnabled = Equals("Off", Nm.FindNode<peak.core.nodes.EnumerationNode>("ExposureAuto").CurrentEntry().StringValue());
            }
        }

        /// <summary>
        /// Applies one named setting to the camera; names that match no case only take effect
        /// through the finally block.
        /// </summary>
        private void UpdateSetting(INameValue namedSetting, Action stop)
        {
            var nm = Nm;
            if (nm == null)
            {
                return;
            }

            try
            {
                switch (namedSetting.Name)
                {
                    case "Width":
                    case "Height":
                        {
                            // Stops acquisition first, because a new width or height changes
                            // PayloadSize and the current buffers are sized for the old one.
                            stop?.Invoke();

                            var value = Convert.ToInt64(namedSetting.Value);
                            // Centres the region: with WidthMax 2456, width 1280 and increment 8
                            // the offset is (2456 - 1280) / 2 = 588, which is rounded down to 584;
                            // Math.Max keeps the offset at 0 when the value exceeds the maximum.
                            var maxSize = Math.Max(0, (nm.FindNode<peak.core.nodes.IntegerNode>(namedSetting.Name + "Max").Value() - value)/2);
                            var offset = Equals("Width", namedSetting.Name) ? "OffsetX" : "OffsetY";
                            var inc = nm.FindNode<peak.core.nodes.IntegerNode>(namedSetting.Name).Increment();
                            maxSize = maxSize / inc * inc;
                            // The offset is set to 0 before the size is changed, so that the new
                            // size plus the old offset cannot exceed the sensor limit; only then
                            // is the centred offset applied.
                            nm.FindNode<peak.core.nodes.IntegerNode>(offset).SetValue(0);
                            nm.FindNode<peak.core.nodes.IntegerNode>(namedSetting.Name).SetValue(value);
                            nm.FindNode<peak.core.nodes.IntegerNode>(offset).SetValue(maxSize);
                        }
                        return;

                    case "ExposureAuto":
                    case "GainAuto":
                        // Goes through the SetValue extension, which skips nodes that are not
                        // ReadWrite; then the slider's enabled state is refreshed.
                        nm.SetValue(namedSetting.Name, namedSetting.Value);
                        UpdateExposureTimeSetting();
                        return;

                    case "ExposureTime":
                        nm.SetValue(namedSetting.Name, namedSetting.Value);
                        return;
                }
            }
            finally
            {
                // After every change, including unknown names, reads AcquisitionFrameRate's
                // current maximum and sets the frame rate to it.
                var afr = nm.FindNode<peak.core.nodes.FloatNode>("AcquisitionFrameRate");
                afr.SetValue(afr.Maximum());
            }
        }

        /// <summary>
        /// Applies the named settings that exist in Setting while holding SettingLocker. The local
        /// stop function stops acquisition at most once per batch and only while streaming. The
        /// finally block restarts acquisition, with buffers sized for the new payload, whenever it
        /// was stopped.
        /// </summary>
        private void UpdateSetting(string[] updatingSettingNames)
        {
            var setting = Setting;
            if (setting == null)
            {
                return;
            }

            bool needStart = false;
            void stop()
            {
                if (IsRunning && !needStart)
                {
                    needStart = true;
                    StopAcquisition();
                }
            }

            lock (SettingLocker)
            {
                try
                {
                    foreach (var namedSetting in updatingSettingNames.Select(setting.GetSetting).Where(x => x != null))
                    {
                        Ex.Try(() => UpdateSetting(namedSetting, stop));
                    }
                }
                finally
                {
                    if (needStart)
                    {
                        StartAcquisition();
                    }
                }
            }
        }

        /// <summary>
        /// Disposing stops the camera exactly as Stop does.
        /// </summary>
        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            Stop();
        }
    }

    public static class PeakCameraExt
    {
        /// <summary>
        /// Initializes the library, refreshes the device manager's list and returns the devices
        /// found.
        /// </summary>
        public static std.DeviceDescriptorCollection GetCameraInfos()
        {
            peak.Library.Initialize();
            var deviceManager = peak.DeviceManager.Instance();
            deviceManager.Update();

            return deviceManager.Devices();
        }

        /// <summary>
        /// Runs the command node and blocks until the camera reports it done, so the calls that
        /// follow see the command's effect.
        /// </summary>
        public static void Execute(this peak.core.NodeMap nm, string name)
        {
            var node = nm.FindNode<peak.core.nodes.CommandNode>(name);
            node.Execute();
            node.WaitUntilDone();
        }

        /// <summary>
        /// Returns without writing when the node is not ReadWrite; integer and float values are
        /// converted, enumeration values must already be strings, and any other node type throws.
        /// </summary>
        public static void SetValue(this peak.core.NodeMap nm, string name, object value)
        {
            var n = nm.FindNode<peak.core.nodes.Node>(name);
            if (peak.core.nodes.NodeAccessStatus.ReadWrite != n.AccessStatus())
            {
                return;
            }

            switch (n.Type())
            {
                case peak.core.nodes.NodeType.Integer:
                    {
                        var node = nm.FindNode<peak.core.nodes.IntegerNode>(name);
                        node.SetValue(Convert.ToInt64(value));
                        break;
                    }

                case peak.core.nodes.NodeType.Float:
                    {
                        var node = nm.FindNode<peak.core.nodes.FloatNode>(name);
                        node.SetValue(Convert.ToDouble(value));
                        break;
                    }

                case peak.core.nodes.NodeType.Enumeration:
                    {
                        var node = nm.FindNode<peak.core.nodes.EnumerationNode>(name);
                        node.SetCurrentEntry((string)value);
                        break;
                    }

                default:
                    throw MsgCode.OperationNotSupported.TryGetException();
            }
        }

        public static uint GetPayloadSize(this peak.core.NodeMap nm)
        {
            var node = nm.FindNode<peak.core.nodes.IntegerNode>("PayloadSize");
            var value = node.Value();
            // Narrows the node's 64-bit value to uint.
            return (uint)value;
        }
    }
}
