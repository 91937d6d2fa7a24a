// Stand-in for the AForge.Video.DirectShow library (not served here): one video input device that delivers a generated moving pattern.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Outside;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        internal FilterInfo(string name, string monikerString)
        {
            Name = name;
            MonikerString = monikerString;
        }

        public string Name { get; }
        public string MonikerString { get; }
    }

    public class FilterInfoCollection : ReadOnlyCollection<FilterInfo>
    {
        /// <summary>
        /// One fixed device, where AForge enumerates the real DirectShow devices.
        /// </summary>
        internal static readonly FilterInfo[] rVideoInputDevices = { new FilterInfo("Stand-in Camera", @"@device:pnp:\\?\stand-in#camera") };

        public FilterInfoCollection(Guid category)
            : base(category == FilterCategory.VideoInputDevice ? rVideoInputDevices : new FilterInfo[0])
        {
        }
    }

    public class VideoCaptureDevice : ThreadVideoSource
    {
        private readonly string rMoniker;

        public VideoCaptureDevice(string deviceMoniker)
        {
            rMoniker = deviceMoniker;
        }

        public override string Source => rMoniker;

        /// <summary>
        /// Sends generated 640x480 frames every 40 ms rather than camera images.
        /// </summary>
        protected override void Run()
        {
            if (!FilterInfoCollection.rVideoInputDevices.Any(x => x.MonikerString == rMoniker))
                throw new ArgumentException($"No video input device {rMoniker}");
            for (var t = 0; !Stopping; t++)
            {
                OnNewFrame(Pattern.NewBitmap(640, 480, t));
                Thread.Sleep(40);
            }
        }
    }
}
