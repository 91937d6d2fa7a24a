// Stand-in for the IDS peak core library (not served here; namespaces peak, peak.core, peak.core.nodes, std): only the members GarneNo calls; one camera whose data stream delivers generated BayerRG8 frames.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Outside;
using peak.core;
using peak.core.nodes;
using peak.ipl;

namespace peak
{
    public static class Library
    {
        private static int count;

        public static void Initialize() => Interlocked.Increment(ref count);

        public static void Close()
        {
            if (Interlocked.Decrement(ref count) < 0)
                Interlocked.Increment(ref count);
        }

        internal static void ThrowIfNotInitialized()
        {
            if (count < 1)
                throw new InvalidOperationException("peak library is not initialized");
        }
    }

    public class DeviceManager
    {
        private static readonly DeviceManager rInstance = new DeviceManager();
        private readonly DeviceDescriptor rCamera = new DeviceDescriptor();
        private DeviceDescriptor[] devices = new DeviceDescriptor[0];

        public static DeviceManager Instance()
        {
            Library.ThrowIfNotInitialized();
            return rInstance;
        }

        public void Update()
        {
            Library.ThrowIfNotInitialized();
            // Update always yields the single generated camera, while the IDS peak device manager
            // searches its transport layers for attached devices.
            devices = new[] { rCamera };
        }

        public std.DeviceDescriptorCollection Devices() => new std.DeviceDescriptorCollection(devices);
    }
}

namespace std
{
    public class DeviceDescriptorCollection : ReadOnlyCollection<DeviceDescriptor>
    {
        internal DeviceDescriptorCollection(IList<DeviceDescriptor> devices) : base(devices)
        {
        }
    }
}

namespace peak.core
{
    public enum DeviceAccessType
    {
        Control
    }

    public enum DataStreamFlushMode
    {
        DiscardAll
    }

    public class DeviceDescriptor
    {
        internal readonly NodeMap rNodeMap = new NodeMap();
        internal bool Streaming;

        /// <summary>
        /// The model name is a fixed string, not one read from a camera.
        /// </summary>
        public string ModelName() => "U3-Stand-in-C";

        public bool IsOpenable() => !Streaming;

        /// <summary>
        /// The access type is ignored, and opening fails only while a data stream of this
        /// descriptor is open. The IDS peak library grants the requested access level and refuses a
        /// device that another client already holds.
        /// </summary>
        public Device OpenDevice(DeviceAccessType accessType)
        {
            if (Streaming)
                throw new InvalidOperationException("Device is in use");
            return new Device(this);
        }
    }

    public class Device
    {
        private readonly DeviceDescriptor rDescriptor;

        internal Device(DeviceDescriptor descriptor)
        {
            rDescriptor = descriptor;
        }

        public DataStreamDescriptor[] DataStreams() => new[] { new DataStreamDescriptor(rDescriptor) };

        public RemoteDevice RemoteDevice() => new RemoteDevice(rDescriptor.rNodeMap);
    }

    public class RemoteDevice
    {
        private readonly NodeMap rNodeMap;

        internal RemoteDevice(NodeMap nodeMap)
        {
            rNodeMap = nodeMap;
        }

        public NodeMap[] NodeMaps() => new[] { rNodeMap };
    }

    public class DataStreamDescriptor
    {
        private readonly DeviceDescriptor rDescriptor;

        internal DataStreamDescriptor(DeviceDescriptor descriptor)
        {
            rDescriptor = descriptor;
        }

        public DataStream OpenDataStream()
        {
            if (rDescriptor.Streaming)
                throw new InvalidOperationException("Data stream is open");
            rDescriptor.Streaming = true;
            return new DataStream(rDescriptor);
        }
    }

    public class Buffer : IDisposable
    {
        private readonly ulong rSize;
        private IntPtr data;
        private ulong width, height;

        internal Buffer(ulong size)
        {
            rSize = size;
            data = Marshal.AllocHGlobal((IntPtr)(long)size);
        }

        public IntPtr BasePtr() => data;
        public ulong Size() => rSize;
        public ulong Width() => width;
        public ulong Height() => height;
        public ulong PixelFormat() => (ulong)PixelFormatName.BayerRG8;

        // Rows beyond the buffer are dropped.
        internal void Fill(long w, long h, int t)
        {
            h = Math.Min(h, (long)rSize / w);
            Pattern.Fill(data, (int)w, (int)h, (int)w, 1, t);
            width = (ulong)w;
            height = (ulong)h;
        }

        public void Dispose()
        {
            if (data != IntPtr.Zero)
                Marshal.FreeHGlobal(data);
            data = IntPtr.Zero;
        }
    }

    // A frame is ready once the stream and the camera (AcquisitionStart) run, a buffer is queued and the frame period has passed.
    public class DataStream : IDisposable
    {
        private readonly DeviceDescriptor rDescriptor;
        private readonly object rLocker = new object();
        private readonly List<Buffer> rAnnounced = new List<Buffer>();
        private readonly Queue<Buffer> rQueued = new Queue<Buffer>();
        private bool started, killed;
        private DateTime next;
        private int frame;

