/*
 * Typed RelayCommand that casts the object parameter to TParameter before calling the given
 * delegates; null delegates stay null.
 */
using System;

namespace RalvaZo.Models.Data
{
	public class RelayCommand<TParameter> : RelayCommand
	{
		public RelayCommand( Action<TParameter> execute, Func<TParameter, bool> canExecute ) : base(
			execute == null ? null : x => execute((TParameter)x) ,
			canExecute == null ? null : x => canExecute( (TParameter)x) )
		{
		}

		public RelayCommand( Action<TParameter> execute ) : this(execute, null)
		{
		}

		public Boolean CanExecute( TParameter parameter )
		{
			return base.CanExecute(parameter);
		}

		public void Execute( TParameter parameter )
		{
			base.Execute(parameter);
		}
	}
}
