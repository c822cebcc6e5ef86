/*
 * Backs the screen for one circuit: its tabs, its current step, preloading of its resources,
 * credits, QR scanning and routing to steps. It is built either from a loaded Circuit, which is
 * set up at once, or from an id that LoadCircuit fetches before SetupIfNeeded runs. The child view
 * models (discovery, preload, credits, steps, map) are created lazily on first access and
 * registered for disposal with this one. User locations from the geolocator go through
 * _userLocationSubj, which is shared with those children and with the area service. That service
 * reports a locked step as scanned by GPS, and scan reports then move the saved current step and
 * switch to the current-step tab. The view must call SetupDiscoveryRouteButtonIfNeeded and
 * SetupAreaAwareServiceIfNeeded itself, and only after the circuit is set up.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Windows.Input;

using i18nNet;
using ReactiveUI;
using ReactiveUI.Legacy;
using Splat;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public partial class CircuitViewModel : AnalyticsViewModel, Geolocalizable
	{
		/// <summary>
		/// Set by both constructors and never changed by setup.
		/// </summary>
		private string _circuitId;
		private bool _isDownloadingResources;
		/// <summary>
		/// Created once in SetupAreaAwareServiceIfNeeded; while it is null, that method has not run
		/// yet.
		/// </summary>
		private AreaAwareService _areaAwareService;
		/// <summary>
		/// Null until SetupDependencies assigns it, and SetupIfNeeded uses that null as its "not
		/// yet set up" test.
		/// </summary>
		public Circuit _circuit;
		private ITourRouter _router;
		private IScannedStepService _scannedStepService;
		private IScanService _scanService;
		private IAnalyticsClient _analytics;
		private StepViewModel _lastScannedStepViewModel;
		private StepViewModel _currentStepViewModel;
		private CircuitDesignViewModel _circuitDesignViewModel;
		private CircuitSegmentViewModel _selectedSegmentViewModel;
		private CircuitDiscoveryViewModel _discoveryViewModel;
		private CircuitPreloadViewModel _preloadViewModel;
		private CircuitCreditsViewModel _creditsVM;
		private bool _circuitCached;
		private ICVGeolocator _geolocator;
		/// <summary>
		/// Non-null while location monitoring runs. The start and stop commands check it, so a
		/// second start does not open a second monitor.
		/// </summary>
		private IDisposable _userLocationMonitoringToken;
		/// <summary>
		/// Latest location from _userLocationSubj. It can be null when the geolocator delivers an
		/// empty batch. It is passed to NavigateToNextStep as the starting point.
		/// </summary>
		private CVLocation _currentUserLocation;
		private StepsViewModel _stepsViewModel;
		private StepsMapViewModel _stepsMapViewModel;
		/// <summary>
		/// A ReplaySubject of size 1, created by whichever of UpdateDiscoveryRoutebuttonText or
		/// SetupDiscoveryRouteButtonIfNeeded runs first, so text pushed before binding still
		/// reaches the discovery view.
		/// </summary>
		private ISubject<string> _discoveryRouteButtonTextSubject;
		/// <summary>
		/// Stays null until SetupDiscoveryRouteButtonIfNeeded runs. The steps getter skips it while
		/// it is null, but the discovery getter passes it on as it is.
		/// </summary>
		private ISubject<bool> _showDiscoveryRouteButtonSubject;
		/// <summary>
		/// Non-null once the route button has been set up, which makes
		/// SetupDiscoveryRouteButtonIfNeeded run only once.
		/// </summary>
		private ReactiveCommand _discoveryRouteCommand;

		#region Load

		public ILoadingViewModel LoadingStatus { get; private set; }
		public ICommand LoadCircuit { get; private set; }

		public string CircuitId
		{
			get { return _circuitId; }
			set
			{
				this.RaiseAndSetIfChanged(ref _circuitId, value);
			}
		}

		/// <summary>
		/// Updates the discovery preload button before raising the change. While a download runs,
		/// the button shows the in-progress text and is disabled. Otherwise its title depends on
		/// CircuitCached. When the discovery view model does not exist yet, as in the constructor,
		/// only the field changes.
		/// </summary>
		public bool IsDownloadingResources
		{
			get { return _isDownloadingResources; }
			set
			{
				if (value && _discoveryViewModel != null)
				{
					_discoveryViewModel.PreloadButtonText = "Préchargement en cours".Translate();
					_discoveryViewModel.PreloadButtonEnabled = false;
				}
				else if (_discoveryViewModel != null)
				{
					_discoveryViewModel.PreloadButtonText = CircuitCached ? "circuit.discovery.preload_button.title_when_circuit_preloaded".Translate() : "circuit.discovery.preload_button.title_when_circuit_not_preloaded".Translate();
					_discoveryViewModel.PreloadButtonEnabled = true;
				}
				this.RaiseAndSetIfChanged(ref _isDownloadingResources, value);
			}
		}

		/// <summary>
		/// Reads _circuit, so it has a value only after SetupIfNeeded has run.
		/// </summary>
		public bool Beta {
			get {
				return _circuit.Beta;
			}
		}

		public string BetaText {
			get {
				return "beta".Translate().ToUpper();
			}
		}

		/// <summary>
		/// The one source of user locations, fed by the geolocator continuation. A plain Subject
		/// does not replay, so a subscriber sees only the locations pushed after it subscribes.
		/// </summary>
		private ISubject<CVLocation> _userLocationSubj = new Subject<CVLocation>();

		/// <summary>
		/// The circuit is already known, so setup runs now and LoadCircuit is a command with no
		/// handler.
		/// </summary>
		public CircuitViewModel(Circuit circuit, ITourRouter router = null, ICVGeolocator geolocator = null, IScannedStepService scannedStepService = null)
		{
			_circuitId = circuit.Id;
			// A download counts as running if either download id is positive. For example, zip id
			// 0 and tiles id 3 gives true.
			this.IsDownloadingResources = circuit.AndroidZipDownloadId > 0 || circuit.AndroidTilesDownloadId > 0;
			var loadingVM = new LoadingViewModel {
				ShowLoader = false,
				ShowStatus = false
			};
			this.LoadingStatus = loadingVM;
			this.LoadCircuit = ReactiveCommand.Create();
			this.SetupIfNeeded(circuit, router, geolocator, scannedStepService);
		}

		/// <summary>
		/// LoadCircuit fetches the circuit by id, with a 4-second span passed to GetById. The
		/// "loading" status stays shown until a non-null circuit arrives. A null result leaves the
		/// status visible and runs no setup.
		/// </summary>
		public CircuitViewModel(string circuitId, ITourRouter router = null, ICVGeolocator geolocator = null, IScannedStepService scannedStepService = null)
		{
			_circuitId = circuitId;
			var loadingVM = new LoadingViewModel {
				StatusText = "loading".Translate(),
				ShowLoader = false,
				ShowStatus = true
			};
			this.LoadingStatus = loadingVM;
			var loadCircuitCommand = ReactiveCommand.CreateAsyncObservable((_) => Circuits.GetById (circuitId, TimeSpan.FromSeconds(4)));
			this.RegisterDisposable(loadCircuitCommand);
			this.LoadCircuit = loadCircuitCommand;
			this.RegisterDisposable(loadCircuitCommand.Subscribe(circuit =>
			{
				if (circuit != null)
				{
					this.SetupIfNeeded(circuit, router, geolocator, scannedStepService);
					loadingVM.ShowStatus = false;
				}
			}));
			this.RegisterDisposable(loadCircuitCommand.IsExecuting.Subscribe(loading =>
			{
				loadingVM.ShowLoader = loading;
			}));
			// Only CVHumanException is shown to the user; other exceptions are left alone here.
			// Retry runs LoadCircuit again, and cancel navigates back. Every error shown adds one
			// more registration to the disposables.
			this.RegisterDisposable(loadCircuitCommand.ThrownExceptions.Subscribe(ex => {
				if (ex is CVHumanException)
				{
					var recoveryCommands = new IRecoveryCommand[]
					{
						RecoveryCommands.NewCancelCommand (),
						RecoveryCommands.NewRetryCommand ()
					};
					var error = (ex as CVHumanException).ToUserError(recoveryCommands);
					this.RegisterDisposable(UserError.Throw(error).Subscribe(recoveryOption => {
						if (recoveryOption == RecoveryOptionResult.RetryOperation)
						{
							this.LoadCircuit.Execute(null);
						}
						else if (recoveryOption == RecoveryOptionResult.CancelOperation)
						{
							DI.GetService<IECommunityRouter> ().GoBack(NavigationContext.Default);
						}
					}));
				}
			}));
		}

		/// <summary>
		/// Does its work only while _circuit is null. SetupDependencies assigns _circuit, so a
		/// later call, for example after a retry, does nothing. The order matters: dependencies
		/// first, because later steps use _circuit, _router and _analytics. SetupSegments comes
		/// before SetupCurrentStep so the current-step tab can be appended.
		/// </summary>
		private void SetupIfNeeded(Circuit circuit, ITourRouter router = null, ICVGeolocator geolocator = null, IScannedStepService scannedStepService = null) {
			if (_circuit == null)
			{
				this.AnalyticsTitle = AnalyticsEvents.Screens.CircuitDetailWithTitle(circuit.Title);
				this.Title = circuit.Title;
				this.SetupDependencies(circuit, router, geolocator, scannedStepService);
				this.SetupPreload();
				this.SetupCredits();
				this.SetupSegments();
				this.SetupCurrentStep(_circuit.CurrentStep);
				this.SetupScannedStepService();
				this.SetupFlashQRCode();
			}
		}

		#endregion

		#region Area aware

		public ReactiveCommand StartMonitoringAreasCommand { get; protected set; }

		public ReactiveCommand StopMonitoringAreasCommand { get; protected set; }

		/// <summary>
		/// Runs only on the first call. It reads StepsViewModel, which creates the steps list if
		/// needed. The areas are the steps that are neither guidance steps nor steps with markers.
		/// The two commands use _areaAwareService, which is assigned further down, so they are
		/// usable only after this method returns.
		/// </summary>
		public void SetupAreaAwareServiceIfNeeded()
		{
			if (_areaAwareService == null)
			{
				this.StartMonitoringAreasCommand = new ReactiveCommand();
				this.RegisterDisposable(this.StartMonitoringAreasCommand);
				this.RegisterDisposable(this.StartMonitoringAreasCommand.Subscribe(_ => {
					_areaAwareService.StartMonitoring();
				}));

				this.StopMonitoringAreasCommand = new ReactiveCommand();
				this.RegisterDisposable(this.StopMonitoringAreasCommand);
				this.RegisterDisposable(this.StopMonitoringAreasCommand.Subscribe(_ => {
					_areaAwareService.StopMonitoring();
				}));

				var stepsAreas = this.StepsViewModel.Steps.Where(stepVM => stepVM.Type != StepType.Guidance && stepVM.HasMarkers == false).Select(step => new StepViewModelArea(step));
				_areaAwareService = new AreaAwareService(stepsAreas, _userLocationSubj);

				// WhereNotNull drops the null emitted when no area is current. Entering the area
				// of a locked step reports it as scanned by GPS, and SetupScannedStepService then
				// handles that report.
				this.RegisterDisposable(_areaAwareService.CurrentAreaObs.WhereNotNull().Subscribe(area => {
					var step = (area as StepViewModelArea).StepViewModel;
					if (step.Locked == true)
					{
						_scannedStepService.SetScannedStep(step.Id, _circuit.Id, TechnologyType.GPS);
					}
				}));
			}
		}

		public Circuit CurrentCircuit
		{
			get { return _circuit; }
			set
			{
				this.RaiseAndSetIfChanged(ref _circuit, value);
			}
		}

		private void SetupDependencies(Circuit circuit, ITourRouter router, ICVGeolocator geolocator, IScannedStepService scannedStepService)
		{
			// Injected router, scanned step service and geolocator take precedence over DI
			// lookups. The scan service and the analytics client always come from DI.
			_circuit = Assert.ThrowIfNull(circuit, "circuit");

			_scanService = Assert.ThrowIfNull(DI.GetService<IScanService>(), "scanService");
			_router = router ?? Assert.ThrowIfNull(DI.GetService<ITourRouter>(), "router");
			_scannedStepService = scannedStepService ?? Assert.ThrowIfNull(DI.GetService<IScannedStepService>(), "scannedStepService");
			_analytics = Assert.ThrowIfNull(DI.GetService<IAnalyticsClient>(), "AnalyticsClient");

			// Seeds CircuitCached from the stored circuit. Later changes arrive through the
			// PreloadViewModel binding.
			this.CircuitCached = _circuit.Cached;
			this.SetupUserLocationMonitoring(geolocator);
		}

		public StepViewModel LastScannedStepViewModel
		{
			get
			{
				return _lastScannedStepViewModel;
			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _lastScannedStepViewModel, value);
			}
		}

		public void ClearLastScannedStep()
		{
			this.LastScannedStepViewModel = null;
		}

		/// <summary>
		/// Handles a report when it names a different step, or when it did not come from GPS. For
		/// example, with current step A, a GPS report for A is ignored but a QR report for A is
		/// processed. Processing saves the new current step, refreshes the route text and current
		/// step view model, switches to the current-step tab and records the last scanned step.
		/// </summary>
		private void SetupScannedStepService() {
			var scannedStepInfoObs = _scannedStepService.GetScannedStepInfoObsForCircuit(_circuit.Id);
			this.RegisterDisposable(scannedStepInfoObs.Subscribe(stepInfo => {
				if (_circuit.CurrentStepId != stepInfo.StepId || stepInfo.TechnologyType != TechnologyType.GPS)
				{
					_circuit.CurrentStepId = stepInfo.StepId;
					_circuit.Save();
					UpdateDiscoveryRoutebuttonText();
					this.SetupCurrentStep(_circuit.CurrentStep);
					// Can be null if no current-step tab exists; SetupCurrentStep appends one only
					// when Segments is set.
					this.SelectedSegmentViewModel = this.Segments.FirstOrDefault(segment => segment.SegmentType == CircuitSegmentType.CurrentStep);
					this.LastScannedStepViewModel = CurrentStepViewModel;
					// Without a steps list, the step view model is a fresh standalone one, so it
					// is unlocked here directly.
					if (_stepsViewModel == null)
					{
						this.CurrentStepViewModel.Unlock();
					}
				}
			}));
		}

		public StepViewModel CurrentStepViewModel
		{
			get
			{
				return _currentStepViewModel;
			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _currentStepViewModel, value);
			}
		}

		/// <summary>
		/// A null step leaves the previous view model in place. When the steps list exists, the
		/// same instance from that list is used and pushed to it, keeping both in sync.
		/// </summary>
		private void SetupCurrentStep(Step currentStep)
		{
			if (currentStep != null)
			{
				this.CurrentStepViewModel = GetStepViewModelForStep(currentStep);
				if (_stepsViewModel != null)
				{
					_stepsViewModel.CurrentStepVM = this.CurrentStepViewModel;
				}
				AddCurrentStepSegmentIfNeeded();
			}
		}

		#endregion

		#region segments

		/// <summary>
		/// Created on first access and shared by the discovery, credits, steps and step view
		/// models.
		/// </summary>
		public CircuitDesignViewModel CircuitDesignViewModel {
			get {
				if (_circuitDesignViewModel == null)
				{
					_circuitDesignViewModel = new CircuitDesignViewModel(_circuit);
				}
				return _circuitDesignViewModel;
			}
		}

		public CVColor SegmentsSelectedColor {
			get {
				return _circuit.BackgroundColor;
			}
		}

		public CVImage SegmentBackgroundImage {
			get;
			protected set;
		}

		public CVImage SegmentSelectedBackgroundImage {
			get;
			protected set;
		}

		public CircuitSegmentViewModel SelectedSegmentViewModel
		{
			get
			{
				return _selectedSegmentViewModel;
			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _selectedSegmentViewModel, value);
			}
		}

		public ReactiveList<CircuitSegmentViewModel> Segments { get; protected set; }
		public ReactiveCommand SelectSegmentAtIndexCommand { get; protected set; }
		public ReactiveCommand SelectSegmentCommand { get; protected set; }

		/// <summary>
		/// Appends the tab only when there is a current step; the Force variant below appends it
		/// without that condition.
		/// </summary>
		private void AddCurrentStepSegmentIfNeeded() {
			if (CurrentStepViewModel != null && Segments != null)
			{
				ForceAddCurrentStepSegmentEvenIfNoCurrentStep();
			}
		}

		public void ForceAddCurrentStepSegmentEvenIfNoCurrentStep() {
			if (Segments != null)
			{
				// The type check keeps a second current-step tab from being added. The new tab
				// goes after Map, at index 3.
				if (Segments.All(segment => segment.SegmentType != CircuitSegmentType.CurrentStep))
				{
					var currentStepSegment = new CircuitSegmentViewModel(CircuitSegmentType.CurrentStep, "circuit_tab_current".Translate());
					Segments.Add(currentStepSegment);
				}
			}
		}

		/// <summary>
		/// Discovery, steps and map, with the discovery selected; the current step is added later.
		/// A segment chosen by the user is reported to analytics; choosing the selected one again
		/// does nothing.
		/// </summary>
		private void SetupSegments() {
			this.SegmentBackgroundImage = EnDurResources.Images.CircuitTab;
			// Tinted with the circuit background color, the same color SegmentsSelectedColor
			// returns.
			this.SegmentSelectedBackgroundImage = EnDurResources.Images.CircuitTabSelected.CreateTintedImageWithColor(SegmentsSelectedColor);
			this.Segments = new ReactiveList<CircuitSegmentViewModel> {
				new CircuitSegmentViewModel(CircuitSegmentType.Discovery, "circuit_tab_discovery".Translate()),
				new CircuitSegmentViewModel(CircuitSegmentType.Steps, "circuit_tab_steps".Translate()),
				new CircuitSegmentViewModel(CircuitSegmentType.Map, "circuit_tab_map".Translate())
			};
			this.SelectedSegmentViewModel = this.Segments.First();

			this.SelectSegmentCommand = new ReactiveCommand();
			this.RegisterDisposable(this.SelectSegmentCommand);
			// OfType ignores parameters that are not segments, and the reference comparison drops
			// reselection of the tab already selected.
			this.RegisterDisposable(this.SelectSegmentCommand.OfType<CircuitSegmentViewModel>().Where(segment => segment != this.SelectedSegmentViewModel).Subscribe(segment => {
				this.SelectedSegmentViewModel = segment;
				if (segment.AnalyticsEvent != null)
				{
					_analytics.SendEvent(segment.AnalyticsEvent);
				}
			}));
			this.SelectSegmentAtIndexCommand = new ReactiveCommand();
			this.RegisterDisposable(this.SelectSegmentAtIndexCommand);
			// Out-of-range indexes are ignored. For example, with three tabs, index 3 does nothing
			// until the current-step tab exists.
			this.RegisterDisposable(this.SelectSegmentAtIndexCommand.OfType<int>().Where(index => index >= 0 && index < this.Segments.Count)
				.Subscribe(index => this.SelectSegmentCommand.Execute(this.Segments[index])));
		}

		#endregion

		#region Discovery

		/// <summary>
		/// Takes PreloadCommand and CreditsCommand, which exist only after SetupIfNeeded, so it
		/// must not be read earlier.
		/// </summary>
		public CircuitDiscoveryViewModel DiscoveryViewModel
		{
			get
			{
				if (_discoveryViewModel == null)
				{
					_discoveryViewModel = new CircuitDiscoveryViewModel(this._circuit, PreloadCommand, CreditsCommand, 
						this.WhenAnyValue(self => self.CircuitCached),
						this.CircuitDesignViewModel,
						this._userLocationSubj);
					this.RegisterDisposable(_discoveryViewModel);
					_discoveryViewModel.SetShowRouteButtonObs(_showDiscoveryRouteButtonSubject);
				}
				return _discoveryViewModel;
			}
		}

		public ReactiveCommand PreloadCommand { get; protected set; }

		/// <summary>
		/// Binds its CircuitCached into this view model's, which in turn feeds the discovery view
		/// model through WhenAnyValue.
		/// </summary>
		public CircuitPreloadViewModel PreloadViewModel {
			get {
				if (_preloadViewModel == null)
				{
					_preloadViewModel = new CircuitPreloadViewModel(this._circuit);
					this.RegisterDisposable(_preloadViewModel);
					this.RegisterDisposable(_preloadViewModel.WhenAnyValue(vm => vm.CircuitCached)
						.BindTo(this, self => self.CircuitCached)
					);
				}
				return _preloadViewModel;
			}
		}

		/// <summary>
		/// Asks one of three questions. If the circuit is cached, it confirms deletion. If it is
		/// not cached and the size is below the free space, it confirms download. Otherwise it
		/// reports too little space with only an OK choice. "Yes" maps to FailOperation, the only
		/// result the subscription below acts on. Example: 200 MB of resources with 150 MB free
		/// shows the OK-only dialog. Equal sizes also land there, because the test is strict.
		/// </summary>
		private void SetupPreload() {
			this.PreloadCommand = new ReactiveCommand();
			this.RegisterDisposable(this.PreloadCommand);
			var preloadCircuitObs = this.PreloadCommand.RegisterAsync(_ => {
				if (_circuit.Cached)
				{
					return UserError.Throw(new UserError(null, string.Format("circuit_delete_downloaded_data?".Translate()),
						new IRecoveryCommand[] {
							new RecoveryCommand("no".Translate()) { IsCancel = true, RecoveryResult = RecoveryOptionResult.CancelOperation },
							new RecoveryCommand("yes".Translate()) { RecoveryResult = RecoveryOptionResult.FailOperation }
						}));
				}

				var resourcesSize = _circuit.ResourcesSize;
				var availableDiskSpace = MobileDevice.AvailableDiskSpace;
				var resourcesSizeString = CVSizeFormatter.StringFromSize((ulong)resourcesSize);
				var availableDiskSpaceString = CVSizeFormatter.StringFromSize(availableDiskSpace);

				if ((ulong)resourcesSize < availableDiskSpace)
				{
					return UserError.Throw(new UserError(null, string.Format("circuit_is_{0}_do_you_want_to_download_it?you_have_{1}_space_left".Translate(), resourcesSizeString, availableDiskSpaceString),
						new IRecoveryCommand[] {
							new RecoveryCommand("no".Translate()) { IsCancel = true, RecoveryResult = RecoveryOptionResult.CancelOperation },
							new RecoveryCommand("yes".Translate()) { RecoveryResult = RecoveryOptionResult.FailOperation }
						}));
				}
				return UserError.Throw(new UserError(null, string.Format("circuit_is_{0}_you_do_not_have_enough_space_left_{1}".Translate(), resourcesSizeString, availableDiskSpaceString),
					new IRecoveryCommand[] {
						new RecoveryCommand("ok".Translate()) { IsCancel = true, RecoveryResult = RecoveryOptionResult.CancelOperation }
					}));
			});
			this.RegisterDisposable(preloadCircuitObs.Where(result => result == RecoveryOptionResult.FailOperation)
				.Subscribe(_ => {
				// Re-reads Cached when the answer comes, so the yes to delete and the yes to
				// download take the right branch.
				if (_circuit.Cached)
				{
					_circuit.DeleteCache();
					// Setting this flag flows back to CircuitCached through the binding made in
					// the PreloadViewModel getter.
					PreloadViewModel.CircuitCached = false;
				} else {
					_router.NavigateToCircuitPreload(PreloadViewModel, true);
				}
			}));
		}

		public ReactiveCommand CreditsCommand { get; protected set; }

		public CircuitCreditsViewModel CreditsVM {
			get {
				if (_creditsVM == null)
				{
					_creditsVM = new CircuitCreditsViewModel(_circuit, this.CircuitDesignViewModel);
				}
				return _creditsVM;
			}
		}

		/// <summary>
		/// Opens the credits screen, creating CreditsVM on its first use.
		/// </summary>
		private void SetupCredits() {
			this.CreditsCommand = new ReactiveCommand();
			this.RegisterDisposable(this.CreditsCommand.Subscribe(_ => {
				_router.NavigateToCircuitCredits(this.CreditsVM, true);
			}));
		}

		public bool CircuitCached
		{
			get
			{
				return _circuitCached;
			}
			set
			{
				this.RaiseAndSetIfChanged(ref _circuitCached, value);
			}
		}

		#endregion

		#region Point of interest

		public CVLocationCoordinate2D Coordinate { get { return _circuit.Coordinate; } }

		public string ThumbnailUrl { get { return _circuit.ThumbnailUrl; } }

		public ReactiveCommand StartMonitoringUserLocationCommand { get; protected set; }
		public ReactiveCommand StopMonitoringUserLocationCommand { get; protected set; }

		/// <summary>
		/// Starts the geolocator with a 10-second span. Only the first location of each batch is
		/// pushed, and an empty batch pushes null.
		/// </summary>
		private void SetupUserLocationMonitoring(ICVGeolocator geolocator) {
			this._geolocator = geolocator ?? Assert.ThrowIfNull(DI.GetService<ICVGeolocator>(), "geolocator");

			this.StartMonitoringUserLocationCommand = new ReactiveCommand();
			this.RegisterDisposable(this.StartMonitoringUserLocationCommand);
			this.RegisterDisposable(this.StartMonitoringUserLocationCommand.Where(_ => _userLocationMonitoringToken == null).Subscribe(_ => {
				_userLocationMonitoringToken = _geolocator.MonitorPositionWithContinuation(TimeSpan.FromSeconds(10), (locations) => {
					var location = locations.FirstOrDefault();
					_userLocationSubj.OnNext(location);
				});
			}));

			this.StopMonitoringUserLocationCommand = new ReactiveCommand();
			this.RegisterDisposable(this.StopMonitoringUserLocationCommand);
			this.RegisterDisposable(this.StopMonitoringUserLocationCommand.Where(_ => _userLocationMonitoringToken != null).Subscribe(_ => {
				_userLocationMonitoringToken.Dispose();
				_userLocationMonitoringToken = null;
			}));

			this.RegisterDisposable(_userLocationSubj.Subscribe(userLoc => {
				_currentUserLocation = userLoc;
			}));
		}

		#endregion

		#region Steps list

		/// <summary>
		/// Created with the CurrentStepViewModel that exists at first access. The route-button
		/// observable is attached here only if it already exists; otherwise
		/// SetupDiscoveryRouteButtonIfNeeded attaches it later.
		/// </summary>
		public StepsViewModel StepsViewModel
		{
			get
			{
				if (_stepsViewModel == null)
				{
					_stepsViewModel = new StepsViewModel(_circuit, this.CircuitDesignViewModel, _userLocationSubj, CurrentStepViewModel);
					this.RegisterDisposable(_stepsViewModel);
					if (this._showDiscoveryRouteButtonSubject != null)
					{
						_stepsViewModel.SetStepsShowRouteButtonObs(_showDiscoveryRouteButtonSubject);
					}
				}
				return _stepsViewModel;
			}
		}

		#endregion

		#region Steps map

		/// <summary>
		/// Reading this also creates StepsViewModel, which the map is built from.
		/// </summary>
		public StepsMapViewModel StepsMapViewModel
		{
			get
			{
				if (_stepsMapViewModel == null)
				{
					_stepsMapViewModel = new StepsMapViewModel(_circuit, this.StepsViewModel);
					this.RegisterDisposable(_stepsMapViewModel);
				}
				return _stepsMapViewModel;
			}
		}

		#endregion

		#region Helpers

		public Circuit GetCircuit()
		{
			return _circuit;
		}

		#endregion

		#region Flash QRCode

		public ReactiveCommand FlashQRCodeCommand { get; protected set; }

		public CVImage FlashQRCodeImage { get; protected set; }

		private void SetupFlashQRCode() {
			this.FlashQRCodeCommand = new ReactiveCommand();
			this.RegisterDisposable(this.FlashQRCodeCommand);
			this.RegisterDisposable(this.FlashQRCodeCommand.Subscribe(_ => {
				_router.NavigateToQRCodeScanner(_scanService, true);
			}));

			this.FlashQRCodeImage = EnDurResources.Images.FlashQRCodeIcon.CreateTintedImageWithColor(_circuit.ForegroundColor);
		}

		#endregion

		#region Discovery Route

		/// <summary>
		/// Shows "begin" text while no step is current and "continue" text otherwise. It creates
		/// the replaying subject if needed, so the value waits for a later binding.
		/// </summary>
		private void UpdateDiscoveryRoutebuttonText()
		{
			string routeButtonText = null;
			if (_circuit.CurrentStepId == null)
			{
				routeButtonText = "begin_circuit".Translate();
			}
			else
			{
				routeButtonText = "continue_circuit".Translate();
			}

			if (_discoveryRouteButtonTextSubject == null)
			{
				_discoveryRouteButtonTextSubject = new ReplaySubject<string>(1);
			}
			_discoveryRouteButtonTextSubject.OnNext(routeButtonText);
		}

		/// <summary>
		/// On its first call, it creates the subjects and attaches the show flag to the child view
		/// models that already exist. It then pushes the text, binds it, which creates
		/// DiscoveryViewModel, and wires the command. Only after that does it push true to show the
		/// button.
		/// </summary>
		public void SetupDiscoveryRouteButtonIfNeeded()
		{
			if (_discoveryRouteCommand == null)
			{
				if (this._discoveryRouteButtonTextSubject == null)
				{
					this._discoveryRouteButtonTextSubject = new ReplaySubject<string>(1);
				}
				this._showDiscoveryRouteButtonSubject = new ReplaySubject<bool>(1);

				if (_discoveryViewModel != null)
				{
					_discoveryViewModel.SetShowRouteButtonObs(_showDiscoveryRouteButtonSubject);
				}

				if (_stepsViewModel != null)
				{
					_stepsViewModel.SetStepsShowRouteButtonObs(_showDiscoveryRouteButtonSubject);
				}
				UpdateDiscoveryRoutebuttonText();
				this.RegisterDisposable(this._discoveryRouteButtonTextSubject.BindTo(this.DiscoveryViewModel, vm => vm.RouteButtonText));

				_discoveryRouteCommand = new ReactiveCommand();
				this.DiscoveryViewModel.RouteCommand = _discoveryRouteCommand;
				this.RegisterDisposable(_discoveryRouteCommand);
				this.RegisterDisposable(_discoveryRouteCommand.Subscribe(_ => {
					// This branch is taken when every step is unlocked. Example: with five
					// unlocked steps and a current step of Order 2, it navigates to the first step
					// in list order whose Order is above 2. With no current step, it routes to the
					// departure step or else the first step. If the current step has no later
					// step, nothing happens.
					if(this.StepsViewModel.Steps.Where(x => x.Locked == false).Count() == this.StepsViewModel.Steps.Count())
					{
						StepViewModel currentStepVM = null;
						if(CurrentCircuit.CurrentStepId != null)
						{
							currentStepVM = this.StepsViewModel.Steps.Where(x => x.Id == CurrentCircuit.CurrentStepId).FirstOrDefault();
						}

						if (currentStepVM != null)
						{
							var nextStepVM = this.StepsViewModel.Steps.Where(x => x.Order > currentStepVM.Order).FirstOrDefault();
							if (nextStepVM != null)
							{
								Circuits.NavigateToNextStep (_currentUserLocation, currentStepVM, nextStepVM, _router, this.RegisterDisposable);
								return;
							}
						}
						else
						{
							var departureStep = this.StepsViewModel.Steps.Where(s => s.Type == StepType.Departure).FirstOrDefault();
							if (departureStep == null)
							{
								departureStep = this.StepsViewModel.Steps.FirstOrDefault();
							}
							if (departureStep != null)
							{
								_router.RouteToThisStep(departureStep, NavigationContext.Default);
								return;
							}
						}
					} 
					else 
					{
						// Otherwise it relies on the steps view model's own current and next step.
						// With no next step, it routes to the departure step or else the first
						// step.
						if (StepsViewModel.NextStepVM != null)
						{
							Circuits.NavigateToNextStep (_currentUserLocation, StepsViewModel.CurrentStepVM, StepsViewModel.NextStepVM, _router, this.RegisterDisposable);
							return;
						}
						var departureStep = this.StepsViewModel.Steps.Where(s => s.Type == StepType.Departure).FirstOrDefault() ?? this.StepsViewModel.Steps.FirstOrDefault();
						_router.RouteToThisStep(departureStep, NavigationContext.Default);
					}
				}));
				_showDiscoveryRouteButtonSubject.OnNext(true);
			}
		}

		#endregion

		/// <summary>
		/// All three cell colors return the circuit background color.
		/// </summary>
		public CVColor CellAuthorColor
		{
			get { return _circuit.BackgroundColor; }
		}

		public CVColor CellAreaAndDistanceColor
		{
			get { return _circuit.BackgroundColor; }
		}

		public CVColor CellThemeColor
		{
			get { return _circuit.BackgroundColor; }
		}

		/// <summary>
		/// An empty or whitespace query matches every circuit. Author name and title are lowercased
		/// and have diacritics removed before Contains, but the query is used as given. For
		/// example, title "Rue Haute" matches "haute" but not "Haute".
		/// </summary>
		public bool MatchSearchQuery(string query)
		{
			if(!string.IsNullOrWhiteSpace(query))
			{
				var authorNameMatch = _circuit.Author != null
					&& !string.IsNullOrEmpty(_circuit.Author.Name)
					&& _circuit.Author.Name.ToLower().RemoveDiacritics().Contains(query);
				var titleMatch = !string.IsNullOrEmpty(_circuit.Title) && _circuit.Title.ToLower().RemoveDiacritics().Contains(query);
				return authorNameMatch || titleMatch;
			}
			return true;
		}

		#region ScannedSteps handling

		/// <summary>
		/// Without a steps list, it builds a standalone StepViewModel. With one, it returns that
		/// list's instance with the same Id, or null if the step is not in it.
		/// </summary>
		private StepViewModel GetStepViewModelForStep(Step step) {
			StepViewModel res = null;

			if (_stepsViewModel == null)
			{
				res = new StepViewModel(step, _circuit, this.CircuitDesignViewModel, this._userLocationSubj);
			}
			else
			{
				res = this.StepsViewModel.Steps.FirstOrDefault(s => s.Id == step.Id);
			}
			return res;
		}

		#endregion
	}
}
