/*
 * Builds the view model for one step of a circuit, for the step detail screen and the map. The
 * constructor runs its setup methods in a fixed order: dependencies first, because every later
 * step reads the step, the circuit or the router they store. Most dynamic state is reactive.
 * Locked drives the report-incident button, the route button text and the more-infos button. The
 * user position stream keeps the distance text and the last known location current. IsCurrentStep
 * and IsNextStep rebuild the pin images. NextStepVM is assigned from outside, and the route
 * command and ItineraryViewModel rely on it. Every subscription and command is passed to
 * RegisterDisposable so that it is released with the view model.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows.Input;
using static Mirivan.Mobile.eCommunity.EnDurResources;
using i18nNet;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.Legacy;
using SharpKml.Engine;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
  /// <summary>
  /// Wraps a persisted Step, implementing IGeolocalizable through Coordinate, which follows
  /// Latitude and Longitude.
  /// </summary>
  public class StepViewModel : AnalyticsViewModel, IGeolocalizable
  {
    public CircuitDesignViewModel CircuitDesignVM { get; protected set; }
    public string Id { get { return _step.Id; } }
    public Int32 Order { get { return _step.Order; } }
    public StepType Type { get { return _step.Type; } }
    public Double AlertRadius { get { return _step.AlertRadius; } }
    public Circuit Circuit { get { return _circuit; } }
    public int PinNumber { get; protected set; }
    public string ShareUrl { get; set; }
    public bool ShowReportIncidentButton
    {
      get { return _showReportIncidentButton; }
      set { this.RaiseAndSetIfChanged(ref _showReportIncidentButton, value); }
    }
    public String ReportIncidentButtonText
    {
      get { return _reportIncidentButtonText; }
      set{ this.RaiseAndSetIfChanged(ref _reportIncidentButtonText, value); }
    }
    public CVImage ReportIncidentIcon
    {
      get { return _reportIncidentIcon; }
      set { this.RaiseAndSetIfChanged(ref _reportIncidentIcon, value); }
    }

    Step _step;
    Circuit _circuit;
    ITourRouter _router;
    IECommunityRouter _ecrouter;
    IObservable<CVLocation> _userPositionObs;
    ICVGeolocator _geolocator;
    IAnalyticsClient _analytics;

    CVLocation _location;
    bool _locked;
    bool _isCurrentStep;
    bool _isNextStep;
    string _circuitTitle;
    TriggerableImageViewModel _thumbnailImage;
    string _description;
    double _latitude;
    double _longitude;
    CVLocationCoordinate2D _coordinate;
    CVImage _pinImage;
    CVImage _iconImage;
    string _formattedDistanceFromUser;

    ISubject<bool> _showMoreInfosButtonObs;

    bool _showRouteButton;
    string _routeButtonText;
    IDisposable _showRouteButtonDisposable;

    private ReactiveCommand _selectThumbnailCommand;
    private CVLocation _currentUserLocation;

    bool _showReportIncidentButton;
    private string _reportIncidentButtonText;
    private CVImage _reportIncidentIcon;

    public StepViewModel(
      Step step,
      Circuit circuit,
      CircuitDesignViewModel circuitDesignVM,
      IObservable<CVLocation> userPositionObs,
      ITourRouter router = null,
      IECommunityRouter ecrouter = null
    )
    {
      // SetupProperties must run before SetupColors and SetupToolbar, because both read Locked,
      // which is first assigned there.
      SetupDependencies(circuit, circuitDesignVM, step, userPositionObs, router, ecrouter);
      SetupProperties();
      SetupColors();
      SetupToolbar();
      SetupThumbnail();
      SetupFlashQRCodeCommand();
      SetupPinNumber();
      SetupReportIncident();
      SetupShareStep(step.Id);
    }

    /// <summary>
    /// Picks the guidance pin or the generic step icon, then tints it with lockedColor or
    /// unlockedColor according to isLocked.
    /// </summary>
    public static CVImage PinImageForStepType(StepType stepType, bool isLocked, bool isCurrentStep, CVColor lockedColor, CVColor unlockedColor)
    {
      CVColor color = isLocked ? lockedColor : unlockedColor;
      return (stepType == StepType.Guidance ? Images.PinStepGuidanceIcon : Images.StepIcon).CreateTintedImageWithColor(color);
    }

    public static CVImage IconImageForStepType(StepType stepType, bool isLocked, bool isCurrentStep, CVColor lockedColor, CVColor unlockedColor)
    {
      CVColor color = isLocked ? lockedColor : unlockedColor;
      return (stepType == StepType.Guidance ? Images.StepGuidanceIcon : Images.StepIcon).CreateTintedImageWithColor(color);
    }

    /// <summary>
    /// Updates both the bindable Locked and the model, then persists the model with Save, so the
    /// unlock survives reloads.
    /// </summary>
    public void Unlock()
    {
      Locked = false;
      _step.Locked = false;
      _step.Save();

      // The subject exists only after SetupActionCategoriesIfNeeded has run; before that, the
      // more-infos button state is seeded from Locked when it is created.
      if (_showMoreInfosButtonObs != null)
        _showMoreInfosButtonObs.OnNext(!Locked);

      UpdateRouteButtonText();
    }

    private void SetupReportIncident()
    {
      // WhenAnyValue emits the current Locked at once, so the button visibility is set immediately
      // and again on every lock change; the app setting can hide it regardless.
      ReportIncidentButtonText = "step.report_incident".Translate();
      CVImage icon = Images.StepReportIncidentButtonIcon;
      ReportIncidentIcon = icon.CreateTintedImageWithColor(_circuit.ForegroundColor);

      RegisterDisposable(this.WhenAnyValue(vm => vm.Locked)
        .Subscribe(locked =>
        {
          ShowReportIncidentButton = !locked && CVAppSettings.Steps.ShowReportIncident;
        }));

      ReportIncidentCommand = new ReactiveCommand();
      RegisterDisposable(ReportIncidentCommand);
      RegisterDisposable(ReportIncidentCommand.Subscribe(_ => GoToReportIncident()));
    }

    /// <summary>
    /// Can be called repeatedly; each call drops the previous binding so only the latest source
    /// drives ShowRouteButton.
    /// </summary>
    public void SetShowRouteButtonObs(IObservable<bool> showRouteButtonObs)
    {
      if (_showRouteButtonDisposable != null)
        _showRouteButtonDisposable.Dispose();

      // Guidance steps never show the route button, whatever the source emits.
      _showRouteButtonDisposable = 
        showRouteButtonObs.Select(show => show && Type != StepType.Guidance)
                          .BindTo(this, self => self.ShowRouteButton);
    }

    public void SetupShareStep(string id)
    {
      // For example, an id of "42" gives the tour base URL followed by "/web/steps/42".
      ShareUrl = CVAppSettings.Urls.Tour + "/web/steps/" + id;

      ShareIcon = Images.ShareIcon;

      ShareCommand = new ReactiveCommand();
      RegisterDisposable(ShareCommand);
    }

    /// <summary>
    /// Lazy and idempotent: a second call returns at once and keeps the existing categories and
    /// subject.
    /// </summary>
    public void SetupActionCategoriesIfNeeded()
    {
      if (ActionCategoriesViewModel != null) return;

      IObservable<CVColor> moreInfosButtonTextColorObs = Observable.Return(_circuit.ForegroundColor) ?? Observable.Return(CVColor.BlackColor);
      IObservable<CVColor> moreInfosButtonBackgroundColorObs = Observable.Return(_circuit.BackgroundColor) ?? Observable.Return(CVColor.WhiteColor);

      ActionCategoriesViewModel = new ActionCategoriesViewModel();
      ActionCategoriesViewModel.MoreInfosButtonTextColorObs = moreInfosButtonTextColorObs;
      ActionCategoriesViewModel.MoreInfosButtonBackgroundColorObs = moreInfosButtonBackgroundColorObs;
      // Separators use the button background colour at 30% alpha.
      ActionCategoriesViewModel.ActionCategoriesSeparatorColorObs = moreInfosButtonBackgroundColorObs.WhereNotNull()
        .Select(color => color.ColorWithAlpha(0.3f));

      // Actions are sorted by Order, then grouped by Category in order of first appearance. A
      // named category becomes one view model holding all its actions. Actions without a category
      // each get their own untitled view model. For example, A(X,1), B(null,2), C(X,3), D(null,4)
      // gives X{A,C}, then {B}, then {D}.
      var actionCategoryVMs = _step.Actions.OrderBy(a => a.Order).GroupBy(action => action.Category)
        .SelectMany(group =>
        {
          if (group.Key != null)
          {
            return new[] { new ActionCategoryViewModel(group.Key, group, _circuit, CircuitDesignVM) };
          }
          else 
          {
            return group.Select(action => new ActionCategoryViewModel("", new[] { action }, _circuit, CircuitDesignVM));
          }
        })
        .Where(actionCategoryVM => actionCategoryVM.Actions.Any())
        .ToList();
        
      ActionCategoriesViewModel.SetActionCategories(actionCategoryVMs);

      // A one-item replay subject lets the action categories view model subscribe later and still
      // receive the latest visibility; Unlock pushes new values into it.
      _showMoreInfosButtonObs = new ReplaySubject<bool>(1);
      _showMoreInfosButtonObs.OnNext(!Locked);

      ActionCategoriesViewModel.SetShowMoreInfosButtonObs(_showMoreInfosButtonObs);
    }

    public override void Dispose()
    {
      // The route button binding is held outside RegisterDisposable, so it is released separately
      // here.
      base.Dispose();

      if (_showRouteButtonDisposable != null)
      {
        _showRouteButtonDisposable.Dispose();
        _showRouteButtonDisposable = null;
      }
    }

    public override string ToString() 
    {
    	return string.Format("[StepViewModel: Id={0}, Type={1}, Title={2}]", Id, Type, Title);
    }

    #region Setup

    /// <summary>
    /// The routers are optional arguments and fall back to the DI container; if neither gives one,
    /// ThrowIfNull throws. Circuit, step, position stream and design view model are required.
    /// </summary>
    void SetupDependencies(Circuit circuit, CircuitDesignViewModel circuitDesignVM, Step step, IObservable<CVLocation> userPositionObs, ITourRouter router, IECommunityRouter ecrouter)
    {
      _analytics = DI.GetService<IAnalyticsClient>();
      _circuit = circuit.ThrowIfNull("circuit");
      _step = step.ThrowIfNull("step");
      _router = router ?? DI.GetService<ITourRouter>().ThrowIfNull("router");
      _ecrouter = ecrouter ?? DI.GetService<IECommunityRouter>().ThrowIfNull("ecrouter");
      _userPositionObs = userPositionObs.ThrowIfNull("userPositionObs");
      CircuitDesignVM = circuitDesignVM.ThrowIfNull("CircuitDesignVM");

      AnalyticsTitle = AnalyticsEvents.Screens.StepDetailWithTitle(step.Title);
      _geolocator = DI.GetService<ICVGeolocator>();
    }

    void SetupProperties()
    {
      // The step's location is captured once here; distance updates measure from this value even
      // if Latitude or Longitude change later.
      _location = new CVLocation(_step.Latitude, _step.Longitude);
      
      CircuitTitle = _circuit.Title;
      Title = _step.Title;
      SetupDescription();
      Latitude = _step.Latitude;
      Longitude = _step.Longitude;
      Locked = _step.Locked;
      ShowReportIncidentButton = !Locked && CVAppSettings.Steps.ShowReportIncident;

      // Each user position updates the formatted distance and stores the position for the route
      // command; until the first emission _currentUserLocation stays null.
      RegisterDisposable(_userPositionObs
        .Subscribe(userPos =>
        {
          var d = userPos.DistanceFromLocation(_location);
          FormattedDistanceFromUser = CVDistanceFormatter.DefaultMetricWithPrepositionFormatter.StringFromDistance(d);

          _currentUserLocation = userPos;
        }));

      // Fires once at subscription and then on every change of either flag, rebuilding the pin and
      // icon images.
      RegisterDisposable(this.WhenAnyValue(self => self.IsCurrentStep, self => self.IsNextStep, (cur, next) => new {cur = cur, next=next})
        .Subscribe(_ =>
        {
          SetupPinAndIcon();
        }));
      
      // Keeps Coordinate in step with Latitude and Longitude.
      RegisterDisposable(this.WhenAnyValue(self => self.Latitude, self => self.Longitude, (lat, lng) => new CVLocationCoordinate2D(lat, lng))
        .BindTo(this, self => self.Coordinate));
    }

    /// <summary>
    /// Guidance steps show their instruction to the next step instead of a description. A
    /// "practical informations" heading and paragraph are added only when Informations has
    /// non-whitespace text. The whole fragment is then wrapped for mobile display.
    /// </summary>
    void SetupDescription()
    {
      string description = "<p>";
      description += _step.Type == StepType.Guidance ? _step.InstructionToNextStep : _step.Description;
      description += "</p>";

      if (!string.IsNullOrWhiteSpace(_step.Informations))
      {
        description += "<h3>" + "step.practical_informations".Translate() + "</h3>";
        description += "<p>" + _step.Informations + "</p>";
      }

      Description = HtmlHelper.WrapHtmlForMobile(description);
    }

    /// <summary>
    /// The icon is tinted dark grey whether locked or not; only the pin and number colours depend
    /// on Locked.
    /// </summary>
    void SetupPinAndIcon()
    {
      PinNumberColor = Locked ? CVColor.DarkGreyColor : _circuit.BackgroundColor2;
      PinImage = PinImageForStepType(_step.Type, Locked, IsCurrentStep, CVColor.DarkGreyColor, _circuit.BackgroundColor2);
      IconImage = IconImageForStepType(_step.Type, Locked, IsCurrentStep, CVColor.DarkGreyColor, CVColor.DarkGreyColor);
    }

    void SetupColors()
    {
      BackgroundColor = CVColor.WhiteColor;
      TextColor = CVColor.BlackColor;
      DetailHeaderBackgroundColor = _circuit.BackgroundColor2;
      ToolbarTextColor = _circuit.ForegroundColor;
      ToolbarBackgroundColor = _circuit.BackgroundColor;
      ToolbarHighlightedBackgroundColor = _circuit.BackgroundColor.ColorWithAlpha(0.75f);
      PinCircleColor = _circuit.ForegroundColor;
      // This runs after SetupProperties, so for an unlocked step it replaces the PinNumberColor
      // set by SetupPinAndIcon, until IsCurrentStep or IsNextStep next changes.
      PinNumberColor = Locked ? CVColor.DarkGreyColor : _circuit.BackgroundColor;
    }

    void SetupToolbar()
    {
      CVImage icon = Images.CircuitRouteButtonIcon;
      RouteIcon = icon.CreateTintedImageWithColor(_circuit.ForegroundColor);

      UpdateRouteButtonText();

      // -- Route Command
      RouteCommand = new ReactiveCommand();
      RegisterDisposable(RouteCommand);

      // A locked step routes the user to this step itself. An unlocked step navigates from the
      // last known user location to NextStepVM, and does nothing when no next step is set.
      RegisterDisposable(RouteCommand.Subscribe(_ =>
      {
        if (Locked) 
        {
          _router.RouteToThisStep(this, NavigationContext.Default);
        }
        else 
        {
          if (NextStepVM != null)
          {
	          Circuits.NavigateToNextStep(
              _currentUserLocation, this, NextStepVM, _router, this.RegisterDisposable
            );
          }
        }
      }));
    }
      
    /// <summary>
    /// Guidance steps get -1. Other steps count the non-guidance steps that come before them by
    /// Order, plus one. For example, non-guidance orders 1, 2 and 4 with a guidance step at 3 give
    /// the step at order 4 the number 3.
    /// </summary>
    void SetupPinNumber()
    {
      if (_step.Type == StepType.Guidance)
      {
        PinNumber = -1;
      }
      else
      {
        // TakeWhile stops at the first step whose Id matches, so the count covers only earlier
        // steps; if no Id matches, every non-guidance step is counted.
        PinNumber = _circuit.Steps.Where(s => s.Type != StepType.Guidance).ToList().OrderBy(s => s.Order)
          .TakeWhile(s => s.Id != _step.Id).ToList().Count + 1;
      }
    }

    /// <summary>
    /// Called at setup and from Unlock, since the route command's meaning changes with Locked.
    /// </summary>
    void UpdateRouteButtonText()
    {
      if (Locked)
      {
	      RouteButtonText = "go_there".Translate();
      }
      else 
      {
	      RouteButtonText = "go_to_the_next_step".Translate();
      }
    }

    void SetupFlashQRCodeCommand()
    {
      var actionCommand = new ReactiveCommand();
      RegisterDisposable(actionCommand);

      RegisterDisposable(actionCommand.Subscribe(_ =>
      {
        // The scan service is resolved each time the command runs, and ThrowIfNull throws if it is
        // not registered.
        _router.NavigateToQRCodeScanner(DI.GetService<IScanService>().ThrowIfNull("IScanService must be injected"), true);
      }));
      
      FlashQRCodeCommand = actionCommand;
    }

    void SetupThumbnail()
    {
      // Only an absolute, well-formed URL gets a thumbnail; otherwise ThumbnailImage stays null.
      if (Uri.IsWellFormedUriString(_step.ThumbnailUrl, UriKind.Absolute))
      {
        var url = new Uri(_step.ThumbnailUrl);
        CVImage image = CVImage.FromWeb(url);

        _selectThumbnailCommand = new ReactiveCommand();
        RegisterDisposable(_selectThumbnailCommand);

        RegisterDisposable(_selectThumbnailCommand.Subscribe(_ =>
        {
          _router.NavigateToCircuitGalleryImage(CircuitDesignVM, ThumbnailImage.Image, true);
        }));

        ThumbnailImage = new TriggerableImageViewModel(image, _selectThumbnailCommand);
      }
    }
      
    #endregion

    #region Actions

    /// <summary>
    /// Publish().RefCount() shares one KML download among concurrent subscribers. When the last one
    /// unsubscribes, the token is cancelled and the inner subscription disposed. Each call builds a
    /// new shared observable.
    /// </summary>
    IObservable<SharpKml.Engine.KmlFile> CircuitGetKmlObs()
    {
      return Observable.Create<KmlFile>(o =>
      {
        var cts = new CancellationTokenSource();
        var d = _circuit.GetKmlFile(false, cts.Token).Subscribe(o);

        return () =>
        {
          cts.Cancel();
          d.Dispose();
        };
      }).Publish().RefCount();
    }

    public ReactiveCommand RouteCommand { get; protected set; }
    public ReactiveCommand ReportIncidentCommand { get; protected set; }
    public ReactiveCommand ShareCommand { get; protected set; }
    /// <summary>
    /// Builds a new itinerary on every read, from this step to NextStepVM, so NextStepVM must be
    /// set before access. The route must be non-empty for First and Last. The first entry gets this
    /// pin number, the last gets the next one and the QR code command.
    /// </summary>
    public ItineraryViewModel ItineraryViewModel
    {
      get
      {
        var itineraryStepVMs = Circuit.GetRoute(Id, NextStepVM.Id, true).Select(step => ItineraryStepViewModel.FromStep(step)).ToList();
        itineraryStepVMs.Last().SetLastCircuitStep(FlashQRCodeCommand);
        itineraryStepVMs.First().PinNumber = PinNumber;
        itineraryStepVMs.Last().PinNumber = PinNumber + 1;

        return new ItineraryViewModel(itineraryStepVMs, CircuitGetKmlObs());
      }
    }
    public ICommand FlashQRCodeCommand { get; protected set; }

    public StepViewModel NextStepVM { get; set; }

    /// <summary>
    /// The source parameter is the circuit title and the step title joined by a space, for example
    /// "Old Town" and "Bridge" give "Old Town Bridge".
    /// </summary>
    public void GoToReportIncident()
    {
      string stepFullName = _circuitTitle + " " + _step.Title;
      
      DI.GetService<IECommunityRouter>().NavigateToUri(new Uri("ecommunity://forms/steps_report_incident?source=" + stepFullName), true);
    }
    #endregion

    #region Properties
    public CVLocationCoordinate2D Coordinate
    {
      get { return _coordinate; }
      protected set { this.RaiseAndSetIfChanged(ref _coordinate, value); }
    }
    public string CircuitTitle
    {
      get { return _circuitTitle; }
      protected set { this.RaiseAndSetIfChanged(ref _circuitTitle, value); }
    }
    public double Latitude
    {
      get { return _latitude; }
      protected set { this.RaiseAndSetIfChanged(ref _latitude, value); }
    }
    public double Longitude
    {
      get { return _longitude; }
      protected set { this.RaiseAndSetIfChanged(ref _longitude, value); }
    }
    public string Description
    {
      get { return _description; }
      protected set { this.RaiseAndSetIfChanged(ref _description, value); }
    }
    public TriggerableImageViewModel ThumbnailImage
    {
      get { return _thumbnailImage; }
      protected set { this.RaiseAndSetIfChanged(ref _thumbnailImage, value); }
    }
    public CVImage PinImage
    {
      get { return _pinImage; }
      protected set { this.RaiseAndSetIfChanged(ref _pinImage, value); }
    }
    public CVImage IconImage
    {
      get { return _iconImage; }
      protected set { this.RaiseAndSetIfChanged(ref _iconImage, value); }
    }
    public string FormattedDistanceFromUser
    {
      get { return _formattedDistanceFromUser; }
      protected set { this.RaiseAndSetIfChanged(ref _formattedDistanceFromUser, value); }
    }
    /// <summary>
    /// The setter is public, and each change re-evaluates the report-incident button. Pin images
    /// and route text are refreshed only through Unlock or the current and next step flags.
    /// </summary>
    public bool Locked
    {
      get { return _locked; }
      set { this.RaiseAndSetIfChanged(ref _locked, value); }
    }
    public bool IsCurrentStep
    {
      get { return _isCurrentStep; }
      set { this.RaiseAndSetIfChanged(ref _isCurrentStep, value); }
    }
    public bool IsNextStep
    {
      get { return _isNextStep; }
      set { this.RaiseAndSetIfChanged(ref _isNextStep, value); }
    }
    /// <summary>
    /// Read straight from the model, so it raises no change notifications.
    /// </summary>
    public bool HasMarkers
    {
      get { return _step.HasMarkers; }
    }
    public ActionCategoriesViewModel ActionCategoriesViewModel { get; protected set; }
    public CVColor BackgroundColor { get; protected set; }
    public CVColor TextColor { get; protected set; }
    public CVColor DetailHeaderBackgroundColor { get; protected set; }
    public CVColor ToolbarBackgroundColor { get; protected set; }
    public CVColor ToolbarHighlightedBackgroundColor { get; protected set; }
    public CVColor ToolbarTextColor { get; protected set; }
    public CVImage RouteIcon { get; protected set; }
    public CVImage ShareIcon { get; protected set; }
    public CVColor PinCircleColor { get; protected set; }
    public CVColor PinNumberColor { get; protected set; }
    public bool ShowRouteButton
    {
      get { return _showRouteButton; }
      protected set { this.RaiseAndSetIfChanged(ref _showRouteButton, value); }
    }
    public string RouteButtonText
    {
      get { return _routeButtonText; }
      protected set { this.RaiseAndSetIfChanged(ref _routeButtonText, value); }
    }
    #endregion
  }
}
