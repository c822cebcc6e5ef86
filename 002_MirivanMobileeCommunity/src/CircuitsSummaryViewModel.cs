/*
 * Backs the circuits summary screen. It loads circuit view models from a repository, splits them
 * into segments, and builds a search view model and a map view model over the same list. Loading
 * runs through a reactive command, and every run gets a fresh cancellation token in _cts. Each
 * result goes through CircuitsLoaded, which rebuilds the segments, selects the first one, then
 * creates the search and the map. The search and map/list toggles can only execute once their view
 * models exist. ShowList, Segments and MapViewModel together decide the search button and the
 * map-or-list button.
 */
using System;
using System.Threading;
using System.Reactive.Linq;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Threading.Tasks;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
    public partial class CircuitsSummaryViewModel : AnalyticsViewModel
    {
		const string CircuitsLoadingStatusText = "";
        IEnumerable<CircuitViewModel> _allCircuits;

		/// <summary>
		/// Token source of the load in progress, or null when none is pending.
		/// PrepareForLoadingCircuits replaces it, and CancelIfNeeded cancels, disposes and clears
		/// it.
		/// </summary>
		CancellationTokenSource _cts;
		IReadOnlyList<CircuitsSummarySegmentViewModel> _segments;
		CircuitsSummarySegmentViewModel _selectedSegment;
		CircuitsSummarySearchViewModel _searchViewModel;
        CircuitsMapViewModel _mapViewModel;
		CVImage _mapIcon;
		CVImage _listIcon;

		bool _showSearch;
		bool _showList;
		bool _showSearchButton;
		ButtonViewModel _mapOrListButton;
		ITourRouter _router;

		public CircuitsSummaryViewModel (
			ICircuitsViewModels circuitsRepository = null, 
			ITourRouter router = null)
        {
			circuitsRepository = circuitsRepository ?? Assert.ThrowIfNull (DI.GetService<ICircuitsViewModels> (), "circuitsRepository");
			router = router ?? Assert.ThrowIfNull (DI.GetService<ITourRouter> (), "router");
			_router = router;

			AnalyticsTitle = "Sommaire des circuits";
			SetupSegmentsStyle ();
			SetupCircuitsLoading (circuitsRepository, router);
            SetupSelection ();
			SetupSearch ();
			SetupMapListButton ();
        }

		public CVImage SegmentBackgroundImage { get; protected set; }
		public CVImage SegmentSelectedBackgroundImage { get; protected set; }
		public CVImage SearchIcon { get; private set; }
		public ButtonViewModel MapOrListButton { 
			get { return _mapOrListButton; }
			private set{ this.RaiseAndSetIfChanged (ref _mapOrListButton, value); }
		}
		public string SearchDoneButtonText { get; private set; }
		public ILoadingViewModel LoadingStatus { get; private set; }

		public ICommand<LoadingViewModelLoadDataOptions> LoadCircuits { get; private set; }
		public System.Windows.Input.ICommand CancelCircuitsLoading { get; private set; }
		public ICommand<uint> SelectSegmentAtIndex { get; private set; }
		public System.Windows.Input.ICommand ToggleSearch { get; private set; }
		public System.Windows.Input.ICommand ToggleMapList { get; private set; }

		public CircuitsSummarySegmentViewModel SelectedSegment {
			get{ return _selectedSegment; }
			private set{ this.RaiseAndSetIfChanged (ref _selectedSegment, value); }
		}

		public IReadOnlyList<CircuitsSummarySegmentViewModel> Segments {
			get{ return _segments; }
            private set { this.RaiseAndSetIfChanged (ref _segments, value); }
        }

		public CircuitsSummarySearchViewModel SearchViewModel {
			get{ return _searchViewModel; }
			private set{ this.RaiseAndSetIfChanged (ref _searchViewModel, value); }
		}

		public bool ShowSearch {
			get{ return _showSearch; }
			private set{ this.RaiseAndSetIfChanged (ref _showSearch, value); }
		}

		public bool ShowList {
			get{ return _showList; }
			private set{ this.RaiseAndSetIfChanged (ref _showList, value); }
		}

		public bool ShowSearchButton {
			get{ return _showSearchButton; }
			private set{ this.RaiseAndSetIfChanged (ref _showSearchButton, value); }
		}

      public CircuitsMapViewModel MapViewModel {
         get{ return _mapViewModel; }
         private set{ this.RaiseAndSetIfChanged (ref _mapViewModel, value); }
      }

		void SetupSegmentsStyle()
		{
			// The selected tab is the tab-selected resource tinted with the summary's
			// selected-segment colour; the unselected tab image is used untinted.
			SegmentSelectedBackgroundImage = 
					EnDurResources.Images.CircuitTabSelected
					.CreateTintedImageWithColor (AppDesign.Colors.CircuitsSummarySegmentsSelectedBackgroundColor);
			SegmentBackgroundImage = EnDurResources.Images.CircuitTab;
		}

		/// <summary>
		/// Each load cancels the one before it; a forced refresh skips the refresh delay (the
		/// options' RefreshDelay). Loaded circuits become the segments, the search and the map.
		/// </summary>
		void SetupCircuitsLoading(ICircuitsViewModels circuitsRepository, ITourRouter router)
		{
			var loadingVM = new LoadingViewModel {
				StatusText = CircuitsLoadingStatusText,
				ShowLoader = false,
				ShowStatus = false
			};
			LoadingStatus = loadingVM;

			var loadCommand = ReactiveCommand.CreateAsyncObservable (arg => {
				var options = LoadingViewModelLoadDataOptions.FromObjectElseDefault (arg);
				// This cancels any earlier load and makes a new token before GetAll reads
				// _cts.Token. Without it, _cts would be null after a cancel.
				PrepareForLoadingCircuits ();
				return circuitsRepository.GetAll (ct: _cts.Token, refreshDelay: options.RefreshDelay);
			});
			RegisterDisposable (loadCommand);
			RegisterDisposable (loadCommand.IsExecuting.Subscribe (loading => loadingVM.ShowLoader = loading));
			// Failures are only logged as warnings. Because ThrownExceptions has a subscriber,
			// ReactiveUI does not rethrow them, and the previous segments, search and map stay in
			// place.
			RegisterDisposable (loadCommand.ThrownExceptions.Subscribe (ex => CVLog.Warning ("[CIRCUITS] loading failed: " + ex.Message)));
			RegisterDisposable (loadCommand.Subscribe (circuitViewModels => {
				_allCircuits = circuitViewModels;
				CircuitsLoaded (circuitViewModels, router);
			}));
			LoadCircuits = ((System.Windows.Input.ICommand)loadCommand).Decorate<LoadingViewModelLoadDataOptions> ();

			var cancelCommand = ReactiveCommand.Create ();
			RegisterDisposable (cancelCommand);
			// Cancelling twice does no harm, because CancelIfNeeded does nothing once _cts is
			// null.
			RegisterDisposable (cancelCommand.Subscribe (_ => CancelIfNeeded ()));
			CancelCircuitsLoading = cancelCommand;

			loadingVM.StartLoadingDataHandler = options => LoadCircuits.Execute (options);
			loadingVM.CancelDataLoadingHandler = CancelIfNeeded;
		}

		void SetupMapListButton()
		{
			_mapIcon = EnDurResources.Images.AroundMeMapIcon;
			_listIcon = EnDurResources.Images.AroundMeListIcon;
			ShowList = true;

			// Map/list toggling is enabled only after a load has set MapViewModel.
			var canToggleObs = this.WhenAnyValue (self => self.MapViewModel).Select (v => v != null);
			var toggleCommand = ReactiveCommand.Create (canToggleObs);
			RegisterDisposable (toggleCommand);
			RegisterDisposable (toggleCommand.Subscribe (_ => ShowList = !ShowList));
			ToggleMapList = toggleCommand;

			var showListObs = this.WhenAnyValue (self => self.ShowList);
			// With a single segment the search button stays hidden. Otherwise it follows ShowList,
			// so it disappears while the map is shown.
			RegisterDisposable (showListObs.Subscribe (show => {
				if (Segments != null && Segments.Count () == 1) {
					ShowSearchButton = false;
				} else {
					ShowSearchButton = show;
				}
			}));

			// Each new segment list sets the button directly: hidden for one segment, shown for
			// several, whatever ShowList is at that moment.
			RegisterDisposable (this.WhenAnyValue (self => self.Segments)
				.WhereNotNull ().Subscribe (segements => {
				if (segements.Count () == 1) {
					ShowSearchButton = false;
				} else {
					ShowSearchButton = true;
				}
			}));
	
			// The button is null until a map exists. While the list is shown, the button offers
			// the map (map label and icon); while the map is shown, it offers the list. Example:
			// ShowList is true and a map exists, so the button is "map". Tapping it sets ShowList
			// to false, which yields a "list" button.
			RegisterDisposable(canToggleObs.CombineLatest(showListObs, 
				(can, show) => {
					ButtonViewModel button = null;
					if (can) {
                  var icon = show ? _mapIcon : _listIcon;
						button = new ButtonViewModel (show ? "map".Translate() : "list".Translate(), icon, ToggleMapList);
					}						
					return button;
				})
				.Subscribe (button => MapOrListButton = button));
		}

		void SetupSelection()
		{
			var changeSegmentCommand = ReactiveCommand.Create ();
			RegisterDisposable (changeSegmentCommand);
			// OfType drops arguments that are not uint, and the Count check drops indexes past the
			// end, so the selection stays unchanged. Example: with one segment, index 2 is
			// ignored.
			RegisterDisposable (changeSegmentCommand.OfType<uint> ()
				.Where (index => index < Segments.Count)
				.Select (index => Segments[(int) index])
				.Subscribe (segment => SelectedSegment = segment));
			
			SelectSegmentAtIndex = ((System.Windows.Input.ICommand)changeSegmentCommand).Decorate<uint>();
		}

		void SetupSearch()
		{
			SearchDoneButtonText = "done".Translate ();
			SearchIcon = EnDurResources.Images.SearchIcon;

			ShowSearch = false;
			// ToggleSearch can execute only once a search view model exists. ShowSearch starts
			// false, so the first toggle opens the search.
			var searchVMExistObs = this.WhenAnyValue (self => self.SearchViewModel).Select (searchVM => searchVM != null);
			var toggleSearchCommand = ReactiveCommand.Create (searchVMExistObs);
			RegisterDisposable (toggleSearchCommand);
			RegisterDisposable (toggleSearchCommand.Subscribe (_ => ShowSearch = !ShowSearch));
			ToggleSearch = toggleSearchCommand;
		}

		void CircuitsLoaded(
			IEnumerable<CircuitViewModel> circuitViewModels,
			ITourRouter router)
        {
			// The segments and the search share one selection action, so tapping a cell navigates
			// to its circuit the same way from either.
			Action<CircuitsSummaryCellViewModel> cellSelection = cell => router.NavigateToCircuit(cell.CircuitViewModel, true);

			// Segments must be set before index 0 is selected, because the selection reads
			// Segments. The search view model is created before the map because the map's feed
			// watches the search results.
			CreateSegments (circuitViewModels, cellSelection);
			SelectSegmentAtIndex.Execute (0);
			CreateSearchViewModel (circuitViewModels, cellSelection);
            CreateMapViewModel(circuitViewModels, router);
        }

		void CreateSegments(
			IEnumerable<CircuitViewModel> circuitViewModels,
			Action<CircuitsSummaryCellViewModel> cellSelection)
		{
			var segmentsVM = new List<CircuitsSummarySegmentViewModel> ();
			// Five or fewer circuits give only a proximity segment. More give five segments.
			// Example: 4 circuits give one segment and hide the search button; 6 circuits give
			// proximity, distance, theme, type and area.
			if (circuitViewModels.Count () <= 5) {
				segmentsVM.Add (CircuitsSummarySegmentViewModel.CreateProximitySegment (circuitViewModels,cellSelection));
			} else {
				segmentsVM.Add (CircuitsSummarySegmentViewModel.CreateProximitySegment (circuitViewModels, cellSelection));
				segmentsVM.Add (CircuitsSummarySegmentViewModel.CreateDistanceSegment (circuitViewModels,cellSelection));
				segmentsVM.Add (CircuitsSummarySegmentViewModel.CreateThemeSegment (circuitViewModels,cellSelection));
				segmentsVM.Add (CircuitsSummarySegmentViewModel.CreateTypeSegment (circuitViewModels,cellSelection));
				segmentsVM.Add (CircuitsSummarySegmentViewModel.CreateAreaSegment (circuitViewModels,cellSelection));
			}
			Segments = segmentsVM;
		}

		void CreateSearchViewModel(
			IEnumerable<CircuitViewModel> circuitViewModels,
			Action<CircuitsSummaryCellViewModel> cellSelection)
		{
			SearchViewModel = new CircuitsSummarySearchViewModel (
				circuitViewModels, cellSelection);
		}

      void CreateMapViewModel(
         IEnumerable<CircuitViewModel> circuitViewModels, 
         ITourRouter router)
      {
         // Observable.Return emits the full list on every subscription. So each time search closes
         // and Switch subscribes again, the map receives the whole list.
         var allCircuits = Observable.Return (circuitViewModels);

			var searchedCircuits = this.WhenAnyValue (self => self.SearchViewModel.SearchResult.Cells)
				.Select (cells => cells.Select (cell => cell.CircuitViewModel));
			
			// Each change of ShowSearch switches the map feed between the search results and the
			// full list. Switch drops the earlier inner subscription, so searchedCircuits
			// stops pushing once search is closed.
			var viewedCircuits = this.WhenAnyValue (self => self.ShowSearch)
				.Select (show => show ? searchedCircuits : allCircuits)
				.Switch ();
		
			MapViewModel = new CircuitsMapViewModel (viewedCircuits, router);
        }

		void PrepareForLoadingCircuits()
		{
			CancelIfNeeded ();
			_cts = new CancellationTokenSource ();
		}

		void CancelIfNeeded()
		{
			if (_cts != null) {
				_cts.Cancel ();
				_cts.Dispose ();
				_cts = null;
			}
		}
	}
}
