/*
 * Error codes 0 to 6 from the PDF renderer. Each is tagged with a message code or, for Success and
 * Page, a fixed description text.
 */
using RalvaZo.Models.Data;
using System.ComponentModel;

namespace GarneNo.Models.Platform
{
  public enum PdfiumError : uint
  {
    [Description("No error")]
    Success = 0,
    [MsgCode(MsgCode.UnkonwnError)]
    Unknown = 1,
    [MsgCode(MsgCode.CannotOpenFile)]
    File = 2,
    [MsgCode(MsgCode.InvalidPdfFormat)]
    Format = 3,
    [MsgCode(MsgCode.PasswordProtected)]
    Password = 4,
    [MsgCode(MsgCode.UnsupportedSecurityScheme)]
    Security = 5,
    [Description("Page not found or content error")]
    Page = 6,
  }
}
