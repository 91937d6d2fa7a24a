/*
 * Holds an unsigned x,y coordinate pair stored in native memory. Each property read or write goes
 * straight to the native object, and no value is kept in a managed field.
 */
namespace peak.ipl {

using System;
using System.Runtime.InteropServices;

public class Point2D : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// The public constructor sets this flag, so Dispose deletes the native point exactly once.
  /// </summary>
  protected bool swigCMemOwn;

  internal Point2D(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Point2D obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Point2D() {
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
          libimgPINVOKE.delete_peak_ipl_Point2D(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Being a uint, the property cannot hold negative coordinates; the setter throws any pending
  /// native exception after the write.
  /// </summary>
  public uint x {
    set {
      libimgPINVOKE.peak_ipl_Point2D_x_set(swigCPtr, value);
      if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      uint ret = libimgPINVOKE.peak_ipl_Point2D_x_get(swigCPtr);
      if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public uint y {
    set {
      libimgPINVOKE.peak_ipl_Point2D_y_set(swigCPtr, value);
      if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      uint ret = libimgPINVOKE.peak_ipl_Point2D_y_get(swigCPtr);
      if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates a new owned native point; its starting x and y are whatever the native constructor
  /// sets.
  /// </summary>
  public Point2D() : this(libimgPINVOKE.new_peak_ipl_Point2D(), true) {
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
  }

}

}
