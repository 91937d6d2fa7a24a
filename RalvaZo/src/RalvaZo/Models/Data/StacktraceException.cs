using System;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// Keeps the stack trace of the place it was created, so it is known even if never thrown.
	/// </summary>
	public class StacktraceException : Exception
	{
		private readonly string rStackTrace = Environment.StackTrace;

		public override string StackTrace => base.StackTrace ?? rStackTrace;

		public StacktraceException(string message) : base(message) { }

		public StacktraceException(string message, Exception innerException) : base(message, innerException) { }
	}

	/// <summary>
	/// Raised by code that should never be reached.
	/// </summary>
	public class StacktraceNotImplementedException : StacktraceException
	{
		public StacktraceNotImplementedException(string message) : base(message) { }

		public StacktraceNotImplementedException(string message, Exception innerException) : base(message, innerException) { }
	}
}
