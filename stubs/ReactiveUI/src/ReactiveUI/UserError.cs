// Stand-in for ReactiveUI.UserError and RecoveryOptionResult (ReactiveUI 6): an error shown to the user, answered by registered handlers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace ReactiveUI
{
	public enum RecoveryOptionResult
	{
		CancelOperation,
		RetryOperation,
		FailOperation,
	}

	public class UserError
	{
		static readonly List<Func<UserError, IObservable<RecoveryOptionResult>>> _handlers = new List<Func<UserError, IObservable<RecoveryOptionResult>>> ();

		public UserError (string errorMessage, string errorCauseOrResolution = null, IEnumerable<IRecoveryCommand> recoveryOptions = null, Dictionary<string, object> contextInfo = null, Exception innerException = null)
		{
			ErrorMessage = errorMessage;
			ErrorCauseOrResolution = errorCauseOrResolution;
			RecoveryOptions = new ObservableCollection<IRecoveryCommand> (recoveryOptions ?? new IRecoveryCommand[0]);
			InnerException = innerException;
		}

		public string ErrorMessage { get; set; }
		public string ErrorCauseOrResolution { get; set; }
		public ObservableCollection<IRecoveryCommand> RecoveryOptions { get; }
		public Exception InnerException { get; set; }

		// The handlers are asked at once, the last registered first; the first that answers (not null)
		// decides, and its first answer is kept for every subscriber. With no answer the result fails.
		public static IObservable<RecoveryOptionResult> Throw (UserError error)
		{
			Func<UserError, IObservable<RecoveryOptionResult>>[] handlers;
			lock (_handlers)
				handlers = _handlers.ToArray ();
			for (int i = handlers.Length - 1; i >= 0; i--) {
				var answer = handlers [i] (error);
				if (answer == null)
					continue;
				var result = answer.Take (1).Replay ();
				result.Connect ();
				return result;
			}
			return Observable.Throw<RecoveryOptionResult> (new InvalidOperationException ("No handler for the user error: " + error.ErrorMessage, error.InnerException));
		}

		public static IObservable<RecoveryOptionResult> Throw (string errorMessage, Exception innerException = null)
		{
			return Throw (new UserError (errorMessage, innerException: innerException));
		}

		public static IDisposable RegisterHandler (Func<UserError, IObservable<RecoveryOptionResult>> errorHandler)
		{
			lock (_handlers)
				_handlers.Add (errorHandler);
			return Disposable.Create (() => {
				lock (_handlers)
					_handlers.Remove (errorHandler);
			});
		}
	}
}
