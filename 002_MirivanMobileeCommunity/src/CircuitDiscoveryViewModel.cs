/*
 * Builds the display state of a circuit's discovery screen from one Circuit. The constructor runs
 * a fixed chain of Setup methods that read the circuit once and fill labels, tinted images, colors
 * and visibility flags. Two observables keep parts of the screen current: cachedObs drives the
 * preload button, and an optional user position stream appends a distance to the area text.
 * Subscriptions and gallery commands go through RegisterDisposable, so Dispose releases them.
 * Picking a gallery image by index runs through the image command and ends in router navigation.
 * ProximityElement pairs a geolocalizable element with a distance, and DisposableViewModel
 * collects disposables into one CompositeDisposable.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Windows.Input;
using System.Linq;
using ActiveRecord.Mobile;
using i18nNet;
using ReactiveUI;
using ReactiveUI.Legacy;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{


/// <summary>
/// Wraps any Geolocalizable with a distance, and is itself Geolocalizable through the wrapped
/// element's coordinate.
/// </summary>
public class ProximityElement<T> : Geolocalizable
	where T : Geolocalizable
{
	/// <summary>
	/// One formatter shared by every ProximityElement instance, whatever T is.
	/// </summary>
	static CVDistanceFormatter _DistanceFormatter = CVDistanceFormatter.DefaultMetricWithPrepositionFormatter;
	
	double _distance;		
	public double Distance {
		get { return _distance; }
		// FormattedDistance is recomputed on every set, so the two never drift apart. A negative
		// value such as -1 gives an empty string, while 0 is still formatted.
		set {
			_distance = value;
			FormattedDistance = _distance >= 0d ? _DistanceFormatter.StringFromDistance(_distance) : "";
		}
	}
	public string FormattedDistance { get; protected set; }
	
	public T Element { get; set; }
	
	/// <summary>
	/// Assigning through the Distance property rather than the field means FormattedDistance is
	/// already filled once construction ends.
	/// </summary>
	public ProximityElement(double distance, T element) {
		Distance = distance;
		Element = element;
	}	
	
    #region implemented abstract members of Geolocalizable
    /// <summary>
    /// Read through from Element on each access, so Element must be non-null whenever Coordinate is
    /// read.
    /// </summary>
    public CVLocationCoordinate2D Coordinate { get { return Element.Coordinate; } }
    #endregion
	
    public override string ToString()
    {
        return string.Format("[ProximityElement: FormattedDistance={0}, Element={1}, Coordinate={2}]", FormattedDistance, Element, Coordinate);
    }      
    
}

public partial class CircuitDiscoveryViewModel : BaseViewModel
{
	#region Fields	
	
	/// <summary>
	/// Source of almost every exposed value; assigned once in the constructor and never replaced.
	/// </summary>
	Circuit _circuit;
	
	ITourRouter _router;
	ICVGeolocator _geolocator;
	IDisposable _showRouteButtonDisposable;
	
	/// <summary>
	/// Backing fields for the Show flags, whose setters raise change notifications so bound views
	/// update when a flag flips.
	/// </summary>
	bool _showAuthor = false;
	bool _showLocomotionDistanceAndTheme = false;
	bool _showAreaAndDistanceFromUser = false;
	bool _showDifficulty = false;
	bool _showDifferenceInHeight = false;
	bool _showDuration = false;
	bool _showBrief = false;
	bool _showDescription = false;
	bool _preloadButtonEnabled = false;
	bool _showRouteButton = false;
	bool _showGallery = false;
	bool _showMenuButton = false;	
	
	CVImage _preloadIcon;
	CVImage _preloadIconHighlighted;
	string _formattedDistance;
	string _areaAndDistanceFromUser;
	string _description;
	string _preloadButtonText;
	string _routeButtonText;
	string _creditsButtonText;
	string _encyclopediaButtonText;
	AttributedString _formattedAuthorName;
	IReadOnlyList<CVImage> _gallery;
	#endregion
	
	#region Construction	
	
	/// <summary>
	/// The Setup calls run in a fixed order: the router is resolved first, and
	/// CircuitDesignViewModel is set before any gallery or menu command can navigate with it.
	/// cachedObs is checked but only consumed later, by SetupPreloadButton.
	/// </summary>
	public CircuitDiscoveryViewModel (Circuit circuit, 
                                      ReactiveCommand preloadCommand, 
                                      ReactiveCommand creditsCommand, 
	                                  IObservable<bool> cachedObs, 	
	                                 CircuitDesignViewModel circuitDesignViewModel,
	                                 IObservable<CVLocation> userPositionObs = null, 
	                                 ITourRouter router = null)	{
		// ThrowIfNull returns its argument, which lets the check and the assignment share one
		// line.
		this._circuit = circuit.ThrowIfNull("circuit");
		cachedObs.ThrowIfNull("cachedObs");								
		Title = @"discover".Translate();
		
		SetupRouter(router);
		SetupGeolocator();
		
		SetupCircuitDesignViewModel(circuitDesignViewModel);
		SetupFormattedAuthor(_circuit.Author);	
		SetupFormattedDistanceAndLocomotionImages(_circuit.Distance);
		SetupAreaAndDistanceFromUser(_circuit.Area, userPositionObs);
		SetupCircuitMetaInfo();		
		SetupPreloadButton(preloadCommand, cachedObs);		
		SetupDescription(_circuit.Description);
		SetupGallery();
		SetupRouteButton();
		SetupMenuButtons(creditsCommand);	
		SetupLogoUrl(_circuit.LogoUrl);
				
		// ShowBrief is set to true no matter what Chapo holds.
		ShowBrief = true;
	}
	
	#endregion	
	
	#region Exposing

    #region Exposing - Anything *CD
    public CircuitDesignViewModel CircuitDesignViewModel { get; protected set; }
    #endregion

    #region Exposing - Colors
	public CVColor TitleColor { get { return CVColor.BlackColor; } }
	public CVColor TitleBackgroundColor { get { return _circuit.BackgroundColor2; } }	
	public CVColor AuthorColor { get { return CVColor.BlackColor; } }
	public CVColor DistanceTextColor { get { return _circuit.ForegroundColor; } }	
	public CVColor ThemeTextColor { get { return _circuit.BackgroundColor; } }	
	public CVColor AreaAndDistanceFromUserColor { get { return CVColor.BlackColor; } }	
	public CVColor DifficultyColor { get { return CVColor.BlackColor; } }	
	public CVColor DifferenceInHeightColor { get { return CVColor.BlackColor; } }	
	public CVColor DifferenceInHeightValueColor { get { return CVColor.BlackColor; } }
	public CVColor DurationColor { get { return CVColor.BlackColor; } }	
	public CVColor DurationValueColor { get { return CVColor.BlackColor; } }	
	public CVColor PavedPercentColor { get { return CVColor.BlackColor; } }	
	public CVColor PavedPercentValueColor { get { return CVColor.BlackColor; } }
	public CVColor BriefColor { get { return CVColor.BlackColor; } }	
	public CVColor BandeauBackgroundColor { get { return _circuit.BackgroundColor; } }
	public CVColor PreloadButtonTextColor { get { return _circuit.ForegroundColor; } }	
	/// <summary>
	/// The pressed state is the same foreground color at half alpha.
	/// </summary>
	public CVColor PreloadButtonHighlightedTextColor { get { return PreloadButtonTextColor.ColorWithAlpha(0.5f); } }
	public CVColor RouteButtonTextColor { get { return _circuit.ForegroundColor; } }
   	#endregion
	
	#region Exposing - Images
	public CVImage ArrowImage { get; protected set; }	
	public CVImage LocomotionModeImage { get; protected set; }	
	public CVImage FlagImage { get; protected set; }	
	public CVImage DifficultyImage { get; protected set; }		
	public CVImage RouteIcon { get; protected set; }	
	public CVImage MenuIcon { get; private set; }	
	
	/* Bandeau button */
	public CVImage PreloadIcon { 
		get { return _preloadIcon; } 
		private set { this.RaiseAndSetIfChanged (ref _preloadIcon, value); }
	}		
	public CVImage PreloadIconHighlighted { 
		get { return _preloadIconHighlighted; } 
		private set { this.RaiseAndSetIfChanged (ref _preloadIconHighlighted, value); }
	}
	#endregion
	
	#region Exposing - Show values
    /// <summary>
    /// A plain auto-property with no change notification, set only during construction.
    /// </summary>
    public bool ShowPavedPercent { get; protected set; }
	public bool ShowAuthor { get { return _showAuthor; } set { this.RaiseAndSetIfChanged(ref _showAuthor, value); } }
	public bool ShowLocomotionDistanceAndTheme { get { return _showLocomotionDistanceAndTheme; } set { this.RaiseAndSetIfChanged(ref _showLocomotionDistanceAndTheme, value); } }
	public bool ShowAreaAndDistanceFromUser { get { return _showAreaAndDistanceFromUser; } set { this.RaiseAndSetIfChanged(ref _showAreaAndDistanceFromUser, value); } }
	public bool ShowDifficulty { get { return _showDifficulty; } set { this.RaiseAndSetIfChanged(ref _showDifficulty, value); } }
	public bool ShowDifferenceInHeight { get { return _showDifferenceInHeight; } set { this.RaiseAndSetIfChanged(ref _showDifferenceInHeight, value); } }
	public bool ShowDuration { get { return _showDuration; } set { this.RaiseAndSetIfChanged(ref _showDuration, value); } }		
	public bool ShowBrief { get { return _showBrief; } set { this.RaiseAndSetIfChanged(ref _showBrief, value); } }
	public bool ShowDescription { get { return _showDescription; } set { this.RaiseAndSetIfChanged(ref _showDescription, value); } }	
	
	public bool ShowGallery {  get { return _showGallery; } set { this.RaiseAndSetIfChanged(ref _showGallery, value); } }
	
	public bool ShowRouteButton { get {  return _showRouteButton; } protected set { this.RaiseAndSetIfChanged(ref _showRouteButton, value); } }
	
	public bool PreloadButtonEnabled { get { return _preloadButtonEnabled; } set { this.RaiseAndSetIfChanged (ref _preloadButtonEnabled, value); } }
	public bool ShowMenuButton { get { return _showMenuButton; } private set { this.RaiseAndSetIfChanged(ref _showMenuButton, value); } }
	#endregion

    #region Exposing - Content
    /// <summary>
    /// ToUpper() uses the current culture.
    /// </summary>
    public string CircuitTitle { get { return _circuit.Title.ToUpper(); } }    
	public string Theme { get { return _circuit.Theme; } }	
	/// <summary>
	/// The brief text comes from the circuit's Chapo field.
	/// </summary>
	public string Brief { get { return _circuit.Chapo; } }	
	public string DifficultyLabel { get; protected set; }	
	public string DifferenceInHeightLabel { get; protected set; }	
	public string DifferenceInHeightValue { get; protected set; }	
	public string DurationLabel { get; protected set; }	
	public string DurationValue { get; protected set; }

    public string PavedPercentLabel { get; protected set; }
    public string PavedPercentValue { get; protected set; }

    public string LogoUrl { get; private set; }

	public string Area { get; private set; }	
	public string FormattedDistance {
		get { return _formattedDistance; }
		protected set { this.RaiseAndSetIfChanged(ref _formattedDistance, value); }
	}		
	public string AreaAndDistanceFromUser {
		get { return _areaAndDistanceFromUser; }
		protected set { this.RaiseAndSetIfChanged(ref _areaAndDistanceFromUser, value); }
	}				   
	public string Description {
		get { return _description; }
		protected set { this.RaiseAndSetIfChanged(ref _description, value); }
	}	
	public string PreloadButtonText {
		get { return _preloadButtonText; }
		set { this.RaiseAndSetIfChanged(ref _preloadButtonText, value); }
	}	
	public string RouteButtonText {
        get { return _routeButtonText; }
        private set { this.RaiseAndSetIfChanged(ref _routeButtonText, value); }
    }
	#endregion
	
	#region Exposing - commands
	public ReactiveCommand PreloadCommand { get; protected set; }
	public ReactiveCommand RouteCommand { get; internal set; }
	public ReactiveCommand CreditsCommand { get; protected set; }
	public ReactiveCommand SelectGalleryImageAtIndexCommand { get; protected set; }
	public ReactiveCommand SelectGalleryImageCommand { get; protected set; }
	#endregion
	
	#region Exposing - Content
	public int Difficulty { get; protected set; }		
	public AttributedString FormattedAuthorName {
		get { return _formattedAuthorName; } 
		protected set { this.RaiseAndSetIfChanged(ref _formattedAuthorName, value); }
	}		
	public IReadOnlyList<CVImage> Gallery {
		get { return _gallery; }
		protected set { this.RaiseAndSetIfChanged(ref _gallery, value); }
	}	
	public IReadOnlyList<ButtonViewModel> MenuButtons { get; private set; }	
	#endregion	
	#endregion
	#region Use Cases
    public void SetShowRouteButtonObs(IObservable<bool> showRouteButtonObs)
    {
        ShowRouteButton = true;
    }	
	#endregion
	
	/// <summary>
	/// The base is disposed first. The field is then nulled, so a second Dispose call skips the
	/// block.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		if (_showRouteButtonDisposable != null) {
			_showRouteButtonDisposable.Dispose();
			_showRouteButtonDisposable = null;
		}
	}
	
	#region Setups
	void SetupRouter(ITourRouter router)
	{
		// A router passed to the constructor wins; otherwise one is taken from the DI container.
		_router = router ?? DI.GetService<ITourRouter>();
		_router.ThrowIfNull("router");
	}
    void SetupGeolocator()
    {
        _geolocator = DI.GetService<ICVGeolocator>();
    }
	void SetupCircuitDesignViewModel(CircuitDesignViewModel circuitDesignViewModel)
	{
		// When no design view model is passed in, one is built from the same circuit.
		this.CircuitDesignViewModel = circuitDesignViewModel ?? new CircuitDesignViewModel(_circuit);
	}
	void SetupFormattedAuthor(Author author)
	{
		// ShowAuthor is also the guard below: with a null author, FormattedAuthorName is left
		// unset.
		ShowAuthor = author != null;

		if (ShowAuthor) {
			string auth = string.Format(@"by_author:{0}".Translate(), author.Name);
			// The author name is located inside the translated sentence so only the name is bold.
			// If the translation is "by {0}", the bold range covers only the part after "by ".
			CVRange rangeOfAuthor = auth.RangeOfText(author.Name, StringComparison.CurrentCulture);
			
			var attributedAuth = new AttributedString(auth, null);			
			attributedAuth.AddAttributes( //author name
			                             new StringAttributes {  Bold = true },
			                             rangeOfAuthor);
			
			FormattedAuthorName = attributedAuth;
		}
	}
	void SetupFormattedDistanceAndLocomotionImages(int? distance)
	{
	    // A null distance gives an empty string, yet the locomotion, distance and theme row is
	    // still shown.
	    FormattedDistance = distance == null ? "" : CVDistanceFormatter.DefaultMetricFormatter.StringFromDistance(distance.Value);
        LocomotionModeImage = EnDurResources.Images.GetLocomotionImage(_circuit.LocomotionMode).CreateTintedImageWithColor(_circuit.ForegroundColor);
        ArrowImage = EnDurResources.Images.CircuitLocomotionArrowImage.CreateTintedImageWithColor(_circuit.BackgroundColor);
        
		ShowLocomotionDistanceAndTheme = true;
	}		
	/// <summary>
	/// Each optional row has its label set even when the row is hidden; only the value and its Show
	/// flag depend on the data.
	/// </summary>
	void SetupCircuitMetaInfo()
	{
		ShowDifficulty = true;
		DifficultyLabel = @"Difficulty :".Translate();
		Difficulty = _circuit.Difficulty;
		DifficultyImage = EnDurResources.Images.GetCircuitDifficultyImage(_circuit.Difficulty);
		
		DifferenceInHeightLabel = @"Difference in height :".Translate();
		// A null height hides the row and leaves DifferenceInHeightValue unset.
		if (_circuit.DifferenceInHeight != null) {
			ShowDifferenceInHeight = true;
			DifferenceInHeightValue = CVDistanceFormatter.DefaultMetricFormatter.StringFromDistance(_circuit.DifferenceInHeight.Value);
		} else
			ShowDifferenceInHeight = false;
		
		DurationLabel = @"Duration :".Translate();
		// Duration is read as minutes: 90 becomes a TimeSpan of 1 h 30 min before formatting, and
		// 0 or less hides the row.
		if (_circuit.Duration > 0) {
			ShowDuration = true;
			var ts = TimeSpan.FromMinutes(_circuit.Duration);			
			DurationValue = ts.ToStringAbbreviatedFrench();	
		}  else 
			ShowDuration = false;

        PavedPercentLabel = @"circuits.detail.discovery.paved_percent_label".Translate();
        if (_circuit.PavedPercent != null) { 
            ShowPavedPercent = true;
            // For example, a PavedPercent of 75 is shown as "75 %".
            PavedPercentValue = string.Format("{0} %", _circuit.PavedPercent.Value);			
        } else
            ShowPavedPercent = false;
	}	
	void SetupDescription(string description)
	{
		// Blank or whitespace-only descriptions are stored as "" rather than null, and hidden.
		if (String.IsNullOrWhiteSpace(description)) {
			Description = "";
			ShowDescription = false;
		} else {
			// The wrapped page comes from whichever IHtmlWrapper HtmlHelper resolves.
			Description = HtmlHelper.WrapHtmlForMobile(description);
			ShowDescription = true;			
		}		
	}
	void SetupPreloadButton(ReactiveCommand preloadCommand, IObservable<bool> cachedObs)
	{
		PreloadCommand = preloadCommand;
		
		// The button stays disabled until cachedObs first emits. Each value resets the text,
		// enables the button, and rebuilds both icons from the same base icon, the highlighted one
		// at 0.2 alpha.
		RegisterDisposable(cachedObs.Subscribe(cached => {
			PreloadButtonText = cached ? "circuit.discovery.preload_button.title_when_circuit_preloaded".Translate()
				: "circuit.discovery.preload_button.title_when_circuit_not_preloaded".Translate();
			PreloadButtonEnabled = true;
			
			CVImage icon = cached ? EnDurResources.Images.CircuitRemovePreloadDataButtonIcon : EnDurResources.Images.CircuitPreloadButtonIcon;

			PreloadIcon = icon.CreateTintedImageWithColor(_circuit.ForegroundColor);
			PreloadIconHighlighted = icon.CreateTintedImageWithColor(_circuit.ForegroundColor.ColorWithAlpha(0.2f));
			
		}));
	}
	void SetupAreaAndDistanceFromUser(string area, IObservable<CVLocation> userPositionObs)
	{
		// The area alone until the user's position is known, then the area and the distance to the
		// circuit, formatted like the circuits list's distances.
		Area = area;
		// Before any position arrives, the text is the area alone, or "" when the area is null.
		AreaAndDistanceFromUser = area ?? "";
		// A distance is only computed when a position stream exists and the circuit has a valid
		// coordinate.
		var showDistance = userPositionObs != null && _circuit.Coordinate.IsValid;
		// The row shows if there is an area or if a distance will follow, even while the text is
		// still empty.
		ShowAreaAndDistanceFromUser = !String.IsNullOrWhiteSpace(area) || showDistance;
		if (showDistance) {
			// Null locations are skipped, and each new location recomputes the whole string from
			// the original area.
			RegisterDisposable(userPositionObs.WhereNotNull().Subscribe(location => {
				var distance = CVDistanceFormatter.DefaultMetricWithPrepositionFormatter.StringFromDistance(_circuit.DistanceFromLocation(location));
				// With a null area, string.Format inserts "" and the result starts with a space,
				// which Trim removes so only the distance remains.
				AreaAndDistanceFromUser = string.Format("{0} {1}", area, distance).Trim();
			}));
		}
	}
    void SetupLogoUrl(string logoUrl)
    {
        LogoUrl = logoUrl;
    }		
	void SetupRouteButton()
	{
		CVImage routeIcon = EnDurResources.Images.CircuitRouteButtonIcon;			
		RouteIcon = routeIcon.CreateTintedImageWithColor(_circuit.ForegroundColor);
	}
    /// <summary>
    /// The source falls through in order: the gallery URLs first, then the single thumbnail, else
    /// the gallery is hidden.
    /// </summary>
    void SetupGallery()
    {
        ShowGallery = true;
        var galleryURLs = _circuit.Gallery;

        if (galleryURLs != null && galleryURLs.Count > 0)
        {
            // Each URL becomes a web image in list order; new Uri throws UriFormatException on a
            // malformed URL.
            Gallery = galleryURLs.Select((url) => CVImage.FromWeb(new Uri(url))).ToList();
        }
        else if (!string.IsNullOrWhiteSpace(_circuit.ThumbnailUrl))
        {
            var image = CVImage.FromWeb(new Uri(_circuit.ThumbnailUrl));
            Gallery = new List<CVImage> { image };
        }
        else
        {
            // In this branch Gallery keeps its default null.
            ShowGallery = false;
        }

        // Both selection commands are created even when the gallery is hidden.
        SelectGalleryImageCommand = new ReactiveCommand();
        RegisterDisposable(SelectGalleryImageCommand);

        // Parameters that are not CVImage are dropped silently; the others navigate with the
        // design view model and true.
        RegisterDisposable(SelectGalleryImageCommand.Where(x => x is CVImage).Cast<CVImage>().Subscribe((image) =>
        {
            _router.NavigateToCircuitGalleryImage(CircuitDesignViewModel, image, true);
        }));

        // Integer parameters pass through WhereIndexIsValidForList against Gallery before
        // Gallery[index] is read. For example, index 2 picks Gallery[2] and forwards it to
        // SelectGalleryImageCommand.
        SelectGalleryImageAtIndexCommand = new ReactiveCommand();
        RegisterDisposable(SelectGalleryImageAtIndexCommand);

        // A little functional programming magic for lunch!
        RegisterDisposable(SelectGalleryImageAtIndexCommand
            .Where(x => x is Int32)
            .Cast<int>()
            .WhereIndexIsValidForList(this, self => self.Gallery)
			.Select((index) => Gallery[index])
            .Subscribe((image) =>{
               // Re-executing the image command keeps a single navigation path for both selection
               // styles.
               SelectGalleryImageCommand.Execute(image);
        }));
    }
	void SetupMenuButtons(ICommand creditsCommand)
	{
		// Buttons are added in a fixed order, encyclopedia first and then credits.
		bool viewEncyclopedia = (_circuit.HasEncyclopedia);
		bool viewCredits = !String.IsNullOrEmpty(_circuit.Credits);
	
		var menuButtons = new List<ButtonViewModel>();
		
		// The folder query runs each time the button is invoked, not at setup. FirstOrDefault
		// yields null when no folder has this circuit's Id.
		if (viewEncyclopedia)
			menuButtons.Add(new ButtonViewModel(@"encyclopedia".Translate(), EnDurResources.Images.CircuitEncyclopediaButtonIcon, (_) => _router.NavigateToEncyclopediaFolder(new EncyclopediaFolderViewModel(ActiveModel<EncyclopediaFolder>.Where(x => x.CircuitId == _circuit.Id).FirstOrDefault(), _circuit.BackgroundColor, _circuit.ForegroundColor, this.CircuitDesignViewModel, null), NavigationContext.Default)));
		if (viewCredits)
			menuButtons.Add(new ButtonViewModel(@"credits".Translate(), EnDurResources.Images.CircuitCreditsButtonIcon, creditsCommand));
			
		MenuButtons = menuButtons;
		// The menu button is hidden when neither entry qualifies.
		ShowMenuButton = MenuButtons.Any ();
		MenuIcon = EnDurResources.Images.CircuitDiscoveryMenuIcon;
	}		
	#endregion
}

/// <summary>
/// Holds every registered subscription or command in one CompositeDisposable, so disposing the view
/// model releases them together.
/// </summary>
public abstract class DisposableViewModel : ReactiveObject, IDisposable
{
    private System.Reactive.Disposables.CompositeDisposable _d = null;

    public DisposableViewModel()
    {
        _d = new System.Reactive.Disposables.CompositeDisposable();
    }

    /// <summary>
    /// Only valid before Dispose; afterwards _d is null and this call throws
    /// NullReferenceException.
    /// </summary>
    protected void RegisterDisposable(IDisposable s)
    {
        _d.Add(s);
    }

    /// <summary>
    /// Nulling _d after disposing makes repeated Dispose calls do nothing.
    /// </summary>
    public virtual void Dispose()
    {
        if (_d != null)
        {
            _d.Dispose();
            _d = null;
        }
    }
}
}
