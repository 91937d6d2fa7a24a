using System.Collections.Generic;

namespace RalvaZo.Models.Utils
{
    public static class ImageExt
    {
        /// <summary>
        /// The 8-byte signature every PNG file starts with.
        /// </summary>
        public static readonly IReadOnlyList<byte> PngHeaders = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
    }
}
