namespace RalvaZo.WPF.Models.Media
{
    /// <summary>
    /// One shared Tahoma instance that every user reuses instead of creating its own.
    /// </summary>
    public static class FontFamily
    {
        public static readonly System.Windows.Media.FontFamily Tahoma = new System.Windows.Media.FontFamily("Tahoma");
    }
}
