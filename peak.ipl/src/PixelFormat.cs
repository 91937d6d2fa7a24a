/*
 * Describes a pixel layout by wrapping a native pixel-format object and passing each query to
 * libimgPINVOKE through the stored handle. After every native call, any pending exception reported
 * through libimgPINVOKE is thrown before a result is returned. Instances built by the public
 * constructors own their native object and delete it on Dispose or finalization, after which the
 * handle is zero.
 */
namespace peak.ipl {

using System;
using System.Runtime.InteropServices;

public class PixelFormat : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object; it is cleared before deletion, so a
  /// repeated Dispose or the finalizer does not delete twice.
  /// </summary>
  protected bool swigCMemOwn;

  internal PixelFormat(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper yields a zero handle, so native calls receive a null pointer instead of failing
  /// here with a NullReferenceException.
  /// </summary>
  internal static HandleRef getCPtr(PixelFormat obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~PixelFormat() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Runs under a lock on the instance so Dispose and the finalizer cannot race; disposing is not
  /// consulted, because only native memory is released.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          libimgPINVOKE.delete_peak_ipl_PixelFormat(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public PixelFormat() : this(libimgPINVOKE.new_peak_ipl_PixelFormat__SWIG_0(), true) {
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
  }

  public PixelFormat(PixelFormatName name) : this(libimgPINVOKE.new_peak_ipl_PixelFormat__SWIG_1((int)name), true) {
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Copies from another format; a null argument passes a zero handle to the native constructor.
  /// </summary>
  public PixelFormat(PixelFormat other) : this(libimgPINVOKE.new_peak_ipl_PixelFormat__SWIG_2(PixelFormat.getCPtr(other)), true) {
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
  }

  public string Name() {
    string ret = libimgPINVOKE.peak_ipl_PixelFormat_Name(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public PixelFormatName PixelFormatName() {
    PixelFormatName ret = (PixelFormatName)libimgPINVOKE.peak_ipl_PixelFormat_PixelFormatName(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public uint NumSignificantBitsPerChannel() {
    uint ret = libimgPINVOKE.peak_ipl_PixelFormat_NumSignificantBitsPerChannel(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public uint NumStorageBitsPerChannel() {
    uint ret = libimgPINVOKE.peak_ipl_PixelFormat_NumStorageBitsPerChannel(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public uint NumChannels() {
    uint ret = libimgPINVOKE.peak_ipl_PixelFormat_NumChannels(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public uint MaximumValuePerChannel() {
    uint ret = libimgPINVOKE.peak_ipl_PixelFormat_MaximumValuePerChannel(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public uint NumSignificantBitsPerPixel() {
    uint ret = libimgPINVOKE.peak_ipl_PixelFormat_NumSignificantBitsPerPixel(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public uint NumStorageBitsPerPixel() {
    uint ret = libimgPINVOKE.peak_ipl_PixelFormat_NumStorageBitsPerPixel(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public Endianness Endianness() {
    Endianness ret = (Endianness)libimgPINVOKE.peak_ipl_PixelFormat_Endianness(swigCPtr);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The size is computed natively for numPixels in this format and returned unchanged as a ulong.
  /// </summary>
  public ulong CalculateStorageSizeOfPixels(ulong numPixels) {
    ulong ret = libimgPINVOKE.peak_ipl_PixelFormat_CalculateStorageSizeOfPixels(swigCPtr, numPixels);
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Lets a PixelFormatName be used wherever a PixelFormat is expected; each conversion builds a
  /// new owned native object, which needs disposing like any other instance.
  /// </summary>
  public static implicit operator PixelFormat(PixelFormatName name) {
    return new PixelFormat(name);
  }

}

}
