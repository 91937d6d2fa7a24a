/*
 * Writable access to an indexed binary file. The first constructor starts a new table at
 * headerAddr; the second continues an existing one by reading its header. The writer disposes the
 * file stream it opened.
 */
using System.IO;

namespace RalvaZo.Models.Data
{
    public class BinDataWriter : BinDataStream
    {
        /// <summary>
        /// FileShare.Read lets readers open the file while it is being written.
        /// </summary>
        public BinDataWriter(string fPath, int headerAddr, int maxDataCount, int addrBytesCnt) : base(File.Open(fPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read), headerAddr, maxDataCount, addrBytesCnt)
        {
        }
        public BinDataWriter(string fPath, int headerAddr) : base(File.Open(fPath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read), headerAddr)
        {
        }
        public new void Append(Stream s) => base.Append(s);
        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            base.OnDisposing(isDisposingManagedResources);
            rStream?.Dispose();
        }
    }
}
