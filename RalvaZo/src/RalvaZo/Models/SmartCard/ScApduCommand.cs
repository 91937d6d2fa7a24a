/*
 * Builds ISO 7816-4 command APDUs as bytes: a four-byte header (CLA, INS, P1, P2) followed by a
 * body whose layout depends on the APDU case and on the transmission protocol. ScApduCommandBody
 * works out how many bytes Lc and Le take for that case and protocol. It checks data and
 * expected-length values against them and sizes the buffer a reply needs. ScApduCommand joins the
 * header and body bytes. Callers set header fields and, as the case allows, the body's Data or
 * LengthExpectedResponse after construction, then call ToArray.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using RalvaZo.Models.Data;
using RalvaZo.Models.Status;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.SmartCard
{
    public class ScApduCommand
    {
		public readonly ScApduCommandHeader Header = new ScApduCommandHeader();
		public readonly ScApduCommandBody Body;

		public int Length
		{
			// Reading Length runs Body.Length's case checks, so it throws when the presence of
			// Data does not match the case; ToArray does not run those checks.
			get	{ return Header.Length + Body.Length; }
		}
    
        public ScApduCommand(ScApduCase apduCmdcase, ScProtocol protocol) 
        {
			Body = new ScApduCommandBody(apduCmdcase, protocol);
        }
        
        public byte[] ToArray() 
        {
			var buf = Header.ToArray().ToList();
			buf.AddRange(Body.ToArray());
			return buf.ToArray();
        }
	}

	public class ScApduCommandHeader
	{
		/// <summary>
		/// Indexes 0 to 3 hold CLA, INS, P1 and P2 in wire order.
		/// </summary>
		readonly byte[] rHeader = new byte[4];
		
		public int Length
		{
			get { return rHeader.Length; }
		}

		public byte CLA
		{
			get	{ return rHeader[0]; }
			set { rHeader[0] = value; }
		}
		
		public ScApduInstruction INS
		{
			get	{ return (ScApduInstruction)rHeader[1]; }
			set { rHeader[1] = (byte)value; }
		}
					
		public byte P1
		{
			get	{ return rHeader[2]; }
			set { rHeader[2] = value; }
		}
		
		public byte P2
		{
			get	{ return rHeader[3]; }
			set { rHeader[3] = value; }
		}

		public ScApduCommandHeader() {}
		
		public byte[] ToArray()
		{
			// LINQ's ToArray returns a new array, so changing the result leaves the header
			// unchanged.
			return rHeader.ToArray();
		}
	}
	
	public class ScApduCommandBody
	{
		public readonly ScApduCase Case;
		public readonly ScProtocol Protocol;
        
		/// <summary>
		/// Lc is the data length written most significant byte first in LengthLc bytes; for 300
		/// data bytes and a three-byte Lc on a little-endian host it is 00 01 2C.
		/// </summary>
		public byte[] Lc { get { return createBytes(LengthLc, Data?.Length ?? 0); } }
		public byte[] Le { get { return createBytes(LengthLe, LengthExpectedResponse); } }
		
		/// <summary>
		/// Reply buffer size is the largest Le value plus one, plus the two status-word bytes. A
		/// one-byte Le gives 255+1+2 = 258. A three-byte Le is counted as two bytes, giving 65538.
		/// With no Le, MaxValue(0) yields -1 because C# masks the 64-bit shift to 0, which leaves
		/// room for the status word alone.
		/// </summary>
		public int LengthMaxResponse { get { return MaxValue(LengthLe == 3 ? 2 : LengthLe) + 1 + 2; } }
        
		int lengthExpectedResponse;
		public int LengthExpectedResponse
		{	
			get { return lengthExpectedResponse; }
			set
			{
				// Only cases with Le bytes accept a value; Case4Short under T0 has none and throws
				// here.
				if (LengthLe < 1)
				{
					throw new ArgumentException(string.Format("Iso7816-4 {0} does not expect Le in APDU command", Case));
				}
				lengthExpectedResponse = value;
			}
		}
		
		public bool HasData { get { return LengthData > 0; } }
		public int LengthData { get { return Data.Length; } }
		
		byte[] data = new byte[0];
		public byte[] Data
		{
			get { return data; }
			set
			{
				// Data is accepted only for cases with Lc bytes and must hold 1 to
				// MaxValue(LengthLc) bytes, so a one-byte Lc allows up to 255.
				if (LengthLc < 1)
				{
					throw new ArgumentException(string.Format("Iso7816-4 {0} does not expect any data in APDU command", Case));
				}
				if (null == value || value.Length < 1 || value.Length > MaxValue(LengthLc))
				{
					throw new ArgumentNullException(string.Format("Iso7816-4 {0} expects 1 to {1} bytes of data.", Case, MaxValue(LengthLc)));
				}
				data = value;
			}
		}
	
		public byte[] Extra { get { return new byte[LengthExtra]; } }
		public int LengthExtra
		{
			get
			{
				// Under T0 a case-1 command still carries a fifth header byte, which this sends as
				// a single zero.
				if (Case == ScApduCase.Case1 && Protocol == ScProtocol.T0)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}
		public int LengthLc
		{
			get
			{
				switch (Case)
				{
					case ScApduCase.Case3Short:
					case ScApduCase.Case4Short:
						return 1;
					case ScApduCase.Case3Extended:
					case ScApduCase.Case4Extended:
						// Extended Lc is three bytes except under T0, where it is one.
						if (Protocol == ScProtocol.T0)
							return 1;
						else
							return 3;
					default:
						return 0;
				}
			}
		}
		public int LengthLe
		{
			get
			{
				switch (Case)
				{
					case ScApduCase.Case2Short:
						return 1;
					case ScApduCase.Case4Short:
						return (Protocol == ScProtocol.T0) ? 0 : 1;
					case ScApduCase.Case2Extended:
						if (Protocol == ScProtocol.T0)
							return 1;
						else
							return 3;
					case ScApduCase.Case4Extended:
						if (Protocol == ScProtocol.T0)
							return 0;
						else
							return 2;
					default:
						return 0;
				}
			}
		}
		
		public int Length
		{
			get
			{
				switch (Case)
				{
					case ScApduCase.Case3Short:
					case ScApduCase.Case3Extended:
					case ScApduCase.Case4Short:
					case ScApduCase.Case4Extended:
						if (!HasData)
						{
							throw new InvalidOperationException(string.Format("{0} has no data", Case));
						}
						break;
					default:
						if (HasData)
						{
							throw new InvalidOperationException(string.Format("{0} can not has data", Case));
						}
						break;
				}
				// Body size is the extra byte plus Lc, Data and Le. A Case2Short body is 0+0+0+1 =
				// 1 byte, so with the header the command is five bytes.
				return	LengthExtra +
						LengthLc + LengthData
					+ LengthLe;
			}
		}

		public ScApduCommandBody(ScApduCase apduCmdcase, ScProtocol protocol)
		{
			Case = apduCmdcase;
			Protocol = protocol;
		}

		/// <summary>
		/// Writes the low bytesCnt bytes of value most significant first, padding with zeros when
		/// bytesCnt exceeds four. The reversal assumes BitConverter returns little-endian bytes,
		/// which depends on the host.
		/// </summary>
		byte[] createBytes(int bytesCnt, int value)
		{
			var buf = new byte[bytesCnt];
			var bs = BitConverter.GetBytes(value);
			for (int i = 0; i < bytesCnt; i++)
			{
				buf[bytesCnt - 1 - i] = (i < bs.Length) ? bs[i] : (byte)0;
			}
			return buf;
		}
		
		/// <summary>
		/// Returns 2^(8·byteCount) − 1 for one to three bytes, e.g. 255 for 1 and 65535 for 2. The
		/// two shifts leave byteCount low bytes set; adding Int64.MinValue changes only the top
		/// bit, which the int cast drops.
		/// </summary>
		int MaxValue(int byteCount)
		{
			int bitCount = (8 - byteCount) * 8;
			return (int)((long)((ulong)(-1L << bitCount) >> bitCount) + Int64.MinValue);
		}

		public byte[] ToArray()
		{
			var buf = new List<byte>();
			buf.AddRange(Extra);
			buf.AddRange(Lc);
			buf.AddRange(Data);
			buf.AddRange(Le);
			return buf.ToArray();
		}
	}
}