        internal DataStream(DeviceDescriptor descriptor)
        {
            rDescriptor = descriptor;
        }

        public ulong NumBuffersAnnouncedMinRequired() => 3;

        public Buffer AllocAndAnnounceBuffer(ulong size)
        {
            lock (rLocker)
            {
                var buffer = new Buffer(size);
                rAnnounced.Add(buffer);
                return buffer;
            }
        }

        public Buffer[] AnnouncedBuffers()
        {
            lock (rLocker)
                return rAnnounced.ToArray();
        }

        public void QueueBuffer(Buffer buffer)
        {
            lock (rLocker)
            {
                if (!rAnnounced.Contains(buffer))
                    throw new ArgumentException("Buffer is not announced", nameof(buffer));
                rQueued.Enqueue(buffer);
            }
        }

        public void RevokeBuffer(Buffer buffer)
        {
            lock (rLocker)
            {
                if (rQueued.Contains(buffer))
                    throw new InvalidOperationException("Buffer is queued");
                rAnnounced.Remove(buffer);
            }
        }

        public void Flush(DataStreamFlushMode mode)
        {
            lock (rLocker)
                rQueued.Clear();
        }

        public void StartAcquisition()
        {
            lock (rLocker)
            {
                if ((ulong)rAnnounced.Count < NumBuffersAnnouncedMinRequired())
                    throw new InvalidOperationException("Too few buffers announced");
                started = true;
            }
        }

        public void StopAcquisition()
        {
            lock (rLocker)
                started = false;
        }

        // Makes the current or next WaitForFinishedBuffer throw.
        public void KillWait()
        {
            lock (rLocker)
            {
                killed = true;
                Monitor.PulseAll(rLocker);
            }
        }

        /// <summary>
        /// A killed wait throws OperationCanceledException and a timeout throws
        /// System.TimeoutException. The IDS peak library throws its own exception types from
        /// peak.core in these cases.
        /// </summary>
        public Buffer WaitForFinishedBuffer(uint timeoutMs)
        {
            var nodes = rDescriptor.rNodeMap;
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (rLocker)
            {
                while (true)
                {
                    if (killed)
                    {
                        killed = false;
                        throw new OperationCanceledException("Wait killed");
                    }
                    var now = DateTime.UtcNow;
                    if (started && nodes.Acquiring && rQueued.Count > 0 && now >= next)
                        break;
                    if (now >= end)
                        throw new TimeoutException("No finished buffer");
                    Monitor.Wait(rLocker, TimeSpan.FromMilliseconds(Math.Min(20, (end - now).TotalMilliseconds)));
                }
                next = DateTime.UtcNow.AddSeconds(1 / nodes.FindNode<FloatNode>("AcquisitionFrameRate").Value());
                var buffer = rQueued.Dequeue();
                buffer.Fill(nodes.FindNode<IntegerNode>("Width").Value(), nodes.FindNode<IntegerNode>("Height").Value(), frame++);
                return buffer;
            }
        }

        public void Dispose()
        {
            lock (rLocker)
            {
                started = false;
                rDescriptor.Streaming = false;
            }
        }
    }

    // The camera's features; UserSetLoad brings back the defaults.
    public class NodeMap
    {
        private const long cSensorWidth = 1280, cSensorHeight = 960;
        private Dictionary<string, Node> nodes;
        internal volatile bool Acquiring;

        internal NodeMap()
        {
            Load();
        }

        public T FindNode<T>(string name) where T : Node =>
            nodes.TryGetValue(name, out var node) ? (T)node : throw new KeyNotFoundException($"Node {name} not found");

        private long Int(string name) => FindNode<IntegerNode>(name).Value();

        /// <summary>
        /// UserSetLoad also runs this method. It ignores UserSetSelector and builds new node
        /// objects with default values, so nodes fetched before the load keep their old values and
        /// no longer act on the map; on a camera the selected user set is loaded into the existing
        /// nodes. The ExposureAuto and GainAuto entries Once and Continuous are only stored and
        /// adjust nothing here, except that ExposureTime is read-only unless ExposureAuto is Off.
        /// </summary>
        private void Load()
        {
            bool Idle() => !Acquiring;
            nodes = new Node[]
            {
                new IntegerNode("WidthMax", () => cSensorWidth),
                new IntegerNode("HeightMax", () => cSensorHeight),
                new IntegerNode("Width", cSensorWidth, 16, () => cSensorWidth - Int("OffsetX"), 16, Idle),
                new IntegerNode("Height", cSensorHeight, 2, () => cSensorHeight - Int("OffsetY"), 2, Idle),
                new IntegerNode("OffsetX", 0, 0, () => cSensorWidth - Int("Width"), 16, Idle),
                new IntegerNode("OffsetY", 0, 0, () => cSensorHeight - Int("Height"), 2, Idle),
                new IntegerNode("PayloadSize", () => Int("Width") * Int("Height")),
                new IntegerNode("TLParamsLocked", 0, 0, () => 1, 1),
                new EnumerationNode("ExposureAuto", "Off", "Off", "Once", "Continuous"),
                new EnumerationNode("GainAuto", "Off", "Off", "Once", "Continuous"),
                new FloatNode("ExposureTime", 10000, 100, () => 1000000, 0.01, () => FindNode<EnumerationNode>("ExposureAuto").CurrentEntry().StringValue() == "Off"),
                new FloatNode("AcquisitionFrameRate", 25, 1, () => Math.Min(60, 1e6 / FindNode<FloatNode>("ExposureTime").Value()), 0.01),
                new EnumerationNode("UserSetSelector", "Default", "Default"),
                new CommandNode("UserSetLoad", Load),
                new CommandNode("AcquisitionStart", () => Acquiring = true),
                new CommandNode("AcquisitionStop", () => Acquiring = false),
            }.ToDictionary(x => x.rName);
        }
    }
}

