// Stand-in for ReactiveUI.RecoveryCommand and IRecoveryCommand (ReactiveUI 6): an option offered with a UserError.
using System;
using System.Windows.Input;

namespace ReactiveUI
{
	public interface IRecoveryCommand : ICommand
	{
		string CommandName { get; }
		bool IsCancel { get; }
		RecoveryOptionResult? RecoveryResult { get; }
	}

	public class RecoveryCommand : IRecoveryCommand
	{
		readonly Func<object, RecoveryOptionResult> _handler;

		public RecoveryCommand (string commandName, Func<object, RecoveryOptionResult> handler = null)
		{
			CommandName = commandName;
			_handler = handler;
		}

		public string CommandName { get; }
		public bool IsCancel { get; set; }
		public RecoveryOptionResult? RecoveryResult { get; set; }

		public event EventHandler CanExecuteChanged;

		public bool CanExecute (object parameter) => true;

		// Choosing the option: the handler, when given, decides the result; otherwise the preset result stands.
		public void Execute (object parameter)
		{
			if (_handler != null)
				RecoveryResult = _handler (parameter);
		}
	}
}
