/*
 * Wraps a native pixel-row object as a PixelLine chosen by row index, in the same way as
 * PixelColumn: its own handle points at the derived object, while the base receives the upcast
 * pointer.
 */
namespace peak.ipl {

using System;
using System.Runtime.InteropServices;

public class PixelRow : PixelLine {
  private HandleRef swigCPtr;

  internal PixelRow(IntPtr cPtr, bool cMemoryOwn) : base(libimgPINVOKE.peak_ipl_PixelRow_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(PixelRow obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Deletes through the derived handle first and clears the shared ownership flag, so base.Dispose
  /// only zeroes its own handle; the base's lock on the same object is re-entered on the same
  /// thread.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          libimgPINVOKE.delete_peak_ipl_PixelRow(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public PixelRow(Image image, uint row) : this(libimgPINVOKE.new_peak_ipl_PixelRow__SWIG_0(Image.getCPtr(image), row), true) {
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
  }

  public PixelRow(PixelRow other) : this(libimgPINVOKE.new_peak_ipl_PixelRow__SWIG_1(PixelRow.getCPtr(other)), true) {
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
  }

}

}
