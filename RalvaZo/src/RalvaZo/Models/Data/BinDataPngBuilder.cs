/*
 * Serializes one named PNG into a record. The record holds a 2-byte name length, then the UTF-8
 * name, then the PNG bytes without the leading ImageExt.PngHeaders bytes, which BinDataPngParser
 * puts back.
 */
using RalvaZo.Models.Utils;
using System.IO;
using System.Text;

namespace RalvaZo.Models.Data
{
    /// <summary>
    /// png 객체들을 name, data로 묶어 하나의 byte[]로 만든다.
    /// </summary>
    public abstract class BinDataPngBuilder<T> : BinDataBuilder<T>
    {
        protected abstract string GetName(T t);
        protected abstract byte[] GetBuffer(T t);

        protected override int HeaderStart => BinDataPngInfo.cHeaderStart;
        protected override int AddrBytesCnt => BinDataPngInfo.cAddrBytesCnt;

        protected override void Build(MemoryStream ms, T t)
        {
            var name = GetName(t);
            var b1 = new byte[BinDataPngInfo.cImageNameLenBytesCnt];
            // A null or empty name is stored as length 0 with no name bytes.
            var b3 = string.IsNullOrEmpty(name) ? BufferUtil.EmptyBuffer : Encoding.UTF8.GetBytes(name);
            BufferUtil.Instance.BufferWrite(b1, 0, BinDataPngInfo.cImageNameLenBytesCnt, b3.Length);
            var dataStartPosition = (int)ms.Position;

            ms.Write(b1, 0, b1.Length);
            ms.Write(b3, 0, b3.Length);
            var buffer = GetBuffer(t);
            if (buffer != null)
            {
                // Skips the first PngHeaders.Count bytes of the buffer; a null buffer leaves a
                // record that holds only the name.
                ms.Write(buffer, ImageExt.PngHeaders.Count, buffer.Length - ImageExt.PngHeaders.Count);
            }
            ms.Position = dataStartPosition; //Append에서 ms의 position을 활용하기 때문에 초기화하여 준다
        }
    }
}
