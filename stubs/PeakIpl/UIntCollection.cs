// Stand-in for the SWIG binding std.UIntCollection over the native IDS peak IPL std::vector<uint32_t> (the Values of a PixelLine.Channel).
using System;

namespace std
{
    public class UIntCollection : NativeCollection
    {
        internal UIntCollection(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }
}
