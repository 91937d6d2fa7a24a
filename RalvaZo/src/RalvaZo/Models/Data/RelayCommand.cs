/*
 * Provides ICommand objects whose behaviour comes from delegates. ARelayCommand gates Execute on
 * CanExecute. It raises CanExecuteChanged through its WeakEventManager only when
 * NotifyCanExecuteChanged is called. RelayCommand fills the two abstract hooks from the supplied
 * delegates.
 */
using RalvaZo.Models.Extensions;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using System;
using System.Windows.Input;

namespace RalvaZo.Models.Data
{
	//not override canexecute for improving performance
	public abstract class ARelayCommand : NotifyItem, ICommand
	{
		private readonly WeakEventManager _weakEventManager = new WeakEventManager();
		protected abstract bool InternalCanExecute(object parameter);
		protected abstract void InternalExecute(object parameter);

		public virtual event EventHandler CanExecuteChanged
		{
			add => _weakEventManager.AddEventHandler(value);
			remove => _weakEventManager.RemoveEventHandler(value);
		}

		public bool CanExecute(object parameter)
		{
			return InternalCanExecute(parameter);
		}

		/// <summary>
		/// Execute checks CanExecute itself, so calling it directly on a disabled command does
		/// nothing.
		/// </summary>
		public void Execute(object parameter = null)
		{
			if (!CanExecute(parameter)) return;
			InternalExecute(parameter);
		}

		protected virtual void InternalNotifyCanExecuteChanged()
			=> _weakEventManager.HandleEvent(this, EventArgs.Empty, nameof(CanExecuteChanged));

		public void NotifyCanExecuteChanged() => InternalNotifyCanExecuteChanged();

		/// <summary>
		/// Subscribers are released before the base class disposes.
		/// </summary>
		protected override void OnDisposing(bool isDisposingManagedResources)
		{
			_weakEventManager.Dispose();
			base.OnDisposing(isDisposingManagedResources);
		}
	}

	public class RelayCommand : ARelayCommand, ICommand
	{
		private readonly Action<object> ExecuteHandler;
		protected readonly Func<object, bool> CanExecuteHandler;

		public RelayCommand(Action<object> execute,
			Func<object, bool> canExecute)
		{
			ExecuteHandler = execute;
			CanExecuteHandler = canExecute;
		}

		/// <summary>
		/// Parameterless delegates are wrapped so that they ignore the parameter. A null delegate
		/// stays null, so the defaults below apply.
		/// </summary>
		public RelayCommand(Action execute,
			Func<bool> canExecute)
			: this(execute == null ? null : new Action<object>(x => execute()),
				  canExecute == null ? null : new Func<object, bool>(x => canExecute()))
		{
		}

		public RelayCommand(Action<object> execute)
			: this(execute, null)
		{
		}

		public RelayCommand(Action execute)
			: this(execute, null)
		{
		}

		protected override bool InternalCanExecute(object parameter)
		{
			// Without a predicate, the command can always run.
			return CanExecuteHandler?.Invoke(parameter) ?? true;
		}

		/// <summary>
		/// Without an action, Execute does nothing.
		/// </summary>
		protected override void InternalExecute(object parameter)
			=> ExecuteHandler?.Invoke(parameter);
	}
}
