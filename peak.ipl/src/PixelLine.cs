/*
 * Represents one row or column of pixels taken from an Image, holding a native handle and
 * answering format, orientation, offset and channel queries through libimgPINVOKE. PixelRow and
 * PixelColumn derive from it and share the protected ownership flag, so whichever Dispose deletes
 * first stops the other from deleting again. Channels returns an owned collection, while a
 * Channel's Values getter returns a collection that does not own its memory.
 */
namespace peak.ipl {

using System;
using System.Runtime.InteropServices;

public class PixelLine : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Protected so derived classes can clear it before their own native delete, which keeps this
  /// class from deleting the same object again.
  /// </summary>
  protected bool swigCMemOwn;

  internal PixelLine(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(PixelLine obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~PixelLine() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          libimgPINVOKE.delete_peak_ipl_PixelLine(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// orientation is passed as its int value, and offset selects which row or column; a null image
  /// reaches the native constructor as a zero pointer.
  /// </summary>
  public PixelLine(Image image, Orientation orientation, uint offset) : this(libimgPINVOKE.new_peak_ipl_PixelLine__SWIG_0(Image.getCPtr(image), (int)orientation, offset), true) {
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
  }

  public PixelLine(PixelLine other) : this(libimgPINVOKE.new_peak_ipl_PixelLine__SWIG_1(PixelLine.getCPtr(other)), true) {
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
  }

  public PixelFormatName PixelFormatName() {
    PixelFormatName ret = (PixelFormatName)libimgPINVOKE.peak_ipl_PixelLine_PixelFormatName(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public Orientation Orientation() {
    Orientation ret = (Orientation)libimgPINVOKE.peak_ipl_PixelLine_Orientation(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public uint Offset() {
    uint ret = libimgPINVOKE.peak_ipl_PixelLine_Offset(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The collection is constructed owning its native memory, so the caller disposes it separately
  /// from this line.
  /// </summary>
  public std.PixelLineChannelCollection Channels() {
    std.PixelLineChannelCollection ret = new std.PixelLineChannelCollection(libimgPINVOKE.peak_ipl_PixelLine_Channels(swigCPtr), true);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Holds one channel's values along the line, with the same ownership and disposal pattern as
  /// PixelLine.
  /// </summary>
  public class Channel : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    internal Channel(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Channel obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Channel() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Clears the flag, deletes, then zeroes the handle, so later Dispose calls and the finalizer
    /// do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if (swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            libimgPINVOKE.delete_peak_ipl_PixelLine_Channel(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// The setter passes the collection's handle to the native setter. The getter wraps the
    /// returned pointer with ownership false, so disposing that collection does not free the
    /// memory. A zero pointer yields null instead of a wrapper.
    /// </summary>
    public std.UIntCollection Values {
      set {
        libimgPINVOKE.peak_ipl_PixelLine_Channel_Values_set(swigCPtr, std.UIntCollection.getCPtr(value));
        if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = libimgPINVOKE.peak_ipl_PixelLine_Channel_Values_get(swigCPtr);
        std.UIntCollection ret = (cPtr == IntPtr.Zero) ? null : new std.UIntCollection(cPtr, false);
        if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public Channel() : this(libimgPINVOKE.new_peak_ipl_PixelLine_Channel(), true) {
      if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    }

  }

}

}
