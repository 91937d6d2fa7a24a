/*
 * Layout constants shared by the PNG builder and parser.
 */
namespace RalvaZo.Models.Data
{
    public class BinDataPngInfo
    {
        public const int cHeaderStart = 3;
        public const int cAddrBytesCnt = 4;
        public const int cImageNameLenBytesCnt = 2;
    }
}
