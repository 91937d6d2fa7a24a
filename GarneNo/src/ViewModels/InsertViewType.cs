/*
 * Kinds of insert view, each tied by MemberFor to the control type that shows it. None has no
 * control, and the other values start at 2.
 */
using RalvaZo.Models.Data;
using GarneNo.Views.Controls;

namespace GarneNo.ViewModels
{
  public enum InsertViewType
  {
    None = 0x0,
    [MemberFor(typeof(ImageViewer))]          Bild    = 0x2,
    [MemberFor(typeof(Snapshoter))]           Cam     = 0x3,
    [MemberFor(typeof(SoundPicker))]          Sound   = 0x4,
    [MemberFor(typeof(WebPdfViewer))]         Pdf     = 0x5, 
    [MemberFor(typeof(PdfImageViewer))]       ImgPdf   = 0x6,
  }
}
