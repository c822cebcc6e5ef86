/*
 * Loads a circuit's KML file for map display, either from cache or fresh, and publishes it through
 * KmlFile, along with the tiles directory, the tint colour and the steps view model. LoadDataAsync
 * cancels any earlier load, starts a new cancellation source and returns a single finished tuple.
 * SetupLoadingSequence binds finished DataObs items into KmlFile.
 */
using System;
using System.Linq;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using SharpKml.Base;
using SharpKml.Dom;
using System.Reactive.Linq;
using System.Threading;
using Mirivan.Mobile.eCommunity.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class StepsMapViewModel : LoadingViewModel<SharpKml.Engine.KmlFile>
	{
		Circuit _circuit;
		ITourClient _client;
		SharpKml.Engine.KmlFile _cachedKmlFile;
		SharpKml.Engine.KmlFile _kmlFile;
		CancellationTokenSource _cts;

		public StepsMapViewModel (Circuit circuit, StepsViewModel stepsVM, ITourClient client = null)
		{
			SetupDependencies (circuit, stepsVM, client);
			SetupLoadingSequence ();
		}

		public CVColor TintColor
		{
			get
			{
				return _circuit.BackgroundColor;
			}
		}

		public String TilesDirectory
		{
			get
			{
				return Circuit.GetTilesDirectory (_circuit.Id);
			}
		}

		public StepsViewModel StepsViewModel { get; protected set; }

		/// <summary>
		/// Gets the kml.
		/// </summary>
		/// <value>The kml.</value>
		public SharpKml.Engine.KmlFile KmlFile
		{
			get { return _kmlFile; }
			protected set { this.RaiseAndSetIfChanged (ref _kmlFile, value); }
		}

		public override IObservable<Tuple<SharpKml.Engine.KmlFile, LoadingStatus>> LoadDataAsync (LoadingViewModelLoadDataOptions options)
		{
			CancelLoad ();
			_cts = new CancellationTokenSource ();
			// ForceRefresh overrides FromCache. Any error becomes a null KML file in a finished
			// tuple, so KmlFile can end up null.
			var fromCache = !options.ForceRefresh && options.FromCache;
			// catch and supply a null kml file as not found was handled or we should ignore the error
			return _circuit.GetKmlFile (fromCache, _cts.Token).Catch<SharpKml.Engine.KmlFile, Exception> (ex => Observable.Return<SharpKml.Engine.KmlFile> (null))
			               .Select (kmlFile => Tuple.Create (kmlFile, new LoadingStatus () {
				IsFinished = true
			}));
		}

		public override bool IsLoadCanceled ()
		{
			// Treats the load as cancelled when no source exists, which is the state before the
			// first load and after CancelLoad. A completed load keeps its source, so it is not
			// reported as cancelled.
			return _cts == null || _cts.IsCancellationRequested;
		}

		public override bool HasCachedData ()
		{
			return _circuit.HasCachedKmlFile ();
		}

		public override void CancelLoad ()
		{
			// Cancels only a source that is still active, then disposes it and clears it so the
			// next load starts a new one.
			if (_cts != null && !_cts.IsCancellationRequested) {
				_cts.Cancel ();
				_cts.Dispose ();
				_cts = null;
			}
		}

		void SetupDependencies (Circuit circuit, StepsViewModel stepsVM, ITourClient client)
		{
			_circuit = Assert.ThrowIfNull (circuit, "circuit");
			// The client falls back to DI and throws if neither is available. stepsVM is not
			// checked and may be null.
			_client = client ?? Assert.ThrowIfNull (DI.GetService<ITourClient> (), "client");
			StepsViewModel = stepsVM;
		}

		void SetupLoadingSequence ()
		{
			// Unfinished tuples are dropped, so KmlFile changes only when a load has completed.
			var dataObs = DataObs.Where (data => data.Item2.IsFinished).Select (data => data.Item1);
			RegisterDisposable (dataObs.BindTo (this, self => self.KmlFile));
		}

	}
}
