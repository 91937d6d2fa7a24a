/*
 * Holds and serializes the fixed header of an indexed binary file. The header is packed into a
 * byte array with an identifier field, the address width, the record capacity, the record count
 * and the end offset of written data. After the header comes an address table of rMaxDataCnt + 1
 * offsets, and after that the record data. Record i runs from table slot i to slot i + 1, so
 * GetDataInfo reads two adjacent slots as one start/stop pair. One constructor builds a fresh
 * header for writing; the other reads one from a stream.
 */
using RalvaZo.Models.Utils;
using System.IO;
using System.Text;

namespace RalvaZo.Models.Data
{

    public class BinDataHeader
    {
        #region constant
        /// <summary>
        /// Identifier written into the 52-byte id field; IsValid compares against it to recognize
        /// the format.
        /// </summary>
        public const string cBdId = "2f@k(s0=m#df%ui35s.dm$-0=0-5=as$)6d-(dlf+l@#jP&-wr*d";
        public const int cHeaderBytesCnt_BdId = 52;
        public const int cHeaderBytesCnt_AddrBytesCnt = 1; //1
        public const int cHeaderBytesCnt_MaxDataCnt = 2; //2
        public const int cHeaderBytesCnt_DataCnt = 2; //2
        public const int cHeaderBytesCnt_AddrEnd = 4;
        /// <summary>
        /// Total header size: 52 + 1 + 2 + 2 + 4 = 61 bytes.
        /// </summary>
        public const int cHeaderBytesCnt = cHeaderBytesCnt_BdId + cHeaderBytesCnt_AddrBytesCnt + cHeaderBytesCnt_MaxDataCnt + cHeaderBytesCnt_DataCnt + cHeaderBytesCnt_AddrEnd;

        /// <summary>
        /// Field offsets inside the header, each field following the previous one: id at 0, address
        /// width at 52, capacity at 53, count at 55 and end offset at 57.
        /// </summary>
        const int cAddr_BdId = 0;
        const int cAddr_AddrBytesCnt = cAddr_BdId + cHeaderBytesCnt_BdId;
        const int cAddr_MaxDataCnt = cAddr_AddrBytesCnt + cHeaderBytesCnt_AddrBytesCnt;
        const int cAddr_DataCnt = cAddr_MaxDataCnt + cHeaderBytesCnt_MaxDataCnt;
        const int cAddr_AddrEnd = cAddr_DataCnt + cHeaderBytesCnt_DataCnt;
        #endregion

        /// <summary>
        /// Raw header bytes; the properties below read and write their fields in place, and Save
        /// writes this array unchanged.
        /// </summary>
        readonly byte[] rHeaders = new byte[cHeaderBytesCnt];
        public readonly int rHeaderAddr;
        public readonly int rAddrBytesCnt;
        public readonly int rMaxDataCnt;

        string BdId
        {
            get
            {
                return Encoding.ASCII.GetString(rHeaders, cAddr_BdId, cHeaderBytesCnt_BdId);
            }
            set
            {
                Encoding.ASCII.GetBytes(value, 0, value.Length, rHeaders, cAddr_BdId);
            }
        }
        int AddrBytesCnt
        {
            get
            {
                return BufferUtil.Instance.BufferRead(rHeaders, cAddr_AddrBytesCnt, cHeaderBytesCnt_AddrBytesCnt);
            }
            set
            {
                BufferUtil.Instance.BufferWrite(rHeaders, cAddr_AddrBytesCnt, cHeaderBytesCnt_AddrBytesCnt, value);
            }
        }
        int MaxDataCnt
        {
            get
            {
                return BufferUtil.Instance.BufferRead(rHeaders, cAddr_MaxDataCnt, cHeaderBytesCnt_MaxDataCnt);
            }
            set
            {
                BufferUtil.Instance.BufferWrite(rHeaders, cAddr_MaxDataCnt, cHeaderBytesCnt_MaxDataCnt, value);
            }
        }
        public int DataCnt
        {
            get
            {
                return BufferUtil.Instance.BufferRead(rHeaders, cAddr_DataCnt, cHeaderBytesCnt_DataCnt);
            }
            set
            {
                BufferUtil.Instance.BufferWrite(rHeaders, cAddr_DataCnt, cHeaderBytesCnt_DataCnt, value);
            }
        }
        public int AddrEnd
        {
            get
            {
                return BufferUtil.Instance.BufferRead(rHeaders, cAddr_AddrEnd, cHeaderBytesCnt_AddrEnd);
            }
            set
            {
                BufferUtil.Instance.BufferWrite(rHeaders, cAddr_AddrEnd, cHeaderBytesCnt_AddrEnd, value);
            }
        }


