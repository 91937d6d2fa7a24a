/*
 * Wraps a native pixel-column object as a PixelLine that is chosen by column index. The
 * constructor gives the base an upcast pointer and keeps its own pointer, so two handles refer to
 * the same native object. Dispose clears this class's handle first and then lets the base clear
 * its own.
 */
namespace peak.ipl {

using System;
using System.Runtime.InteropServices;

public class PixelColumn : PixelLine {
  private HandleRef swigCPtr;

  internal PixelColumn(IntPtr cPtr, bool cMemoryOwn) : base(libimgPINVOKE.peak_ipl_PixelColumn_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(PixelColumn obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The ownership flag is cleared before the native delete, so when base.Dispose runs it sees
  /// swigCMemOwn as false and does not delete the same object a second time.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          libimgPINVOKE.delete_peak_ipl_PixelColumn(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public PixelColumn(Image image, uint column) : this(libimgPINVOKE.new_peak_ipl_PixelColumn__SWIG_0(Image.getCPtr(image), column), true) {
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
  }

  public PixelColumn(PixelColumn other) : this(libimgPINVOKE.new_peak_ipl_PixelColumn__SWIG_1(PixelColumn.getCPtr(other)), true) {
    if (libimgPINVOKE.SWIGPendingException.Pending) throw libimgPINVOKE.SWIGPendingException.Retrieve();
  }

}

}
