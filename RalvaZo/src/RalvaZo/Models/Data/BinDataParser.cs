/*
 * Reads items back from an indexed binary stream. Each call opens a fresh stream through
 * OpenStream and wraps it in a BinDataReader at HeaderStart. Each record's raw bytes are then
 * passed with their index to the subclass's Parse. The stream and the reader are disposed at the
 * end of each call, so OpenStream has to return a new stream every time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RalvaZo.Models.Data
{
    /// <summary>
    /// byte[]안에 png 파일들의 addr, name을 담은 file을 해석하여 해당 png 파일을 재생한다.
    /// 주로 Icon Set의 결과를 처리한다.
    /// </summary>
    public abstract class BinDataParser<T>
    {
        protected abstract Stream OpenStream();
        protected abstract int HeaderStart { get; }
        protected abstract T Parse(int index, byte[] bytes);
        public int GetCount()
        {
            using (var s = OpenStream())
            {
                using (var r = new BinDataReader(s, HeaderStart))
                {
                    return r.Count;
                }
            }
        }
        /// <summary>
        /// The Try variants give Ex.Try a fallback of 0, default or null.
        /// </summary>
        public int TryGetCount() => Ex.Try(() => GetCount(), 0);
        public T GetAt(int index)
        {
            using (var s = OpenStream())
            {
                using (var r = new BinDataReader(s, HeaderStart))
                {
                    return Parse(index, r.GetAt(index));
                }
            }
        }
        public T TryGetAt(int index) => Ex.Try(() => GetAt(index), default);
        public List<T> GetAll()
        {
            using (var s = OpenStream())
            {
                using (var r = new BinDataReader(s, HeaderStart))
                {
                    // ToList runs inside the using blocks, so every record is read before the
                    // stream is disposed.
                    return Enumerable.Range(0, r.Count).Select(i => Parse(i, r.GetAt(i))).ToList();
                }
            }
        }
        public List<T> TryGetAll() => Ex.Try(() => GetAll(), null);
    }
}
