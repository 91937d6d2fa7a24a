/*
 * Splits a record written by BinDataPngBuilder into its name and a PNG stream, restoring the
 * stripped header bytes.
 */
using RalvaZo.Models.Utils;
using System.IO;
using System.Linq;
using System.Text;

namespace RalvaZo.Models.Data
{
    public abstract class BinDataPngParser<T> : BinDataParser<T>
    {
        protected abstract T Parse(int index, string name, MemoryStream ms);
        protected override int HeaderStart => BinDataPngInfo.cHeaderStart;
        protected override T Parse(int index, byte[] bytes)
        {
            var nameLen = BufferUtil.Instance.BufferRead(bytes, 0, BinDataPngInfo.cImageNameLenBytesCnt);
            // The name starts after the 2-byte length field. Example: a name length of 3 means the
            // image bytes start at offset 5.
            var name = Encoding.UTF8.GetString(bytes, 2, nameLen);
            nameLen += BinDataPngInfo.cImageNameLenBytesCnt;
            using (var ms = new MemoryStream())
            {
                ms.Write(ImageExt.PngHeaders.ToArray(), 0, ImageExt.PngHeaders.Count);
                ms.Write(bytes, nameLen, bytes.Length - nameLen);
                // ms is left at its end and is disposed after Parse returns, so overrides must
                // copy anything they keep.
                return Parse(index, name, ms);
            }
        }
    }
}
