/*
 * Loads circuits, filters them and exposes them as proximity-ordered view models with commands for
 * selecting them. Each result produced by the base class's LoadData arrives on DataObs. Non-null
 * lists pass through the filterer and are wrapped as CircuitViewModel objects. They then feed a
 * ProximityViewModel, whose OrderedItems become Circuits. Selecting a circuit, directly or by
 * index, stores it in SelectedCircuit and asks the tour router to navigate to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Splat;
using i18nNet;
using ReactiveUI;
using ReactiveUI.Legacy;
using Mirivan.Mobile.eCommunity.Legacy;

using System.Threading;

using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;

using ActiveRecord.Mobile;

using System.Reactive.Concurrency;

namespace Mirivan.Mobile.eCommunity
{
	[Obsolete]
	public class CircuitsViewModel : LoadingViewModel<IEnumerable<Circuit>>, ICircuitsViewModels, IRepository<CircuitViewModel>
	{
		private ICircuitsFilterer _filterer;

		public IScanService ScanService 
		{
			get;
			protected set;
		}

		/// <summary>
		/// Arguments left null fall back to the DI container, or to CircuitsFilterer.Default for
		/// the filterer. SetupCircuitsSequence must run after SetupCircuitsFilterer because it
		/// captures _filterer.Match. SetupStatusTexts must run after SetupLanguagesViewModel
		/// because it subscribes to _languagesVM.
		/// </summary>
		public CircuitsViewModel(ICircuitsFilterer filterer = null, ITourClient client = null, ITourRouter router = null, ILanguagesViewModel languagesVM = null)
		{
			SetupScanVM();
			SetupCircuitsFilterer(filterer);
			SetupTourClient(client);
			SetupTourRouter(router);
			SetupLanguagesViewModel(languagesVM);
			
			SetupStatusTexts();

			SetupCircuitsSequence();
			SetupSelection();
		}

		ITourClient _tourClient;
		ITourRouter _tourRouter;
		ILanguagesViewModel _languagesVM;
		ProximityViewModel<CircuitViewModel> _proximityVM;

		/// <summary>
		/// Both ordering commands are delegated to _proximityVM, so they exist only after
		/// SetupCircuitsSequence has run.
		/// </summary>
		public ReactiveCommand OrderCircuitsUsingUserPositionCommand 
		{ 
			get { return _proximityVM.StartLocatingUser; }
		}

		public ReactiveCommand CancelCircuitsOrderingCommand 
		{ 
			get { return _proximityVM.StopLocatingUser; }
		}

		public ReactiveCommand SelectCircuitAtIndexCommand
		{
			get;
			protected set;
		}

		public ReactiveCommand SelectCircuitCommand 
		{
			get;
			protected set;
		}

		public ReactiveCommand DeselectSelectedCircuitCommand 
		{
			get;
			protected set;
		}

		private ProximityElement<CircuitViewModel> _selectedCircuit;
		public ProximityElement<CircuitViewModel> SelectedCircuit
		{
			get { return _selectedCircuit; }
			protected set { this.RaiseAndSetIfChanged(ref _selectedCircuit, value); }
		}

		public ReactiveList<ProximityElement<CircuitViewModel>> Circuits
		{
			get { return _proximityVM.OrderedItems; }
		}

		/// <summary>
		/// Linear search over the currently ordered list; returns null when no circuit has that id,
		/// for example before the first load.
		/// </summary>
		public CircuitViewModel GetCircuitVMWithId(string id)
		{
			return Circuits.Select(proxEl => proxEl.Element).FirstOrDefault(circuit => circuit.GetCircuit().Id == id);
		}

		private CancellationTokenSource _cts;

		public override IObservable<Tuple<IEnumerable<Circuit>, LoadingStatus>> LoadDataAsync(LoadingViewModelLoadDataOptions options)
		{
			// Cache path: reads stored circuits synchronously through Circuit.All(0, 20) and wraps
			// them as one finished result without creating a cancellation token.
			if (options.FromCache)
			{
				return Observable.Return(Circuit.All(0, 20).ToList()).Select(data => Tuple.Create(data as IEnumerable<Circuit>, new LoadingStatus
				{
					IsFinished = true,
				}));
			}

			// Any earlier network load is cancelled before a new token is made, so CancelLoad
			// always targets the latest request.
			CancelLoad();
			_cts = new CancellationTokenSource();

			var timeout = default(TimeSpan);

			var forceRefreshTimeout = default(TimeSpan);

			// Both timeouts stay zero unless ForceRefresh is set, which changes only the third
			// GetCircuits argument, to -1 ms.
			if (options.ForceRefresh) forceRefreshTimeout = TimeSpan.FromMilliseconds(-1);

			return _tourClient
				.GetCircuits(timeout, _cts.Token, forceRefreshTimeout)
				.Select(data => Tuple.Create(data, new LoadingStatus
				{
					IsFinished = true,
				}));
		}

		public override bool IsLoadCanceled()
		{
			// Also reports cancelled when no network load was started or after CancelLoad has
			// cleared the token.
			return _cts == null || _cts.IsCancellationRequested;
		}

		public override bool HasCachedData()
		{
			// The base class uses this to choose between falling back to a cache load and showing
			// the no-network dialog after a failure.
			return Circuit.Count() > 0;
		}

		public override void CancelLoad()
		{
			// Cancels, disposes and clears the token in that order; does nothing when no token is
			// pending.
			if (_cts != null && !_cts.IsCancellationRequested) 
			{
				_cts.Cancel();
				_cts.Dispose();
				_cts = null;
			}
		}

		private void SetupCircuitsFilterer(ICircuitsFilterer filterer)
		{
			_filterer = filterer ?? CircuitsFilterer.Default;
		}

		private void SetupTourClient(ITourClient client)
		{
			_tourClient = client ?? DI.GetService<ITourClient>().ThrowIfNull("client");
		}

		private void SetupTourRouter(ITourRouter router)
		{
			_tourRouter = router ?? DI.GetService<ITourRouter>().ThrowIfNull("router");
		}

		private void SetupLanguagesViewModel(ILanguagesViewModel languagesVM)
		{
			_languagesVM = languagesVM ?? DI.GetService<ILanguagesViewModel>().ThrowIfNull("languagesVM");
		}

		private void SetupCircuitsSequence()
		{
			// DataObs receives every LoadData result, including results from the cache path.
			var circuitsObs = DataObs.Select(t => t.Item1);
			// ViewModelsFromModels is lazy, so new CircuitViewModel objects are created each time
			// the sequence is enumerated.
			var circuitVMsObs = circuitsObs
								.Where(circuits => circuits != null)
								.Select(_filterer.Match)
								.Select(ViewModelsFromModels);

			_proximityVM = new ProximityViewModel<CircuitViewModel>(circuitVMsObs);

			RegisterDisposable(_proximityVM);

			// IsEmpty follows the unfiltered list, so it stays false even when the filterer
			// removes every circuit; the base class needs it false for ShowData to become true.
			RegisterDisposable(circuitsObs.Select(circuits => !circuits.Any()).BindTo(this, self => self.IsEmpty));
		}

		private void SetupSelection()
		{
			SelectCircuitCommand = new ReactiveCommand();
			RegisterDisposable(SelectCircuitCommand);
			// Parameters that are not a ProximityElement<CircuitViewModel> are dropped without
			// error.
			RegisterDisposable(
				SelectCircuitCommand
				.Where(o => o is ProximityElement<CircuitViewModel>)
				.Cast<ProximityElement<CircuitViewModel>>()
				.Subscribe(selectedCircuit => 
				{
					// SelectedCircuit is set before navigating, so its observers see the new value
					// before the router runs.
					SelectedCircuit = selectedCircuit;

					_tourRouter.NavigateToCircuit(selectedCircuit.Element, true);
				}));

			SelectCircuitAtIndexCommand = new ReactiveCommand();
			RegisterDisposable(SelectCircuitAtIndexCommand);
			// Non-int parameters and indexes that WhereIndexIsValidForList rejects are dropped. A
			// valid element is re-sent through SelectCircuitCommand, so both selection paths share
			// one handler.
			RegisterDisposable(
				SelectCircuitAtIndexCommand
				.Where(o => o is int)
				.Cast<int>()
				.WhereIndexIsValidForList(this, self => self.Circuits)
				.Select(index => Circuits[index])
				.Subscribe(x => SelectCircuitCommand.Execute(x)));

			DeselectSelectedCircuitCommand = new ReactiveCommand();
			RegisterDisposable(DeselectSelectedCircuitCommand);

			// Deselecting when nothing is selected does nothing.
			RegisterDisposable(
				DeselectSelectedCircuitCommand
				.Where(_ => SelectedCircuit != null)
				.Subscribe(_ => SelectedCircuit = null));
		}

		public ReactiveList<CircuitViewModel> GetAllCircuits()
		{
			return null;
		}

		/// <summary>
		/// Lazy projection: no view model is built until the result is enumerated.
		/// </summary>
		private IEnumerable<CircuitViewModel> ViewModelsFromModels(IEnumerable<Circuit> circuits)
		{
			return circuits.Select(circuit => new CircuitViewModel(circuit));
		}

		private void SetupScanVM()
		{
			ScanService = DI.GetService<IScanService>().ThrowIfNull("scanService");
		}

		private void SetupStatusTexts()
		{
			// The texts are re-translated each time the current language emits, replacing the
			// defaults set by the base constructor.
			RegisterDisposable(_languagesVM.CurrentLanguageObs.Subscribe(_ =>
			{
				LoadingStatusText = "circuits_loading_description".Translate();
				NoDataStatusText = "no_circuits_description".Translate();
				ErrorStatusText = "error_occured".Translate();
			}));

			// With an empty success text, the base class's StatusText becomes empty once data is
			// shown.
			SuccessStatusText = "";
		}

		public IObservable<IEnumerable<CircuitViewModel>> GetAll(TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), TimeSpan refreshDelay = default(TimeSpan))
		{
			// The arguments are ignored. The returned sequence emits the current elements after
			// each change to Circuits, and emits nothing until the first change.
			return Circuits.Changed.Select(_ => Circuits.Select(c => c.Element));
		}

		public CircuitViewModel GetViewModelWithId(string circuitId, bool forceReload = false)
		{
			// Same search as GetCircuitVMWithId, but matched on CircuitId; forceReload is not
			// used.
			return Circuits.Select(c => c.Element).FirstOrDefault(c => c.CircuitId == circuitId);
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}
	}
}
