/*
 * Splits a raw reply, whose first length bytes are valid, into data bytes and the trailing
 * two-byte status word; for length 4 with bytes 12 34 90 00, Data is 12 34 and the status word is
 * 90 00.
 */
using System;
using RalvaZo.Models.Data;
using RalvaZo.Models.Status;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.SmartCard
{
    public class ScApduResponse
    {
		public readonly byte[] Data;
		public readonly ScStatusWord StatusWord;
		
		public bool HasData { get { return 0 != Data.Length; } }

		public ScApduResponse(byte[] buf, int length)
		{
			// The two status bytes are required, and length may be smaller than the buffer but
			// never larger.
			if (null == buf || buf.Length < 2 || length < 2 || buf.Length < length)
			{
				throw new ArgumentException(String.Format("ApduResponse length({0}) is too short", length));
			}
			
			Data = new byte[length - 2];
			if (HasData)
			{
				Array.Copy(buf,  0, Data, 0, Data.Length);
			}
			StatusWord = new ScStatusWord(buf[length - 2], buf[length - 2 + 1]);	
		}
    }
}
