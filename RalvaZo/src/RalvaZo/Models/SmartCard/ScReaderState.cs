/*
 * Mutable record of one reader's name, its known and reported state and its ATR bytes, passed to
 * and filled by status-change calls.
 */
using System;

namespace RalvaZo.Models.SmartCard
{
	public class ScReaderState
	{
		public String Reader;
		public IntPtr UserData;
		public ScState CurrentState;
		public ScState EventState;
		public int CbAtr;
		public byte[] RgbAtr;
		public ScReaderState() 
		{
		}
	}
}
