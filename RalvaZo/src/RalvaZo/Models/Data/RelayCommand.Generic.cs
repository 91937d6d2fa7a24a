using System;

namespace RalvaZo.Models.Data
{
	public class RelayCommand<TParameter> : RelayCommand
	{
		/// <summary>
		/// Arguments are cast to TParameter, so an object of another type throws
		/// InvalidCastException; null delegates stay null for the base.
		/// </summary>
		public RelayCommand( Action<TParameter> execute, Func<TParameter, bool> canExecute ) : base(
			execute == null ? ( Action<object> )null : x => execute((TParameter)x) ,
			canExecute == null ? ( Func<object, bool> )null : x => canExecute( (TParameter)x) )
		{
		}

		public RelayCommand( Action<TParameter> execute ) : this(execute, ( Func<TParameter, bool> )null )
		{
		}

		public Boolean CanExecute( TParameter parameter )
		{
			return base.CanExecute((Object)parameter );
		}

		public void Execute( TParameter parameter )
		{
			base.Execute( (Object) parameter );
		}
	}
}
