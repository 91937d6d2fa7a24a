// Stand-in for the AForge.Video library (not served here): only the members GarneNo calls.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;

namespace AForge.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);
    public delegate void VideoSourceErrorEventHandler(object sender, VideoSourceErrorEventArgs eventArgs);
    public delegate void PlayingFinishedEventHandler(object sender, ReasonToFinishPlaying reason);

    public enum ReasonToFinishPlaying
    {
        EndOfStreamReached,
        StoppedByUser,
        VideoSourceError
    }

    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        public Bitmap Frame { get; }
    }

    public class VideoSourceErrorEventArgs : EventArgs
    {
        public VideoSourceErrorEventArgs(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public interface IVideoSource
    {
        event NewFrameEventHandler NewFrame;
        event VideoSourceErrorEventHandler VideoSourceError;
        event PlayingFinishedEventHandler PlayingFinished;
        string Source { get; }
        int FramesReceived { get; }
        long BytesReceived { get; }
        bool IsRunning { get; }
        void Start();
        void SignalToStop();
        void WaitForStop();
        void Stop();
    }

    // The worker thread of the sources below: Run delivers frames until Stopping is set.
    public abstract class ThreadVideoSource : IVideoSource
    {
        private Thread thread;
        private volatile bool stopping;

        public event NewFrameEventHandler NewFrame;
        public event VideoSourceErrorEventHandler VideoSourceError;
        public event PlayingFinishedEventHandler PlayingFinished;

        public abstract string Source { get; }
        /// <summary>
        /// Both counters only grow over the whole run, unlike AForge, whose getters return the
        /// count since the last read and reset it.
        /// </summary>
        public int FramesReceived { get; private set; }
        public long BytesReceived { get; protected set; }
        public bool IsRunning => thread?.IsAlive == true;
        protected bool Stopping => stopping;

        public void Start()
        {
            if (IsRunning)
                return;
            stopping = false;
            thread = new Thread(Work) { IsBackground = true };
            thread.Start();
        }

        public void SignalToStop() => stopping = true;

        public void WaitForStop()
        {
            thread?.Join();
            thread = null;
        }

        /// <summary>
        /// Waits for Run to see the flag and return, where AForge aborts the worker thread.
        /// </summary>
        public void Stop()
        {
            SignalToStop();
            WaitForStop();
        }

        protected abstract void Run();

        // Handlers see the frame only during the call: it is disposed afterwards.
        protected void OnNewFrame(Bitmap frame)
        {
            using (frame)
            {
                FramesReceived++;
                NewFrame?.Invoke(this, new NewFrameEventArgs(frame));
            }
        }

        private void Work()
        {
            var reason = ReasonToFinishPlaying.EndOfStreamReached;
            try
            {
                Run();
            }
            catch (Exception ex)
            {
                reason = ReasonToFinishPlaying.VideoSourceError;
                VideoSourceError?.Invoke(this, new VideoSourceErrorEventArgs(ex.Message));
            }
            PlayingFinished?.Invoke(this, stopping ? ReasonToFinishPlaying.StoppedByUser : reason);
        }
    }

    public class MJPEGStream : ThreadVideoSource
    {
        private readonly string rSource;

        public MJPEGStream(string source)
        {
            rSource = source;
        }

        public override string Source => rSource;

        // Cuts each JPEG (FF D8 ... FF D9) out of the multipart HTTP stream.
        protected override void Run()
        {
            using (var response = WebRequest.Create(rSource).GetResponse())
            using (var stream = new BufferedStream(response.GetResponseStream()))
            {
                var jpeg = new MemoryStream();
                int last = -1, b;
                while (!Stopping && (b = stream.ReadByte()) >= 0)
                {
                    BytesReceived++;
                    if (last == 0xFF && b == 0xD8)
                    {
                        jpeg.SetLength(0);
                        jpeg.WriteByte(0xFF);
                    }
                    if (jpeg.Length > 0)
                        jpeg.WriteByte((byte)b);
                    if (last == 0xFF && b == 0xD9 && jpeg.Length > 0)
                    {
                        OnNewFrame(new Bitmap(new MemoryStream(jpeg.ToArray())));
                        jpeg.SetLength(0);
                    }
                    last = b;
                }
            }
        }
    }

    public class ScreenCaptureStream : ThreadVideoSource
    {
        private readonly Rectangle rRegion;

        public ScreenCaptureStream(Rectangle region)
        {
            rRegion = region;
        }

        public override string Source => "Screen Capture";

        /// <summary>
        /// Captures every 100 ms with no way to change it, unlike AForge, which has a settable
        /// FrameInterval.
        /// </summary>
        protected override void Run()
        {
            while (!Stopping)
            {
                var frame = new Bitmap(rRegion.Width, rRegion.Height, PixelFormat.Format32bppArgb);
                using (var g = Graphics.FromImage(frame))
                    g.CopyFromScreen(rRegion.Location, Point.Empty, rRegion.Size);
                OnNewFrame(frame);
                Thread.Sleep(100);
            }
        }
    }
}
