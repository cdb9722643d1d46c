/*
 * An ICommand base whose subclasses supply CanExecute and Execute, plus a delegate-backed Command.
 * Callers invoke RaiseCanExecuteChanged when CanExecute's answer may have changed, so listeners
 * ask it again.
 */
using System;
using System.Windows.Input;

namespace Dratavo.Media.Common.Commands
{
	public abstract class BaseCommand : ICommand
	{
		public event EventHandler CanExecuteChanged;

		public abstract bool CanExecute(object parameter);

		public abstract void Execute(object parameter);

		public void RaiseCanExecuteChanged()
		{
			CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// A command made of delegates; without canExecute it can always run.
	/// </summary>
	public class Command : BaseCommand
	{
		private readonly Action<object> _execute;
		private readonly Func<object, bool> _canExecute;

		public Command(Action<object> execute, Func<object, bool> canExecute = null)
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		public override bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute(parameter);
		}

		public override void Execute(object parameter)
		{
			// Execute does not call CanExecute itself, so callers check it first where that
			// matters.
			_execute(parameter);
		}
	}
}
