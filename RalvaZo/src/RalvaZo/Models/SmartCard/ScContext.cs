/*
 * Holds a smart-card context handle obtained through IScContext. The handle is established lazily
 * the first time readers are listed, a status change is awaited or a reader is connected. A zero
 * handle means not established: Establish fills it, and a failed validity check or a successful
 * Release sets it back to zero. Disposing calls Cancel and then Release.
 */
using System;
using System.Linq;
using RalvaZo.Models.Data;
using RalvaZo.Models.Status;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.SmartCard
{
    public class ScContext : ADisposable
    {
		public IntPtr Context
		{
			get	{ return context; }
		}
		
		public readonly ScScope rScope;
		IntPtr context = IntPtr.Zero;
		readonly IScContext rContext;
		
		bool IsEstablished
		{
			get { return IntPtr.Zero != Context; }
		}
		
		public ScContext(ScScope scope, IScContext context)
		{
			rScope = scope;
			rContext = context;
		}
	
		void Establish()
		{
			NordazaChecker.Check(!IsEstablished, "ScContext has Established");
			// Throw(null) runs no cleanup; the validity check right after clears the handle before
			// throwing if the new context is not valid.
			rContext.Establish(rScope, IntPtr.Zero, IntPtr.Zero, out context).Throw(null);
			IsValid();
		}
		
		void Release() 
		{
			if (!IsEstablished)
			{
				return;
			}
			// The handle is cleared only after a successful release; on failure Throw leaves it
			// set.
			rContext.Release(Context).Throw();
			context = IntPtr.Zero;
		}

		void IsValid()
		{
			// On failure the handle is cleared before the exception leaves, so the next public
			// call establishes a new context.
			rContext.IsValid(Context).Throw(() => context = IntPtr.Zero);
		}
		
		void Cancel()
		{
			IsValid();
			rContext.Cancel(Context).Throw();
		}
		
		public ScReader[] ListReaders(IScReader reader, ScProtocol preferredProtocols = ScProtocol.Any, ScShareMode shareMode = ScShareMode.Shared, string[] groups = null)
		{
			if (!IsEstablished)
			{
				Establish();
			}
			string[] readers;
			rContext.ListReaders(Context, groups, out readers).Throw();
			// Each reader name becomes an ScReader that shares the given IScReader and uses the
			// given protocols and share mode; no card is connected yet.
			return readers.Select(x => new ScReader(reader, x, preferredProtocols, shareMode)).ToArray();
		}
		
		public void GetStatusChange(IntPtr timeout, ScReaderState[] rgReaderStates)
		{
			if (!IsEstablished)
			{
				Establish();
			}
			rContext.GetStatusChange(Context, timeout, rgReaderStates).Throw();
		}
		
		public void ConnectReader(string reader, ScShareMode shareMode, ScProtocol preferredProtocols, out IntPtr card, out ScProtocol activedProtocol)
		{
			if (!IsEstablished)
			{
				Establish();
			}
			rContext.ConnectReader(Context, reader, shareMode, preferredProtocols, out card, out activedProtocol).Throw();
		}
		
		protected override void OnDisposing(bool isDisposingManagedResources)
		{
			// Cancel and Release are each passed to Ex.Try on their own, in that order.
			Ex.Try(Cancel);
			Ex.Try(Release);
		}
	}
}
