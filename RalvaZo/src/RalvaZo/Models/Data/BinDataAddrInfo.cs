/*
 * Locates the address-table slot of one record: the slot index times the address width, counted
 * from the end of the fixed header.
 */
namespace RalvaZo.Models.Data
{
    public class BinDataAddrInfo
    {
        readonly BinDataHeader rHeader;
        public int rIndex;
        /// <summary>
        /// Example: a header at offset 3 with 4-byte addresses gives AddrAddrBeg 64, so index 2
        /// sits at 72.
        /// </summary>
        public int Addr => rHeader.AddrAddrBeg + rIndex * rHeader.rAddrBytesCnt;

        public BinDataAddrInfo(BinDataHeader header, int index)
        {
            rHeader = header;
            rIndex = index;
        }
    }
}
