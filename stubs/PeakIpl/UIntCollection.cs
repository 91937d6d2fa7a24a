// Stand-in for the SWIG binding std.UIntCollection over the native IDS peak IPL std::vector<uint32_t> (the Values of a PixelLine.Channel).
using System;
using System.Runtime.InteropServices;

namespace std
{
    public class UIntCollection : IDisposable
    {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;

        internal UIntCollection(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(UIntCollection obj) => obj == null ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;

        ~UIntCollection()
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
