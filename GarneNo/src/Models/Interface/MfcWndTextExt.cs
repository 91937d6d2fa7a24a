/*
 * Extension methods that set or read WndText on any Visual that implements IMfcWndText. Other
 * visuals are ignored on set and give null on get, with errors sent through Ex.Try to the message
 * box.
 */
using RalvaZo.Models;
using RalvaZo.Models.Platform;
using System.Windows.Media;

namespace GarneNo.Models.Interface
{
  public static class MfcWndTextExt
  {
    public static void TrySetWndText(this Visual v, string text) => Ex.Try(() => { if (v is IMfcWndText imfc) { imfc.WndText = text; } }, AApp.Current.MsgBox);
    public static string TryGetWndText(this Visual v) => Ex.Try(() => { if (v is IMfcWndText imfc) { return imfc.WndText; } return null; }, null, AApp.Current.MsgBox);
  }
}
