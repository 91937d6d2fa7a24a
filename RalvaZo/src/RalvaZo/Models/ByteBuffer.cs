/*
 * A byte buffer whose parameterless constructor starts at 8192 capacity.
 */
namespace RalvaZo.Models
{
    public class ByteBuffer : TBuffer<byte>
    {
        public ByteBuffer(int capacity) : base(capacity)
        {
        }

        public ByteBuffer() : this(8192)
        {
        }
    }
}