namespace peak.core.nodes
{
    public enum NodeType
    {
        Integer,
        Float,
        Enumeration,
        EnumerationEntry,
        Command
    }

    public enum NodeAccessStatus
    {
        ReadOnly,
        ReadWrite
    }

    public class Node
    {
        internal readonly string rName;
        private readonly NodeType rType;
        private readonly Func<bool> rWritable;

        internal Node(string name, NodeType type, Func<bool> writable)
        {
            rName = name;
            rType = type;
            rWritable = writable ?? (() => true);
        }

        public NodeType Type() => rType;

        public NodeAccessStatus AccessStatus() => rWritable() ? NodeAccessStatus.ReadWrite : NodeAccessStatus.ReadOnly;

        protected void ThrowIfNotWritable()
        {
            if (!rWritable())
                throw new InvalidOperationException($"Node {rName} is not writable");
        }
    }

    public class IntegerNode : Node
    {
        private readonly long rMinimum, rIncrement;
        private readonly Func<long> rMaximum, rComputed;
        private long value;

        internal IntegerNode(string name, long value, long minimum, Func<long> maximum, long increment, Func<bool> writable = null)
            : base(name, NodeType.Integer, writable)
        {
            this.value = value;
            rMinimum = minimum;
            rMaximum = maximum;
            rIncrement = increment;
        }

        // read-only value computed from other nodes
        internal IntegerNode(string name, Func<long> computed) : this(name, 0, 0, computed, 1, () => false)
        {
            rComputed = computed;
        }

        public long Value() => rComputed?.Invoke() ?? value;
        public long Minimum() => rMinimum;
        public long Maximum() => rMaximum();
        public long Increment() => rIncrement;

        public void SetValue(long newValue)
        {
            ThrowIfNotWritable();
            if (newValue < rMinimum || newValue > Maximum() || (newValue - rMinimum) % rIncrement != 0)
                throw new ArgumentOutOfRangeException(nameof(newValue), newValue, $"Node {rName}");
            value = newValue;
        }
    }

    // The value reads back limited to the current maximum, which may depend on other nodes.
    public class FloatNode : Node
    {
        private readonly double rMinimum, rIncrement;
        private readonly Func<double> rMaximum;
        private double value;

        internal FloatNode(string name, double value, double minimum, Func<double> maximum, double increment, Func<bool> writable = null)
            : base(name, NodeType.Float, writable)
        {
            this.value = value;
            rMinimum = minimum;
            rMaximum = maximum;
            rIncrement = increment;
        }

        public double Value() => Math.Min(value, Maximum());
        public double Minimum() => rMinimum;
        public double Maximum() => rMaximum();
        public double Increment() => rIncrement;

        public void SetValue(double newValue)
        {
            ThrowIfNotWritable();
            if (newValue < rMinimum || newValue > Maximum())
                throw new ArgumentOutOfRangeException(nameof(newValue), newValue, $"Node {rName}");
            value = newValue;
        }
    }

    public class EnumerationNode : Node
    {
        private readonly string[] rEntries;
        private string current;

        internal EnumerationNode(string name, string current, params string[] entries) : base(name, NodeType.Enumeration, null)
        {
            this.current = current;
            rEntries = entries;
        }

        public EnumerationEntryNode CurrentEntry() => new EnumerationEntryNode(current);

        public void SetCurrentEntry(string entry)
        {
            ThrowIfNotWritable();
            if (Array.IndexOf(rEntries, entry) < 0)
                throw new ArgumentOutOfRangeException(nameof(entry), entry, $"Node {rName}");
            current = entry;
        }
    }

    public class EnumerationEntryNode : Node
    {
        internal EnumerationEntryNode(string name) : base(name, NodeType.EnumerationEntry, () => false)
        {
        }

        public string StringValue() => rName;
    }

    public class CommandNode : Node
    {
        private readonly Action rAction;

        internal CommandNode(string name, Action action) : base(name, NodeType.Command, null)
        {
            rAction = action;
        }

        // The command is done when Execute returns.
        public void Execute() => rAction();

        public void WaitUntilDone()
        {
        }
    }
}
