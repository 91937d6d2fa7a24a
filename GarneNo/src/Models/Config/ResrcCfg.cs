/*
 * Holds WPF pack URIs into this assembly's Resources folder, plus the names of the themable
 * colors.
 */
namespace GarneNo.Models.Config
{
  public sealed class ResrcCfg
  {
    public const string RescrPath = @"pack://application:,,,/GarneNo;component/Resources";
    public const string RescrPathImage = RescrPath + @"/Images";
    public const string RescrPathString = RescrPath + @"/Strings";
    public const string RescrPathStyle = RescrPath + @"/Styles";

    public const string RescrPathImageDesktopMain = RescrPathImage + "/bg_desktop_blue.png";

    /// <summary>
    /// These are indexes into cColorNames: 4, 6 and 7 select colorToolBarTrayBg, colorMenuBg and
    /// colorContextMenuBg. Inserting a name before index 7 shifts them, so the order must be kept.
    /// </summary>
    public const int cColorToolBarTrayBg = 4;
    public const int cColorMenuBgIndex = 6;
    public const int cColorContextMenuBgIndex = 7;

    public static readonly string[] cColorNames =
    {
      // KEEP 'cColorXXX ORDER'
      "colorMenutreeBg",
      "colorSearchBoxBg",
      "colorSearchBoxBorder",
      "colorSearchBoxPopupPanelBg",
      "colorToolBarTrayBg",
      "colorDataExplorerBg",
      "colorMenuBg",
      "colorContextMenuBg",
      "colorClassificationSelectionBg",
      "colorMenutreeSelectionBg",
      "colorMenutreeActiveSelectionBg",
      "colorIconSetEditorBg"
    };
  }
}
