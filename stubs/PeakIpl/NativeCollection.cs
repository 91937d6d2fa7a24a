// Stand-in for the common part of the SWIG std:: vector bindings of the native IDS peak IPL (UIntCollection, PixelLineChannelCollection).
using System;
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// In this stub these collections offer no Count, indexer or enumeration, unlike SWIG's
    /// generated std::vector wrappers, which give element access.
    /// </summary>
    public abstract class NativeCollection : IDisposable
    {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;

        protected NativeCollection(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(NativeCollection obj) => obj == null ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;

        ~NativeCollection()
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
