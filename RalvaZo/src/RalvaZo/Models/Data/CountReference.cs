/*
 * Keeps two counters updated with Interlocked. TotalCount counts every Increment ever made, while
 * RefCount rises on Increment and falls on Decrement, so HasRef is true while increments outnumber
 * decrements.
 */
using System.Threading;

namespace RalvaZo.Models.Data
{
    public sealed class CountReference
    {
        private int totalCount;
        public int TotalCount
        {
            get
            {
                return totalCount;
            }
        }

        private int refCount;
        public int RefCount
        {
            get
            {
                return refCount;
            }
        }

        public bool HasRef
        {
            get
            {
                return 0 < RefCount;
            }
        }

        public void Increment(
        )
        {
            Interlocked.Increment(ref totalCount);
            Interlocked.Increment(ref refCount);
        }

        public void Decrement(
        )
        {
            Interlocked.Decrement(ref refCount);
        }

        public void Reset(
        )
        {
            totalCount = 0;
            refCount = 0;
        }

        public override string ToString(
        )
        {
            // Formats as RefCount/TotalCount, e.g. 2/5 after five increments and three decrements.
            return string.Format("{0}/{1}", RefCount, TotalCount);
        }
    }
}
