/*
 * Hook callback signature plus contracts exposing a window handle, its parent handle, and a WPF
 * message hook.
 */
using System;
using System.Windows.Interop;

namespace GarneNo.Models.Platform
{
  public delegate int HookProc(int nCode, int wParam, IntPtr lParam);

  public interface IMfcWpf
  {
    IntPtr Hwnd { get; set; }
    IntPtr ParentHwnd { get; set; }
  }

  public interface IMfcHook
  {
    HwndSourceHook Hook { get; }
  }
}
