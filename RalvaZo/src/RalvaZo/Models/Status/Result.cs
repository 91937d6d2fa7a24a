/*
 * Outcome of an operation as an HResult plus text, where 0 means success. The text can carry a
 * plain value read back as a bool or a number. A failure without text takes its message from the
 * NordazaStatus table.
 */
using System;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Status
{
	public class Result : IResult
	{
		public static readonly Result Success;
		
		readonly int hResult;
		public int HResult { get { return hResult; } }

		readonly string message;
		public string Message
		{
			get 
			{
				if (Succeeded)
				{
					return message;
				}
				
				// A failure with empty text uses NordazaException.GetMessage, so an unknown code
				// reads as the Failed message.
				if (string.IsNullOrEmpty(message))
				{
					return NordazaException.GetMessage(HResult);
				}
				
				return message;
			}
		}

		public bool MessageAsBool
		{
			get
			{
				// Parsing ignores case, so the "True"/"False" text from Result(bool) reads back as
				// its value; any other text gives false.
				if (Boolean.TryParse(Message, out var enable))
				{
					return enable;
				}
				return false;
			}
		}
		
		public double? MessageAsNumber
		{
			get
			{
				return NumberUtil.ParseNumber(Message);
			}
		}
		
		static Result()
		{
			Success = new Result(NordazaStatus.Success);
		}

		public Result(int result, string msg = "") 
		{
			hResult = result;
			message = msg;
		}

		public Result(string msg) : this(0, msg) {}

		public Result(bool boolMsg) : this(0, boolMsg.ToString()) {}
		
		public Result(NordazaStatus result) : this((int)result, "") {}
		
		public Result(System.Exception ex) : this(ex.HResult, ex.GetMessage()) {}

		public bool Succeeded 
		{
			get { return 0 == hResult; }
		}
		
		public bool Failed 
		{
			get { return !Succeeded; }
		}
		
		public override string ToString()
		{
			return string.Format("(#{0}) {1}", HResult, Message);
		}
		
		public void Output(out int hrs, out string msg)
		{
			hrs = hResult;
			// Hands out the raw text, without the fallback that Message applies on failure.
			msg = message;
		}
	}
}
