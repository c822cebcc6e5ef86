/*
 * Holds the observable state of a loading screen and forwards load and cancel requests to handlers
 * assigned from outside. Each setter goes through RaiseAndSetIfChanged, so change notifications
 * fire only when a value actually changes, and the Obs properties expose those changes as streams
 * through WhenAnyValue. StartLoadingData and CancelDataLoading do nothing until the matching
 * handler is set. LoadingViewModelLoadDataOptions bundles the flags passed to the start handler
 * and derives the refresh delay from them or from the stored user preference.
 */
using System;
using ReactiveUI;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class LoadingViewModel : DisposableViewModel, ILoadingViewModel
	{
		bool _showLoader;
		public bool ShowLoader {
			get { return _showLoader; }
			set { this.RaiseAndSetIfChanged (ref _showLoader, value); }
		}

		string _statusText;
		public string StatusText {
			get { return _statusText; }
			set { this.RaiseAndSetIfChanged (ref _statusText, value); }
		}

		bool _showStatus;
		public bool ShowStatus {
			get { return _showStatus; }
			set { this.RaiseAndSetIfChanged (ref _showStatus, value); }
		}

		/// <summary>
		/// Each access builds a new observable, which emits the current value on subscription and
		/// then every later change.
		/// </summary>
		public IObservable<bool> ShowLoaderObs {
			get { return this.WhenAnyValue (self => self.ShowLoader); }
		}

		public IObservable<string> StatusTextObs {
			get { return this.WhenAnyValue (self => self.StatusText); }
		}

		public IObservable<bool> ShowStatusObs {
			get { return this.WhenAnyValue (self => self.ShowStatus); }
		}

		/// <summary>
		/// A single delegate per action; assigning a new one replaces the previous handler.
		/// </summary>
		public Action<LoadingViewModelLoadDataOptions> StartLoadingDataHandler {get;set;}
		public Action CancelDataLoadingHandler {get;set;}

		public void StartLoadingData (LoadingViewModelLoadDataOptions options)
		{
			// Calling before a handler is assigned is silently ignored.
			if (StartLoadingDataHandler != null) {
				StartLoadingDataHandler (options);
			}
		}

		public void CancelDataLoading ()
		{
			if (CancelDataLoadingHandler != null) {
				CancelDataLoadingHandler ();
			}
		}
	}

	/// <summary>
	/// As a struct, default(LoadingViewModelLoadDataOptions) already has all three flags false, the
	/// same as Default.
	/// </summary>
	public struct LoadingViewModelLoadDataOptions
	{
		public static LoadingViewModelLoadDataOptions Default {
			get { 
				return new LoadingViewModelLoadDataOptions () {
					FromCache = false,
					ForceRefresh = false,
					LiveDataEnabled = false
				};
			}
		}

		public bool FromCache {get;set;}
		public bool ForceRefresh {get;set;}
		public bool LiveDataEnabled {get;set;}

		public TimeSpan RefreshDelay {
			get {
				// ForceRefresh overrides the user preference: with it set, the delay is always
				// minus one second.
				if (ForceRefresh)
					return TimeSpan.FromSeconds (-1);

				return CVUserPreferences.Instance.GetRefreshDelay ();
			}
		}

		public static LoadingViewModelLoadDataOptions FromObjectElseDefault (object o)
		{
			// Only a boxed instance of this struct is unboxed; null or any other type, such as a
			// string, falls back to Default.
			if (o is LoadingViewModelLoadDataOptions)
				return (LoadingViewModelLoadDataOptions)o;

			return Default;

		}
	}
}
