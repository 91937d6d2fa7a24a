/*
 * Shared engine for reading and writing the indexed binary format. It wraps the stream in a
 * BufferedStream, keeps one BinDataHeader, and seeks between the header, the address table and the
 * data area. Record data is written only at the current end offset, and each Append rewrites the
 * header so the count and end offset on disk stay current. On disposal a writable stream is cut to
 * the end of the last record and flushed.
 */
using RalvaZo.Models.Utils;
using System.IO;

namespace RalvaZo.Models.Data
{
    public class BinDataStream : ADisposable
    {
        protected readonly Stream rStream;
        readonly BufferedStream rBs;
        readonly BinDataHeader rHeader;

        /// <summary>
        /// A stream that is already a BufferedStream is used directly; any other stream is wrapped.
        /// </summary>
        private BinDataStream(Stream stream)
        {
            stream.ThrowIfNull(nameof(BinDataStream));
            rStream = stream;
            if (stream is BufferedStream)
            {
                rBs = (BufferedStream)stream;
                return;
            }
            rBs = new BufferedStream(stream);
        }
        /// <summary>
        /// Creates a fresh header and writes it at headerAddr; nothing already in the stream is
        /// read.
        /// </summary>
        protected BinDataStream(Stream stream, int headerAddr, int maxDataCount, int addrBytesCnt) : this(stream)
        {
            rHeader = new BinDataHeader(headerAddr, maxDataCount, addrBytesCnt);
            rHeader.IsValid.ThrowIfFalse("Can not create Bindata Header");
            rBs.Seek(rHeader.rHeaderAddr, SeekOrigin.Begin);
            rHeader.Save(rBs);
        }
        protected BinDataStream(Stream stream, int headerAddr) : this(stream)
        {
            // Seeks first, because the header takes the current position as its own offset.
            rBs.Seek(headerAddr, SeekOrigin.Begin);
            rHeader = new BinDataHeader(rBs);
            rHeader.IsValid.ThrowIfFalse("Can not parse Bindata Header");
        }

        protected byte[] GetAt(int index)
        {
            // Reads are checked against the record count, not the capacity.
            index.ToIndex().IsValidFor(rHeader.DataCnt).ThrowIfFalse($"{index} is not valid, count={rHeader.DataCnt}");
            var addrInfo = rHeader.GetDataInfo(index, rBs);
            if (!addrInfo.HasData)
            {
                // Empty records and short reads both come back as the empty buffer.
                return BufferUtil.EmptyBuffer;
            }
            var buffer = new byte[addrInfo.DataLen];
            rBs.Seek(addrInfo.AddrStart, SeekOrigin.Begin);
            var readCnt = rBs.Read(buffer, 0, buffer.Length);
            if (readCnt != buffer.Length)
            {
                return BufferUtil.EmptyBuffer;
            }
            return buffer;
        }

        /// <summary>
        /// Writes the stream's remaining bytes as a new record at AddrEnd and stores its start and
        /// stop in table slots index and index + 1.
        /// </summary>
        protected void SetAt(int index, Stream s)
        {
            index.ToIndex().IsValidFor(rHeader.rMaxDataCnt).ThrowIfFalse($"{index} is not valid, count={rHeader.rMaxDataCnt}");
            var dataInfo = new BinDataDataInfo
            {
                AddrStart = rHeader.AddrEnd
            };
            // The length is counted from s.Position, so the caller decides where the record
            // begins. Example: AddrEnd 108 with 50 bytes left gives the range 108..158 and a new
            // AddrEnd of 158.
            rHeader.AddrEnd = dataInfo.AddrStop = rHeader.AddrEnd + (int)(s.Length - s.Position);

            var addrBytes = new byte[rHeader.AddrAddrBytesCnt];
            BufferUtil.Instance.BufferWrite(addrBytes, 0, rHeader.rAddrBytesCnt, dataInfo.AddrStart);
            BufferUtil.Instance.BufferWrite(addrBytes, rHeader.rAddrBytesCnt, rHeader.rAddrBytesCnt, dataInfo.AddrStop);

            var addrInfo = rHeader.GetAddrInfo(index);

            // The table entry is written before the data. The next record writes its start into
            // this record's stop slot, using the same value.
            rBs.Seek(addrInfo.Addr, SeekOrigin.Begin);
            rBs.Write(addrBytes, 0, addrBytes.Length);
            rBs.Seek(dataInfo.AddrStart, SeekOrigin.Begin);

            // Copies in 1 KB chunks until the source stream has no more bytes.
            var buffer = new byte[1024];
            int cnt;
            while ((cnt = s.Read(buffer, 0, buffer.Length)) > 0)
            {
                rBs.Write(buffer, 0, cnt);
            }
        }
        protected void Append(Stream s)
        {
            // Uses the current count as the index, so records fill the table in order.
            SetAt(rHeader.DataCnt, s);
            rHeader.DataCnt++;
            // The header is saved after every record so the count and end offset match the data
            // written so far.
            rBs.Seek(rHeader.rHeaderAddr, SeekOrigin.Begin);
            rHeader.Save(rBs);
        }
        public int Count => rHeader.DataCnt;
        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            Ex.Try(Flush);
            // A buffer this class created is flushed here; the underlying stream stays with its
            // owner.
            if (rBs != rStream)
            {
                rBs?.Flush();
            }
        }
        private void Flush()
        {
            if (rBs.CanWrite)
            {
                // Drops any bytes past the last record, such as leftovers from a longer file
                // opened with OpenOrCreate.
                rBs.SetLength(rHeader.AddrEnd);
                rBs.Flush();
            }
        }
    }
}
