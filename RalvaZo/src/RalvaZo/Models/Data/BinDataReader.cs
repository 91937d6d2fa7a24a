/*
 * Read-only access to an indexed binary file or stream. The reader disposes the underlying stream
 * only when it opened that stream itself from a file path.
 */
using System.IO;

namespace RalvaZo.Models.Data
{
    public class BinDataReader : BinDataStream
    {
        readonly bool needDispseStream = false;
        public BinDataReader(Stream stream, int headerAddr) : base(stream, headerAddr)
        {
        }
        public BinDataReader(string fPath, int headerAddr) : base(File.Open(fPath, FileMode.Open, FileAccess.Read, FileShare.Read), headerAddr)
        {
            needDispseStream = true;
        }
        public new byte[] GetAt(int index) => base.GetAt(index);
        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            base.OnDisposing(isDisposingManagedResources);
            if (needDispseStream)
            {
                rStream?.Dispose();
            }
        }
    }
}
