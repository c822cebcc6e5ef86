// Stand-in for ReactiveUI.Legacy.ReactiveCommand (ReactiveUI 6): a command whose executions are an observable, plus the ReactiveCommand.Create… factories.
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.ExceptionServices;
using System.Windows.Input;

namespace ReactiveUI.Legacy
{
	public class ReactiveCommand : IObservable<object>, ICommand, IDisposable
	{
		readonly object _gate = new object ();
		readonly Subject<object> _executed = new Subject<object> ();
		readonly Subject<Exception> _exceptions = new Subject<Exception> ();
		readonly BehaviorSubject<bool> _isExecuting = new BehaviorSubject<bool> (false);
		readonly BehaviorSubject<bool> _canExecute;
		readonly CompositeDisposable _disposables = new CompositeDisposable ();
		Func<object, bool> _canExecuteFunc;
		bool _condition;
		int _inflight;
		bool _reportedCanExecute, _reportedExecuting;

		public ReactiveCommand () : this (null)
		{
		}

		// canExecute's latest value gates the command (initialCondition until it emits).
		public ReactiveCommand (IObservable<bool> canExecute, bool initialCondition = true)
		{
			_condition = initialCondition;
			if (canExecute != null)
				_disposables.Add (canExecute.Subscribe (can => { _condition = can; Update (); }, ReportError));
			_reportedCanExecute = _condition;
			_canExecute = new BehaviorSubject<bool> (_condition);
		}

		public event EventHandler CanExecuteChanged;

		// The current can-execute state, then each change (on RxApp.MainThreadScheduler).
		public IObservable<bool> CanExecuteObservable => _canExecute.DistinctUntilChanged ();
		// Whether an async registration is running, now and on each change (on RxApp.MainThreadScheduler).
		public IObservable<bool> IsExecuting => _isExecuting.DistinctUntilChanged ();
		// The errors of the async registrations and of canExecute; unobserved, they are rethrown.
		public IObservable<Exception> ThrownExceptions => _exceptions;

		// Can execute when the condition holds and no async registration is running.
		public bool CanExecute (object parameter)
		{
			var condition = _canExecuteFunc != null ? _canExecuteFunc (parameter) : _condition;
			return condition && _inflight == 0;
		}

		public void Execute (object parameter)
		{
			if (CanExecute (parameter))
				_executed.OnNext (parameter);
		}

		// The parameters of the executions, delivered during Execute.
		public IDisposable Subscribe (IObserver<object> observer)
		{
			return _executed.Subscribe (observer);
		}

		// Runs asyncBlock on each execution; the command is executing until its observable ends.
		// Its values are delivered on RxApp.MainThreadScheduler to the returned observable, its error to ThrownExceptions.
		public IObservable<T> RegisterAsync<T> (Func<object, IObservable<T>> asyncBlock)
		{
			var results = new Subject<T> ();
			_disposables.Add (_executed.Subscribe (parameter => {
				lock (_gate)
					_inflight++;
				Update ();
				IObservable<T> work;
				try {
					work = asyncBlock (parameter);
				} catch (Exception ex) {
					work = Observable.Throw<T> (ex);
				}
				work.Subscribe (value => Post (() => results.OnNext (value)), ex => Finish (ex), () => Finish (null));
			}));
			return results;
		}

		public IObservable<T> RegisterAsyncFunction<T> (Func<object, T> calculationFunc, IScheduler scheduler = null)
		{
			return RegisterAsync (parameter => Observable.Start (() => calculationFunc (parameter), scheduler ?? RxApp.TaskpoolScheduler));
		}

		public void Dispose ()
		{
			_disposables.Dispose ();
			_executed.OnCompleted ();
		}

		void Finish (Exception error)
		{
			lock (_gate)
				_inflight--;
			Update ();
			if (error != null)
				ReportError (error);
		}

		void Update ()
		{
			bool executing, canExecute, executingChanged, canExecuteChanged;
			lock (_gate) {
				executing = _inflight > 0;
				canExecute = _condition && !executing;
				executingChanged = executing != _reportedExecuting;
				canExecuteChanged = canExecute != _reportedCanExecute;
				_reportedExecuting = executing;
				_reportedCanExecute = canExecute;
			}
			if (_canExecute == null)
				return;
			if (executingChanged)
				Post (() => _isExecuting.OnNext (executing));
			if (canExecuteChanged)
				Post (() => {
					_canExecute.OnNext (canExecute);
					CanExecuteChanged?.Invoke (this, EventArgs.Empty);
				});
		}

		void ReportError (Exception error)
		{
			Post (() => {
				if (!_exceptions.HasObservers)
					ExceptionDispatchInfo.Capture (error).Throw ();
				_exceptions.OnNext (error);
			});
		}

		static void Post (Action action)
		{
			RxApp.MainThreadScheduler.Schedule (action);
		}

		public static ReactiveCommand<object> Create ()
		{
			return Create (null);
		}

		// A command whose results are its parameters.
		public static ReactiveCommand<object> Create (IObservable<bool> canExecute)
		{
			return CreateAsyncObservable (canExecute, parameter => Observable.Return (parameter));
		}

		// A command asking canExecute at each CanExecute, and calling executed on each execution.
		public static ReactiveCommand Create (Func<object, bool> canExecute, Action<object> executed = null)
		{
			var command = new ReactiveCommand { _canExecuteFunc = canExecute };
			if (executed != null)
				command.Subscribe (executed);
			return command;
		}

		public static ReactiveCommand<T> CreateAsyncObservable<T> (Func<object, IObservable<T>> executeAsync)
		{
			return CreateAsyncObservable (null, executeAsync);
		}

		public static ReactiveCommand<T> CreateAsyncObservable<T> (IObservable<bool> canExecute, Func<object, IObservable<T>> executeAsync)
		{
			return new ReactiveCommand<T> (new ReactiveCommand (canExecute), executeAsync);
		}
	}
}
