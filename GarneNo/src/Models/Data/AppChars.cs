namespace GarneNo.Models.Data
{
    /// <summary>
    /// Separators in the database replies: DELIM2 between fields, ESC between records.
    /// </summary>
    public static class AppChars
    {
        public const char DELIM2 = '\u007F';
        public const char ESC = '\u001B';
    }
}
