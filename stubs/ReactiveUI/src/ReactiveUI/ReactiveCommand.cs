// Stand-in for ReactiveUI.ReactiveCommand<T> (ReactiveUI 6): a command running an async function, whose results are an observable.
using System;
using System.Windows.Input;

namespace ReactiveUI
{
	// Not derived from Legacy.ReactiveCommand: being an IObservable<object> as well as an
	// IObservable<T> would stop the compiler inferring T in cmd.Subscribe(x => …) and cmd.Where(…).
	public class ReactiveCommand<T> : IObservable<T>, ICommand, IDisposable
	{
		readonly Legacy.ReactiveCommand _command;
		readonly IObservable<T> _results;

		internal ReactiveCommand (Legacy.ReactiveCommand command, Func<object, IObservable<T>> executeAsync)
		{
			_command = command;
			_results = command.RegisterAsync (executeAsync);
		}

		public event EventHandler CanExecuteChanged {
			add { _command.CanExecuteChanged += value; }
			remove { _command.CanExecuteChanged -= value; }
		}

		public IObservable<bool> IsExecuting => _command.IsExecuting;
		public IObservable<Exception> ThrownExceptions => _command.ThrownExceptions;

		public bool CanExecute (object parameter) => _command.CanExecute (parameter);
		public void Execute (object parameter) => _command.Execute (parameter);

		// The results of the executions, on RxApp.MainThreadScheduler.
		public IDisposable Subscribe (IObserver<T> observer) => _results.Subscribe (observer);

		public void Dispose () => _command.Dispose ();
	}
}
