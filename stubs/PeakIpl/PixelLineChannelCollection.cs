// Stand-in for the SWIG binding std.PixelLineChannelCollection over the native IDS peak IPL std::vector<peak::ipl::PixelLine::Channel> (PixelLine.Channels()).
using System;

namespace std
{
    public class PixelLineChannelCollection : NativeCollection
    {
        internal PixelLineChannelCollection(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }
}
