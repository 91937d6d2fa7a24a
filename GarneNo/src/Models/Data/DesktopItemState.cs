/*
 * Holds per-item desktop UI state flags; a CopyId above -1 marks a copy.
 */
namespace GarneNo.Models.Data {
  public class DesktopItemState {
    public int CopyId = -1;

    // Properties

    public bool IsACopy => CopyId > -1;
    public bool IsSelected { get; set; }
    public bool IsMouseOver { get; set; }
  }
}
