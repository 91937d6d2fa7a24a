/*
 * Parser that returns each stored PNG as a standalone MemoryStream, reading from streams produced
 * by the supplied getter.
 */
using System;
using System.IO;

namespace RalvaZo.Models.Data
{
    public class BinDataPngStreamParser : BinDataPngParser<Stream>
    {
        readonly Func<Stream> rIconSetStreamGetter;
        public BinDataPngStreamParser(Func<Stream> iconSetStreamGetter)
        {
            iconSetStreamGetter.ThrowIfNull(nameof(iconSetStreamGetter));
            rIconSetStreamGetter = iconSetStreamGetter;
        }
        /// <summary>
        /// Called once per parser call, and the stream is disposed afterwards, so the getter must
        /// create a new stream each time.
        /// </summary>
        protected override Stream OpenStream() => rIconSetStreamGetter();
        /// <summary>
        /// Copies the bytes because ms is disposed once this returns; the copy starts at position
        /// 0.
        /// </summary>
        protected override Stream Parse(int index, string name, MemoryStream ms) => new MemoryStream(ms.ToArray());
    }
}
