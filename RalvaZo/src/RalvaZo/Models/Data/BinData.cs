/*
 * Reads and writes a binary file of indexed records whose path, header start and address width
 * come from a subclass. Each public method opens its own BinDataReader or BinDataWriter for that
 * one call. The subclass turns a record's raw bytes into a T1 for a single lookup or a T2 for a
 * bulk read, and streams a T2 back for writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using RalvaZo.Models.Status;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Data
{
    public abstract class BinData<T1, T2>
    {
        private const string cName = "BinData";

        protected abstract string aBinDataFilePath { get; }
        protected abstract int aBinDataHeaderStart { get; }
        /// <summary>
        /// Only SetAll uses this: it goes to the writer and never to the reader.
        /// </summary>
        protected abstract int aBinDataAddrBytesCnt { get; }
        protected abstract T1 GenerateT1(int index, byte[] bytes);
        protected abstract T2 GenerateT2(int index, byte[] bytes);
        /// <summary>
        /// Writes one record into the given stream, and SetAll appends that stream as one record.
        /// </summary>
        protected abstract void StreamFromT2(MemoryStream ms, T2 t);



        public int GetCount()
        {
            using (BinDataReader r = new BinDataReader(aBinDataFilePath, aBinDataHeaderStart))
            {
                return r.Count;
            }
        }

        public int TryGetCount()
        {
            return Ex.Try(() => GetCount(), 0, null);
        }
        
        public T1 GetAt(int index)
        {
            NordazaChecker.CheckValidIndex(index, cName);
            using (BinDataReader r = new BinDataReader(aBinDataFilePath, aBinDataHeaderStart))
            {
                byte[] bytes = r.GetAt(index);
                NordazaChecker.CheckNonnull(bytes, String.Format("{0} at {1}", cName, index));
                return GenerateT1(index, bytes);
            }
        }

        public List<T2> GetAll()
        {
            List <T2> ret = new List<T2>();
            using (BinDataReader r = new BinDataReader(aBinDataFilePath, aBinDataHeaderStart))
            {
                // r.Count is read on every pass, and records are read in index order, so list
                // position i holds file record i.
                for (int i = 0; i < r.Count; i++)
                {
                    byte[] bytes = r.GetAt(i);
                    NordazaChecker.CheckNonnull(bytes, String.Format("{0} at {1}", cName, i));

                    ret.Add(GenerateT2(i, bytes));
                }
            }
            return ret;
        }

        public void SetAll(List<T2> t2s)
        {
            // The record count is given to the writer before any record is appended, so t2s must
            // hold exactly the records to write. A null list fails at t2s.Count before the writer
            // is created.
            using (BinDataWriter w = new BinDataWriter(aBinDataFilePath, aBinDataHeaderStart, t2s.Count, aBinDataAddrBytesCnt))
            {                
                foreach (T2 t2 in t2s)
                {
                    // Each record gets its own stream, so no bytes from the previous record are
                    // appended with it.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        StreamFromT2(ms, t2);
                        w.Append(ms);
                    }
                }
            }
        }
    }
}
