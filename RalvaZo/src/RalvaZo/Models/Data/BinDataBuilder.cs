/*
 * Writes a list of items into one indexed binary file. A BinDataWriter is created with room for
 * exactly ts.Count records. Each item is serialized by the subclass's Build into its own
 * MemoryStream and appended as the next record. Subclasses supply the target path, the header
 * offset and the address width.
 */
using RalvaZo.Models.Utils;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RalvaZo.Models.Data
{
    /// <summary>
    /// image/name래도 T를 처리하여 재생성해 준다. 주로 Icon Set의 입력을 처리한다.
    /// </summary>
    public abstract class BinDataBuilder<T>
    {
        protected abstract string FilePath { get; }
        protected abstract int HeaderStart { get; }
        protected abstract int AddrBytesCnt { get; }
        protected abstract void Build(MemoryStream ms, T t);
        public void SetAll(List<T> ts)
        {
            using (var w = new BinDataWriter(FilePath, HeaderStart, ts.Count, AddrBytesCnt))
            {
                foreach (var t in ts)
                {
                    using (var ms = new MemoryStream())
                    {
                        // Build must leave ms positioned at the first byte of the record, because
                        // Append copies from the current position to the end.
                        Build(ms, t);
                        w.Append(ms);
                    }
                }
            }
        }
    }
}