        /// <summary>
        /// Builds an empty header for a new file. rAddrBytesCnt and rMaxDataCnt must be assigned
        /// before AddrEnd is set, because DataAddrBeg caches its value from those fields on first
        /// use.
        /// </summary>
        public BinDataHeader(int headerAddr, int maxDataCnt, int addrBytesCnt)
        {
            this.rHeaderAddr = headerAddr;
            AddrBytesCnt = rAddrBytesCnt = addrBytesCnt;
            MaxDataCnt = rMaxDataCnt = maxDataCnt;
            BdId = cBdId;
            DataCnt = 0;
            // With no records yet, data begins right after the address table.
            AddrEnd = DataAddrBeg;
        }

        /// <summary>
        /// Reads the header from the stream's current position, which must already be at the header
        /// offset because that position is kept as rHeaderAddr.
        /// </summary>
        public BinDataHeader(BufferedStream bs)
        {
            this.rHeaderAddr = (int)bs.Position;
            var readCnt = bs.Read(rHeaders, 0, cHeaderBytesCnt);

            if (readCnt != cHeaderBytesCnt)
            {
                // A short read marks the header invalid by giving it a width below 1; rMaxDataCnt
                // stays 0.
                rAddrBytesCnt = -2;
                return;
            }
            rAddrBytesCnt = AddrBytesCnt;
            rMaxDataCnt = MaxDataCnt;
        }

        /// <summary>
        /// A header is accepted only with an address width of at least 1, a count within capacity
        /// and the expected identifier.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (rAddrBytesCnt < 1)
                {
                    return false;
                }
                if (MaxDataCnt < DataCnt)
                {
                    return false;
                }
                return cBdId.Equals(BdId);
            }
        }

        /// <summary>
        /// Writes at the stream's current position, so callers seek to rHeaderAddr first.
        /// </summary>
        public void Save(BufferedStream bs)
        {
            bs.Write(rHeaders, 0, cHeaderBytesCnt);
            bs.Flush();
        }
        public int AddrAddrBeg => rHeaderAddr + cHeaderBytesCnt;
        int? addrBytesCnt;
        /// <summary>
        /// One start/stop pair is two address-width values, for example 8 bytes for 4-byte
        /// addresses.
        /// </summary>
        public int AddrAddrBytesCnt => addrBytesCnt ?? (addrBytesCnt = 2 * rAddrBytesCnt).Value;
        int? dataAddr;
        /// <summary>
        /// The table holds rMaxDataCnt + 1 slots so the last record also has a stop slot. Example:
        /// a header at 3 with 4-byte addresses and capacity 10 gives 64 + 4 × 11 = 108.
        /// </summary>
        public int DataAddrBeg => dataAddr ?? (dataAddr = AddrAddrBeg + rAddrBytesCnt * (rMaxDataCnt + 1)).Value;
        public BinDataAddrInfo GetAddrInfo(int index) => new BinDataAddrInfo(this, index);
        /// <summary>
        /// Reads slot index and slot index + 1 in a single read. On a short read it returns the
        /// default 0..0 range, which HasData treats as empty.
        /// </summary>
        public BinDataDataInfo GetDataInfo(int index, BufferedStream bs)
        {
            var result = new BinDataDataInfo();
            var addrInfo = GetAddrInfo(index);
            var addrAddrBytes = new byte[AddrAddrBytesCnt];
            bs.Seek(addrInfo.Addr, SeekOrigin.Begin);
            var readCnt = bs.Read(addrAddrBytes, 0, addrAddrBytes.Length);
            if (readCnt != addrAddrBytes.Length)
            {
                return result;
            }
            result.AddrStart = BufferUtil.Instance.BufferRead(addrAddrBytes, 0, rAddrBytesCnt);
            result.AddrStop = BufferUtil.Instance.BufferRead(addrAddrBytes, rAddrBytesCnt, rAddrBytesCnt);
            return result;
        }
    }
}
