/*
 * Drives the screen that downloads the app resources zip. LoadDataAsync starts the download
 * through the client, and each progress item it emits reaches DataObs paired with a loading
 * status. SetupLoadingSequence binds that stream to Progress and StatusText. When a pair is marked
 * finished, it reloads translations and languages and then navigates on. A CancellationTokenSource
 * in _cts is the shared state that marks a load as running, and CancelLoad ends it and sends the
 * user home. The client and router must be resolved before the sequence is wired, because the
 * finish handler uses _router.
 */
using Mirivan.Mobile.eCommunity.Legacy;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI;
using System;
using System.Reactive.Linq;
using Mirivan.Mobile.eCommunity;

namespace Mirivan.Mobile.eCommunity
{
	public class AppResourcesZipLoadingViewModel : LoadingViewModel<CVWebClientProgressInformation>, IProgressViewModel
	{
		IECommunityClient _client;
		IECommunityRouter _router;
		System.Threading.CancellationTokenSource _cts;

		/// <summary>
		/// Arguments left null are resolved through DI, and either one still missing throws
		/// ArgumentNullException.
		/// </summary>
		public AppResourcesZipLoadingViewModel (IECommunityClient client = null, IECommunityRouter router = null)
		{
			SetupClient (client);
			SetupRouter (router);
			SetupLoadingSequence ();
		}

		void SetupLoadingSequence ()
		{
			// Map information
			IObservable<CVWebClientProgressInformation> infoObs =
				DataObs.Select (t => t.Item1);
			
			// Update progress
			RegisterDisposable(
				infoObs.WhereNotNull ().Select (p => p.Progress).BindTo (this, self => self.Progress)
				);

			// Update progress text
			RegisterDisposable(
				ProgressStatusObs.BindTo (this, self => self.StatusText)
				);

			// Handle finishing
			IObservable<bool> finishedObs =
				DataObs.Select (t => t.Item2.IsFinished);

			// Every finished pair runs this handler, including the pair LoadDataAsync returns at
			// once when the options ask for cache.
			RegisterDisposable(
				finishedObs.Where (finish => finish).Subscribe (_ => {
					
					// Force retranslation when data has been loaded
					i18n.ReloadTranslations ();
					
					// Update languages if new ones exists
					DI.GetService <ILanguagesViewModel> ().UpdateLanguages ();

					// When the tutorial is due it is marked viewed before navigating, so a later
					// finished load goes home instead.
					if (Tutorial.NeedToDisplayTutorial ()) 
					{
						// Go to the tutorial previously
						Tutorial.SetViewed ();
						var vm = new TutorialViewModel (Tutorial.FromAppResources ());
						_router.NavigateToTutorial (vm, animated: true);
					} 
					else 
					{
						_router.NavigateToHome (true);
					}
				})
			);
		}

		void SetupClient (IECommunityClient client)
		{
			_client = client ?? DI.GetService <IECommunityClient> ();
			if (_client == null) {
				throw new ArgumentNullException ("client", 
				                                 "UrlsPreloadViewModel requires an IECommunityClient to work. Please provide one in the constructor or inject one with `RxApp.MutableResolver.RegisterConstant(/* your client */, typeof(IECommunityClient))`.");
			}
		}

		void SetupRouter (IECommunityRouter router)
		{
			_router = router ?? DI.GetService <IECommunityRouter> ();
			if (_router == null) {
				throw new ArgumentNullException ("router", 
				                                 "UrlsPreloadViewModel requires an IECommunityRouter to work. Please provide one in the constructor or inject one with `RxApp.MutableResolver.RegisterConstant(/* your client */, typeof(IECommunityRouter))`.");
			}
		}

		#region implemented abstract members of LoadingViewModel

		/// <summary>
		/// With FromCache set nothing is downloaded: a single pair already flagged finished is
		/// returned, which fires the finish handler straight away.
		/// </summary>
		public override IObservable<Tuple<CVWebClientProgressInformation, LoadingStatus>> LoadDataAsync (LoadingViewModelLoadDataOptions options)
		{
			if (options.FromCache) {
				return Observable.Return (Tuple.Create (
					new CVWebClientProgressInformation { IsFinish = true }, 
					new LoadingStatus () { IsFinished = true })
				);
			}

			// Ends any earlier load first, so _cts only ever holds the token of the newest
			// download.
			CancelLoad ();

			// Launch a new load
			_cts = new System.Threading.CancellationTokenSource ();

			return _client.LoadAppResourcesZip (ct: _cts.Token)
				.Select (d => Tuple.Create (d, new LoadingStatus (){ IsFinished = d.IsFinish }));
		}

		/// <summary>
		/// Does nothing when no load is running. Otherwise it cancels and disposes the token
		/// source, clears _cts and, if DI supplies a router, navigates home with that router rather
		/// than _router.
		/// </summary>
		public override void CancelLoad ()
		{
			if (_cts != null) {
				// Cancel load
				_cts.Cancel ();
				_cts.Dispose ();
				_cts = null;

				// Navigate to home page
				var router = DI.GetService<IECommunityRouter> ();
				if (router != null) {
					router.NavigateToHome (true);
				}
			}
		}

		public override bool HasCachedData ()
		{
			return false;
		}

		public override bool IsLoadCanceled ()
		{
			// True before any load has started as well as after CancelLoad, since both leave _cts
			// null.
			return _cts == null || _cts.IsCancellationRequested;
		}
		#endregion

		#region IProgressViewModel implementation

		float _progress;
		public float Progress {
			get {
				return _progress;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _progress, value);
			}
		}

		public string ProgressStatus {
			get {
				return this.StatusText;
			}
		}

		public IObservable<float> ProgressObs {
			get {
				return this.WhenAnyValue (self => self.Progress);
			}
		}

		public IObservable<string> ProgressStatusObs {
			get {
				// Pairs with no progress info are dropped, so the status text only changes when
				// info is present.
				return DataObs.Select (t => t.Item1).Where (p => p != null).Select (p => p.StatusLocalizedDescription);
			}
		}

		public IObservable<string> ProgressButtonTextObs {
			get {
				return Observable.Return ("cancel".Translate ());
			}
		}

		public System.Windows.Input.ICommand ProgressStartOrCancelCommand {
			get {
				return this.CancelDataLoading;
			}
		}

		public IObservable<bool> ProgressButtonHiddenObs {
			get {
				// The cancel button is shown only when app resources already hold entries. The
				// check runs each time the property is read and does not update afterwards.
				if (AppResources.Count () > 0) {
					return Observable.Return (false);
				}
				return Observable.Return (true);
			}
		}
		#endregion
	}
}
