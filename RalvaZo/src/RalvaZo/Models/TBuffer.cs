using System;

namespace RalvaZo.Models
{
    /// <summary>
    /// A growable array holding one run of data from Offset for Size items. Moving Offset keeps the
    /// end of the data in place, so Offset += n consumes n items; setting Size moves the end.
    /// </summary>
    public class TBuffer<T>
    {
        private int offset;
        private int size;

        public T[] Buffer { get; private set; }

        public int Offset
        {
            get => offset;
            set
            {
                var end = SizeOffset;
                offset = value;
                size = Math.Max(0, end - value);
            }
        }

        /// <summary>
        /// Grows the array when the data would run past its end.
        /// </summary>
        public int Size
        {
            get => size;
            set
            {
                size = value;
                Reserve(SizeOffset);
            }
        }

        public int SizeOffset => offset + size;

        /// <summary>
        /// Free room after the data.
        /// </summary>
        public int Available => Buffer.Length - SizeOffset;

        public TBuffer(int capacity)
        {
            Buffer = new T[capacity];
        }

        private void Reserve(int length)
        {
            if (length <= Buffer.Length) return;
            var buffer = Buffer;
            Array.Resize(ref buffer, Math.Max(length, Buffer.Length * 2));
            Buffer = buffer;
        }

        public void ReserveAvailable(int count)
        {
            Reserve(SizeOffset + count);
        }

        public void Clear()
        {
            offset = 0;
            size = 0;
        }

        public void Append(T item)
        {
            Reserve(SizeOffset + 1);
            Buffer[SizeOffset] = item;
            size++;
        }

        public void Append(T[] items)
        {
            Reserve(SizeOffset + items.Length);
            Array.Copy(items, 0, Buffer, SizeOffset, items.Length);
            size += items.Length;
        }
    }
}
