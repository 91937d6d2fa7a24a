/*
 * Smart-card protocol header for interop, holding the protocol id and its byte length.
 */
using System.Runtime.InteropServices;

namespace GarneNo.Models.Platform
{
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
  public struct SCARD_IO_REQUEST
  {
    public int dwProtocol;
    public int cbPciLength;
  }
}
