/*
 * Drives the download of a circuit's resources, and optionally its map tiles, for offline use, and
 * exposes the progress, the status text and a single start/cancel button to the view.
 * LoadDataAsync builds a stream of progress tuples. The setup methods subscribe to DataObs to
 * update Progress, StatusText and CircuitCached from those tuples. One button command picks, at
 * click time, between LoadData and a cancel that needs confirmation, based on ShowLoader. The
 * constructor's setup order matters, because every later step reads _circuit, which
 * SetupDependencies assigns.
 */
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using Mirivan.Mobile.eCommunity.Legacy;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI;
using ReactiveUI.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class CircuitPreloadViewModel : LoadingViewModel<CVWebClientProgressInformation>, IProgressViewModel, IAnalyticsViewModel
	{
		/// <summary>
		/// IsLoadCanceled reports this flag. The public CancelLoad sets it to true, and a network
		/// load resets it to false; a load served from cache leaves it as it was.
		/// </summary>
		bool _userCanceledLoad = false;
		Circuit _circuit;
		ITourClient _client;
		IAnalyticsClient _analytics;

		bool _circuitCached = false;

		ReactiveCommand _cancelLoadWithConfirmationCommand;
		/// <summary>
		/// Non-null only while a network load is running. CancelLoad cancels it, disposes it and
		/// clears it, so a second cancel does nothing.
		/// </summary>
		CancellationTokenSource _cts;

		float _progress = 0.0f;
		public float Progress
		{
			get { return _progress; }
			protected set { this.RaiseAndSetIfChanged (ref _progress, value); }
		}

		string _preloadButtonText;
		public string PreloadButtonText
		{
			get { return _preloadButtonText; }
			protected set { this.RaiseAndSetIfChanged (ref _preloadButtonText, value); }
		}

		ReactiveCommand _progressStartOrCancelCommand;

		public CircuitPreloadViewModel (Circuit circuit, ITourClient client = null, IAnalyticsClient analytics = null)
		{
			SetupDependencies (circuit, client, analytics);
			SetupStatusTexts ();
			SetupLoadingSequence ();
			SetupCachedStatusUpdates ();
			SetupCancelLoadWithConfirmationCommand ();
			SetupProgressCommands ();
			AnalyticsTitle = AnalyticsEvents.Screens.CircuitDownload (circuit.Title);
		}

		void SetupDependencies (Circuit circuit, ITourClient client, IAnalyticsClient analytics)
		{
			_circuit = Assert.ThrowIfNull (circuit, "circuit");
			// The client falls back to the DI container and throws if both are null. Analytics may
			// stay null, which is why SendAnalyticsEvent checks for it.
			_client = client ?? DI.GetService<ITourClient> ();
			Assert.ThrowIfNull (_client, "client");
			_analytics = analytics ?? DI.GetService<IAnalyticsClient> ();
		}

		public Circuit GetCircuit ()
		{
			return _circuit;
		}

		void SetupStatusTexts ()
		{
			NoDataStatusText = "";
			SuccessStatusText = String.Format ("circuit_{0}_preloaded".Translate (), _circuit.Title);
		}

		public bool CircuitCached
		{
			get { return _circuitCached; }
			// Every assignment saves the circuit before raising the change, even when the value is
			// the same.
			set
			{
				_circuit.Cached = value;
				_circuit.Save ();
				this.RaiseAndSetIfChanged (ref _circuitCached, value);
			}
		}

		void SetupCachedStatusUpdates ()
		{
			// Seeds the flag from the persisted circuit so a circuit downloaded earlier starts out
			// as cached.
			CircuitCached = _circuit.Cached;
			// Only a finished progress item with no error sets the flag to true and sends the
			// CircuitDownloaded event. Intermediate or failed items never reset it to false.
			RegisterDisposable (DataObs.Select (o => o.Item1).Where (progress => progress != null && progress.IsFinish && progress.Error == null).Select (_ => true)
			       .Do (_ => {
				SendAnalyticsEvent (AnalyticsEvents.Events.CircuitDownloaded (_circuit.Title));
			})
			       .BindTo (this, self => self.CircuitCached));
		}

		public IObservable<bool> UserConfirmedCancellation { get; private set; }

		void SetupCancelLoadWithConfirmationCommand ()
		{
			// The command can run only while the loader is shown, meaning a load is in progress.
			_cancelLoadWithConfirmationCommand = new ReactiveCommand (ShowLoaderObs);
			RegisterDisposable (_cancelLoadWithConfirmationCommand);

			// Shows a confirmation dialog. "No" returns CancelOperation and "Yes" returns
			// FailOperation, so FailOperation here means the user confirmed the cancel.
			var obs = _cancelLoadWithConfirmationCommand.RegisterAsync (_ =>
				UserError.Throw (new UserError ("confirmation".Translate (), "cancel_circuit_preload_confirmation_message".Translate (), new IRecoveryCommand[] {
					new RecoveryCommand ("no".Translate ()) {
						IsCancel = true,
						RecoveryResult = (RecoveryOptionResult?)RecoveryOptionResult.CancelOperation // be explicit for ios
					},
					new RecoveryCommand ("yes".Translate ()) {
						RecoveryResult = (RecoveryOptionResult?)RecoveryOptionResult.FailOperation // be explicit for ios
					}
				})));

			UserConfirmedCancellation = obs.Select (result => result == RecoveryOptionResult.FailOperation);
			// Only a confirmed "Yes" actually stops the load; "No" leaves it running.
			RegisterDisposable (obs.Where (result => result == RecoveryOptionResult.FailOperation).Subscribe (result => {
				CancelDataLoading.Execute (null);
			}));
		}

		void SetupLoadingSequence ()
		{
			var dataObs = DataObs.Select (obs => obs.Item1).WhereNotNull ();
			RegisterDisposable (dataObs.Select (d => d.Progress).Subscribe (progress => Progress = progress));
			RegisterDisposable (dataObs.Select (progress => progress.StatusLocalizedDescription).BindTo (this, self => self.StatusText));
		}

		public override IObservable<Tuple<CVWebClientProgressInformation, LoadingStatus>> LoadDataAsync (LoadingViewModelLoadDataOptions options)
		{
			// Stops any earlier download and keeps the flag's current value; the cancelled event
			// is sent only if a download was running.
			CancelLoad (_userCanceledLoad);
			SendAnalyticsEvent (AnalyticsEvents.Events.CircuitDownloadLaunched (_circuit.Title));
			// A cached request returns one finished, empty progress item without touching the
			// network, and no cancellation source is created.
			if (options.FromCache) {
				return Observable.Return (Tuple.Create (new CVWebClientProgressInformation (), new LoadingStatus () {
					IsFinished = true
				}));
			}
			_userCanceledLoad = false;
			_cts = new CancellationTokenSource ();
			return _client.DownloadResourcesForCircuit (_circuit.Id, false, ct: _cts.Token)
			              .SelectMany (resourcesDL => {
				// Tiles load only after the resources have finished and both the app setting and
				// the circuit allow them. Until then, resource progress passes through unchanged.
				// When tiles do load, the final resource item is replaced by the tile stream, so
				// completion and CircuitCached wait for the tiles.
				if (resourcesDL.IsFinish && CVAppSettings.App.ShouldLoadCircuitsTiles && _circuit.HasTiles) {
					try {
						return _client.DownloadTilesForCircuit (_circuit.Id, false, ct: _cts.Token);
					} catch (Exception) {
						return Observable.Return (new CVWebClientProgressInformation () {
							IsFinish = true
						}); // don't worry about missing tiles
					}
				}
				return Observable.Return (resourcesDL);
			})
			              .Select (data => Tuple.Create (data, new LoadingStatus () {
				IsFinished = data.IsFinish
			}));
		}

		void CancelLoad (bool userCanceledLoad)
		{
			_userCanceledLoad = userCanceledLoad;
			if (_cts != null) {
				SendAnalyticsEvent (AnalyticsEvents.Events.CircuitDownloadCancelled (_circuit.Title));
				_cts.Cancel ();
				_cts.Dispose ();
				_cts = null;
			}
		}

		public override void CancelLoad ()
		{
			CancelLoad (true);
		}

		public override bool IsLoadCanceled ()
		{
			return _userCanceledLoad;
		}

		public override bool HasCachedData ()
		{
			// Always false, so the base class always takes the loading path.
			return false;
		}

		void SendAnalyticsEvent (AnalyticsEvent e)
		{
			if (_analytics != null) {
				_analytics.SendEvent (e);
			}
		}

		void SetupProgressCommands ()
		{
			RegisterDisposable (ShowLoaderObs.Select (show => show ? "cancel".Translate () : "preload".Translate ()).BindTo (this, self => self.PreloadButtonText));
			_progressStartOrCancelCommand = new ReactiveCommand ();
			RegisterDisposable (_progressStartOrCancelCommand);
			// The branch is decided on each click. While the loader is shown, the click asks to
			// confirm a cancel; otherwise it starts LoadData.
			RegisterDisposable (_progressStartOrCancelCommand.Select (_ => ShowLoader ? (ReactiveCommand)_cancelLoadWithConfirmationCommand : LoadData).Subscribe (cmd => {
				cmd.Execute (null);
			}));
		}

		public String ProgressStatus
		{
			get { return StatusText; }
		}

		public IObservable<float> ProgressObs
		{
			get { return this.WhenAnyValue (self => self.Progress); }
		}

		public IObservable<String> ProgressStatusObs
		{
			get { return this.WhenAnyValue (self => self.StatusText); }
		}

		public IObservable<String> ProgressButtonTextObs
		{
			get { return this.WhenAnyValue (self => self.PreloadButtonText); }
		}

		public IObservable<bool> ProgressButtonHiddenObs
		{
			// The button is hidden once the circuit is cached.
			get { return this.WhenAnyValue (self => self.CircuitCached); }
		}

		public System.Windows.Input.ICommand ProgressStartOrCancelCommand
		{
			get { return _progressStartOrCancelCommand; }
		}

		public String AnalyticsTitle { get; set; }

		public CVColor TintColor
		{
			get
			{
				return _circuit.BackgroundColor;
			}
		}
	}
}
