// Stand-in for the SWIG binding std.PixelLineChannelCollection over the native IDS peak IPL std::vector<peak::ipl::PixelLine::Channel> (PixelLine.Channels()).
using System;
using System.Runtime.InteropServices;

namespace std
{
    public class PixelLineChannelCollection : IDisposable
    {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;

        internal PixelLineChannelCollection(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(PixelLineChannelCollection obj) => obj == null ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;

        ~PixelLineChannelCollection()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        peak.ipl.libimgPINVOKE.Free(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
            }
        }
    }
}
