/*
 * Represents the two status bytes that end an APDU reply and turns them into exceptions. SW1 and
 * SW2 combine into a 16-bit status, and only 0x9000 passes Throw. ScStatusWordException keeps that
 * status in the base HResult, so it can be read back as a status word.
 */
using System;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.SmartCard
{
    public struct ScStatusWord
    {
		public const int Length = 2; 

		public readonly byte SW1;
		public readonly byte SW2;
        public ScStatusWord(byte sw1, byte sw2)
        {
	        SW1 = sw1;
	        SW2 = sw2;
        }
        
        public ushort Status
        {
            get
            {
	            // SW1 is the high byte: 0x90 and 0x00 give 0x9000.
	            return (ushort)(SW1 << 8 | SW2);
            }
        }
		
		public override string ToString()
		{
			// Both bytes print in decimal, so 0x90 0x00 appears as SW1=144,SW2=0.
			return string.Format("SW1={0},SW2={1}", SW1, SW2);
		}
    }
    
    public static class ScStatusWordExt
    {
        public static void Throw(this ScStatusWord sw)
        {
            // Every other value throws, including warning statuses.
            if (0x9000 == sw.Status)
            {
	            return;
            }
        
            throw new ScStatusWordException(sw);
        }
        
        public static ScStatusWord ToScStatusWord(this ushort sw12)
        {
			return new ScStatusWord((byte)(sw12 >> 8), (byte)((sw12) & 0xFF));
		}
    }
    
    public class ScStatusWordException : Exception
    {
        public new ScStatusWord HResult
        {
            // The ushort cast keeps the low 16 bits stored by the constructor, which recovers SW1
            // and SW2.
            get { return ((ushort)base.HResult).ToScStatusWord(); }
        }
        
        public override string Message
        {
            get { return String.Format("SW Error: {0}", HResult); }
        }
        
        public ScStatusWordException(ScStatusWord sw) : base()
        {
            base.HResult = sw.Status;
        }
    }
}
