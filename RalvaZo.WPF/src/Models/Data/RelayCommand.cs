/*
 * Gives the base RelayCommand WPF behaviour. CanExecuteChanged subscribers are attached to
 * CommandManager.RequerySuggested rather than stored here. Raising a change calls
 * InvalidateRequerySuggested, so WPF asks every bound command, not just this one, to re-evaluate
 * CanExecute.
 */
using RalvaZo.Models.Data;
using System;

namespace RalvaZo.WPF.Models.Data
{
    public class RelayCommand : RalvaZo.Models.Data.RelayCommand
    {
        //when ever the current thread CanExecute change is called CommandManager will call the global input requery queue
        public override event EventHandler CanExecuteChanged
        {
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute)
            : base(execute, canExecute)
        { }
        public RelayCommand(Action execute, Func<bool> canExecute)
            : base(execute, canExecute)
        { }
        public RelayCommand(Action<object> execute)
            : base(execute)
        { }
        public RelayCommand(Action execute)
            : base(execute)
        { }

        protected override void InternalNotifyCanExecuteChanged()
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }
    }
}
