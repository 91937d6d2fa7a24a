/*
 * Represents one named card reader and the card connected in it, with every card call going
 * through IScReader. Connect stores the card handle and the negotiated protocol. Transmit
 * serializes an ScApduCommand, sizes the reply buffer from the command body, and throws unless the
 * card answers 9000. The two read methods connect if needed and select an application by name.
 * They then read a file in 256-byte chunks with READ BINARY, using header bytes of the first chunk
 * to decide how many chunks follow and how much of each counts.
 */
using System;
using System.Linq;
using RalvaZo.Models.Data;
using RalvaZo.Models.Status;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.SmartCard
{
	public class ScReader : ADisposable
    {
		public ScProtocol ActivedProtocol
		{
			get{ return activedProtocol; }
		}
		
		public bool IsConnected
		{
			get { return IntPtr.Zero != Card; }
		}
		
		/// <summary>
		/// Zero while no card is connected; Connect sets it and Disconnect clears it.
		/// </summary>
		private IntPtr Card = IntPtr.Zero;
		ScProtocol activedProtocol;
		readonly IScReader rReader;
		public readonly string rName;
		public readonly ScProtocol rPreferredProtocols;
		public readonly ScShareMode rShareMode;
		
        public ScReader(IScReader reader, string name, ScProtocol preferredProtocols, ScShareMode shareMode)
        {
			rReader = reader;
			rName = name;
			rPreferredProtocols = preferredProtocols;
			rShareMode = shareMode;
        }

		public bool IsElectronicHealthCard
		{
			get { return true; }
		}
		
		public bool IsHealthInsuranceCard
		{
			get { return !IsElectronicHealthCard; }
		}
		
		public ScReaderState GetStatusChange(IntPtr timeout)
		{
			var state = new ScReaderState();
			state.Reader = rName;
			state.EventState = ScState.UNAWARE;
			state.CurrentState = ScState.UNAWARE;

			rReader.GetStatusChange(timeout, state);
			return state;
		}
		
		public bool IsPresent
		{
			get
			{
				// Polls once with a timeout of 10 and tests the PRESENT bit of the returned event
				// state; false is the fallback value given to Ex.Try.
				return Ex.Try(() => 0 != ((int)ScState.PRESENT & (int)GetStatusChange(new IntPtr(10)).EventState), false);
			}
		}
		
		public void Connect()
		{
			NordazaChecker.CheckNonconnection(IsConnected, this);
			// Card and activedProtocol are filled directly through the out arguments.
			rReader.Connect(rName, rShareMode, rPreferredProtocols, out Card, out activedProtocol);
		}
		
		public void Disconnect(ScDisposition disposition)
		{
			if (!IsConnected)
			{
				return;
			}
			rReader.Disconnect(Card, disposition).Throw();
			Card = IntPtr.Zero;
		}
		
		public void Reconnect(ScShareMode shareMode, ScDisposition initialization)
		{
			NordazaChecker.CheckConnection(IsConnected, this);
			// The active protocol may change on reconnect, so it is refreshed from the reply.
			rReader.Reconnect(Card, shareMode, rPreferredProtocols, initialization, out activedProtocol).Throw();
		}
		
		public void Transmit(ScIoRequest pioSendPci, byte[] sendBuffer, int pcbSendLength, IntPtr pioRecvPci, byte[] recvBuffer, ref int pcbRecvLength)
		{
			NordazaChecker.CheckConnection(IsConnected, this);
			rReader.Transmit(Card, pioSendPci, sendBuffer, pcbSendLength, pioRecvPci, recvBuffer, ref pcbRecvLength).Throw();
		}
		
		public byte[] Transmit(ScApduCommand apduCmd)
		{
			var sendPci = new ScIoRequest();
			sendPci.Protocol = ActivedProtocol;
			sendPci.PciLength = 8;

			var sendBuffer = apduCmd.ToArray();
			// With Le 00 in a short case this is 258 bytes: 256 data bytes plus the status word.
			var recvBuffer = new byte[apduCmd.Body.LengthMaxResponse];
			int recvBufferLength = recvBuffer.Length;
			// On return recvBufferLength holds the number of bytes actually received, which
			// ScApduResponse uses to locate the status word.
			Transmit(sendPci, sendBuffer, sendBuffer.Length, IntPtr.Zero, recvBuffer, ref recvBufferLength);
			
			var apduResponse = new ScApduResponse(recvBuffer, recvBufferLength);
			apduResponse.StatusWord.Throw();
			return apduResponse.Data;
		}
		
		private void SelectFile() 
		{
			var cmd = new ScApduCommand(ScApduCase.Case3Short, ActivedProtocol);
			cmd.Header.CLA = 0x00;
			cmd.Header.INS = ScApduInstruction.SelectFile;
			// Under ISO 7816-4, P1 0x04 selects by DF name and P2 0x0C asks for no response data,
			// which matches Case3Short having no Le.
			cmd.Header.P1 = 0x04;
			cmd.Header.P2 = 0x0C;
			cmd.Body.Data = new byte[]{0xD2, 0x76, 0x00, 0x00, 0x01, 0x02};
			Transmit(cmd);
		}

		private ScApduCommand GenApduCommandReadBinary(byte p1, ScApduCase apduCase) 
		{
			// The nested initializers set members on the Header and Body instances the constructor
			// created. Under ISO 7816-4, a P1 with its top bit set names a short file identifier
			// and reads from offset 0. With that bit clear, P1 and P2 form the offset, so P1 = x
			// and P2 = 0 reads at x·256. Le 00 asks for up to 256 bytes.
			return new ScApduCommand(apduCase, ActivedProtocol)
			{
				Header = {CLA = 0x00, INS = ScApduInstruction.ReadBinary, P1 = p1, P2 = 0x00},
				Body = {LengthExpectedResponse = 0x00}
			};
		}

		public byte[] ReadPersonnelData()
		{
			if (!IsConnected)
			{
				Connect();
			}
			SelectFile();
			// 0x81 reads the first 256 bytes of short file 1.
			var resultData = Transmit(GenApduCommandReadBinary(0x81, ScApduCase.Case2Short)).ToList();
			
			// Byte 0 counts the further 256-byte chunks and byte 1 gives how many bytes of the
			// last chunk are used. Both are removed, and the rest of the first chunk stays in the
			// result.
			var length = resultData[0]; 
			var lastBytes = resultData[1];
			
			resultData.RemoveAt(1);
			resultData.RemoveAt(0);
			
			// ToList forces every Transmit before any chunk is appended. With length 2 and
			// lastBytes 0x40, the chunks at offsets 256 and 512 add 256 and then 64 bytes.
			Enumerable.Range(1, length).Select(x => 
				Transmit(GenApduCommandReadBinary((byte)(x), ScApduCase.Case2Short))).ToList().ForEach(
				(x) => {
					if (0 == (--length))
					{
						resultData.AddRange(x.Take(lastBytes));
					}
					else
					{
						resultData.AddRange(x);
					}
				});
			return resultData.ToArray();
		}
		
		public byte[] ReadInsuredData(out byte[] protectedInsuredData1)
		{
			if (!IsConnected)
			{
				Connect();
			}
			SelectFile();

			// 0x82 reads the first 256 bytes of short file 2; bytes 1 to 7 describe where the two
			// outputs lie.
			var status = Transmit(GenApduCommandReadBinary(0x82, ScApduCase.Case2Short)).ToList();
			
			var toStatus = status[1];
			var insuredDataCount = status[2];
			var insuredDataLastBytes = status[3];
			var protectedInsuredDataBegin = status[5];
			var dataCount = status[6];
			var protectedInsuredDataLastBytes = status[7];
			
			// Insured data starts inside the first chunk at offset toStatus and runs to the end of
			// that chunk.
			var insuredData = status.GetRange(toStatus, status.Count - toStatus);
			
			// Three 255 bytes give the protected part zero length on the chunk where insured data
			// ends, so protectedInsuredData1 comes back empty.
			if ((255 == protectedInsuredDataBegin) && (255 == dataCount) && (255 == protectedInsuredDataLastBytes))
			{
				protectedInsuredDataBegin = 0;
				dataCount = insuredDataCount;
				protectedInsuredDataLastBytes = 0;
			}
			
			var protectedInsuredData = new System.Collections.Generic.List<byte>();

			int i = 0;
			Enumerable.Range(1, dataCount).Select(x => 
				Transmit(GenApduCommandReadBinary((byte)(x), ScApduCase.Case2Short))).ToList().ForEach(
				(x) => {
					// Chunk i is read at offset (i+1)·256; the first insuredDataCount chunks go to
					// insured data, and the last of them is cut to insuredDataLastBytes.
					if (i < insuredDataCount)
						{
						if (i + 1 == insuredDataCount)
						{
							insuredData.AddRange(x.Take(insuredDataLastBytes));
						}
						else
							{
							insuredData.AddRange(x);
						}
					}
					// Protected data starts at protectedInsuredDataBegin in the chunk where
					// insured data ends and stops at protectedInsuredDataLastBytes in chunk
					// dataCount. Example with full chunks, counts 2 and 3, insured last 0x30,
					// begin 0x30 and protected last 0x80: at i=1, insured gets 0x30 bytes and
					// protected gets 0xD0; at i=2, protected gets 0x80.
					if (i + 1 >= insuredDataCount)
					{
						if ((i + 1 == insuredDataCount) || (i + 1 == dataCount))
						{
							var begin = (i + 1 == insuredDataCount) ? protectedInsuredDataBegin : 0;
							var len = (i + 1 == dataCount) ? protectedInsuredDataLastBytes - begin : (x.Length - begin);
							protectedInsuredData.AddRange(x.ToList().GetRange(begin, len));
						}
						else
						{
							protectedInsuredData.AddRange(x);
						}
					}
					i++;
				});
			
			protectedInsuredData1 = protectedInsuredData.ToArray();
			return insuredData.ToArray();
		}
		
		protected override void OnDisposing(bool isDisposingManagedResources)
		{
			// Disconnecting with Eject is attempted through Ex.Try.
			Ex.Try(() => Disconnect(ScDisposition.Eject));
		}
	}
}
