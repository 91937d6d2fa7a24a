namespace RalvaZo.Models.Utils
{
    /// <summary>
    /// Byte buffer helpers; offsets and results are indexes into the whole array, numbers are
    /// stored little-endian.
    /// </summary>
    public class BufferUtil
    {
        public static readonly byte[] EmptyBuffer = new byte[0];
        public static readonly BufferUtil Instance = new BufferUtil();

        public int BufferRead(byte[] buf, int offset, int count)
        {
            int value = 0;
            for (int i = count - 1; i >= 0; i--)
            {
                value = (value << 8) | buf[offset + i];
            }
            return value;
        }

        public void BufferWrite(byte[] buf, int offset, int count, int value)
        {
            for (int i = 0; i < count; i++)
            {
                buf[offset + i] = (byte)(value >> (8 * i));
            }
        }

        /// <returns>The index of the first <paramref name="b"/> in offset..offset+size, or -1.</returns>
        public int BufferFind(byte[] buf, int offset, int size, byte b)
        {
            for (int i = offset; i < offset + size; i++)
            {
                if (b == buf[i]) return i;
            }
            return -1;
        }

        /// <returns>The index where <paramref name="pattern"/> first starts in offset..offset+size, or -1.</returns>
        public int Find(byte[] buf, int offset, int size, byte[] pattern)
        {
            for (int i = offset; i <= offset + size - pattern.Length; i++)
            {
                if (BufferCmp(buf, i, pattern, 0, pattern.Length)) return i;
            }
            return -1;
        }

        public bool BufferCmp(byte[] buf1, int offset1, byte[] buf2, int offset2, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (buf1[offset1 + i] != buf2[offset2 + i]) return false;
            }
            return true;
        }
    }
}
