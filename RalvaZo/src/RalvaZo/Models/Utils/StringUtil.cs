/*
 * Keeps one shared empty string array for callers to reuse.
 */
namespace RalvaZo.Models.Utils
{
    public static class StringUtil
    {
        public static readonly string[] EmptyStringArray = new string[0];
    }
}
