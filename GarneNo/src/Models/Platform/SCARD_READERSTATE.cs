/*
 * Sequential reader-state record for smart-card calls. The reader name is marshalled as a wide
 * string, and m_rgbAtr is a fixed 36-byte inline array.
 */
using System;
using System.Runtime.InteropServices;

namespace GarneNo.Models.Platform
{
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
  public struct SCARD_READERSTATE
  {
    public string m_szReader;
    public IntPtr m_pvUserData;
    public int m_dwCurrentState;
    public int m_dwEventState;
    public int m_cbAtr;

    [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U1, SizeConst = 36)]
    public byte[] m_rgbAtr;
  }
}
