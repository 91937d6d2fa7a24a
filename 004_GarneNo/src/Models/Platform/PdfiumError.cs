using RalvaZo.Models.Data;
using System.ComponentModel;

namespace GarneNo.Models.Platform
{
  public enum PdfiumError : uint
  {
    [Description("No error")]
    Success = 0,
    [MsgCode(MsgCodeIa.W05000022)]
    Unknown = 1,
    [MsgCode(MsgCodeIa.W05000039)]
    File = 2,
    [MsgCode(MsgCodeIa.W05000040)]
    Format = 3,
    [MsgCode(MsgCodeIa.W05000041)]
    Password = 4,
    [MsgCode(MsgCodeIa.W05000042)]
    Security = 5,
    [Description("Page not found or content error")]
    Page = 6,
  }
}
