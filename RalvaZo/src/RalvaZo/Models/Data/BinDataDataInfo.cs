/*
 * Byte range of one record; a zero or reversed range, including the default 0..0, counts as no
 * data.
 */
namespace RalvaZo.Models.Data
{
    public class BinDataDataInfo
    {
        public int AddrStart;
        public int AddrStop;
        public int DataLen => AddrStop - AddrStart;
        public bool HasData => DataLen > 0;
    }
}
