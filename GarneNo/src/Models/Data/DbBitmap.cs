/*
 * Decodes Base64-sourced image bytes into a GDI+ Bitmap through a WPF BitmapFrame. It hands out an
 * HBITMAP for display, or IntPtr.Zero on failure, and the caller owns that GDI handle.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;
using GarneNo.Models.Utils;

namespace GarneNo.Models.Data
{
  public class DbBitmap : DbBase64Source<Bitmap>
  {
    public DbBitmap(DbImageArray dbImageArray) : base(dbImageArray) { }
    public DbBitmap(string dbImageArrayName) : base(dbImageArrayName) { }
    protected override Bitmap CreateSource(byte[] buf) {
      var iu = new ImageUtil();
      return iu.BitmapFromBitmapFrame(iu.BitmapFrameFromBytes(buf));
    }
    /// <summary>画面などに表示する直前に確保する</summary>
    public IntPtr TryGetHbitmap() => Ex.Try(() => FetchSource().GetHbitmap(), IntPtr.Zero, AApp.Current.MsgBox);
  }
}
