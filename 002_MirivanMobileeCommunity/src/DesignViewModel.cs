/*
 * Holds a display theme (colors, font names, image paths and home-screen layout values) as
 * ReactiveUI properties, most paired with an observable that emits the current value and each
 * later change. The constructor resolves a router, falling back to the DI container, and creates
 * three localized image view models. UpdateWithAppResources then fills every property from an
 * AppResources object. Each color string is taken from a new-style field or, when that is null,
 * from a compatibility field, and is parsed as ARGB or RGB hex depending on its length. When the
 * home header or home footer image's command runs, its link goes through HandleLinkClicked, which
 * navigates only to absolute URIs that the router accepts.
 */
using System;
using System.Reactive.Linq;
using ActiveRecord.Mobile;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using System.Reactive;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Most properties follow one pattern: a backing field, a virtual property whose setter
	/// notifies only when the value changes, and a matching "Obs" property built with WhenAnyValue.
	/// The properties under "Design stuff" are plain auto-properties and raise no notifications.
	/// </summary>
	public class DesignViewModel : ReactiveObject, IDesignViewModel
	{
		/// <summary>
		/// Assigned once in the constructor and checked for null there, so HandleLinkClicked can
		/// use it without its own null check.
		/// </summary>
		private IECommunityRouter _router;

		/// <summary>
		/// The router must be set up before anything that navigates. The image view models are
		/// created here so that UpdateWithAppResources can call methods on them right away.
		/// languagesViewModel is passed through unchanged, null included.
		/// </summary>
		public DesignViewModel(IECommunityRouter router = null, ILanguagesViewModel languagesViewModel = null)
		{
			SetupRouter(router);
			SetupBlankImageViewModels(languagesViewModel);
		}

		private void SetupRouter(IECommunityRouter router)
		{
			// An explicit router wins. Otherwise the DI container is asked. If neither yields one,
			// construction fails with ArgumentNullException, so an instance never holds a null
			// router.
			_router = router ?? DI.GetService<IECommunityRouter>();
			if(_router == null)
				throw new ArgumentNullException("router");
		}

		private void SetupBlankImageViewModels(ILanguagesViewModel languagesViewModel)
		{
			// Each image slot gets its own instance sharing the same languagesViewModel.
			// UpdateWithAppResources later gives each one a file path, and the two home images
			// also get a click action.
			HomeHeaderImageViewModel = new LocalizedTriggerableImageViewModel(languagesViewModel);
			HomeFooterImageViewModel = new LocalizedTriggerableImageViewModel(languagesViewModel);
			MenuHeaderImageViewModel = new LocalizedTriggerableImageViewModel(languagesViewModel);
		}

		/// <summary>
		/// Blank or null links are ignored, and so is any other text that is not an absolute URI.
		/// Navigation is attempted only when the router accepts the URI.
		/// </summary>
		private void HandleLinkClicked(string link)
		{
			// Whitespace-only text such as "   " is rejected here before URI parsing.
			if(!string.IsNullOrWhiteSpace(link))
			{
				Uri uri;
				if (!Uri.TryCreate(link, UriKind.Absolute, out uri))
					return;
				if(_router.CanNavigateToUri(uri))
				{
					// Only the URI varies; the other arguments are fixed for every link click from
					// the home header and footer images.
					_router.NavigateToUri(uri, true, null, false, true);
				}
			}
		}

		#region Properties

		// Design stuff
		public CVColor HomeCarouselTextColor { get; set; }
		/// <summary>
		/// These design values and the ones below up to Font are plain auto-properties.
		/// UpdateWithAppResources assigns them, but nothing is notified, so a view must read them
		/// again after an update to see new values.
		/// </summary>
		public CVColor HomeCarouselBackgroundColor { get; set; }
		public CVColor HomeCarouselBubbleForegroundColor { get; set; }
		public CVColor HomeCarouselBubbleBackgroundColor { get; set; }
		public CVColor NavigationBarBackgroundColor { get; set; }
		public CVColor NavigationBarTextColor { get; set; }
		public string Font { get; set; }
		// END: Design stuff

		private CVColor _appBackgroundColor;
		/// <summary>
		/// The pattern repeats for each property below. RaiseAndSetIfChanged stores the value and
		/// raises a change notification only when the new value differs from the stored one.
		/// Setting the same color twice therefore notifies once.
		/// </summary>
		public virtual CVColor AppBackgroundColor
		{
			get { return _appBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _appBackgroundColor, value); }
		}
		public IObservable<CVColor> AppBackgroundColorObs
		{
			// A new observable is built on each get. Every subscriber first receives the current
			// value and then each later change.
			get { return this.WhenAnyValue(self => self.AppBackgroundColor); }
		}

		private string _appFontName;
		public virtual string AppFontName
		{
			get { return _appFontName; }
			set { this.RaiseAndSetIfChanged(ref _appFontName, value); }
		}
		public IObservable<string> AppFontNameObs
		{
			get { return this.WhenAnyValue(self => self.AppFontName); }
		}

		/// <summary>
		/// UpdateWithAppResources copies AppResources.AppCellDistanceBackgroundFilePath into this
		/// property. It also copies the same value into ItemDistanceBackgroundFilePath, so both
		/// observables emit the same path.
		/// </summary>
		private string _appCellDistanceBackgroundFilePath;
		public virtual string AppCellDistanceBackgroundFilePath
		{
			get { return _appCellDistanceBackgroundFilePath; }
			set { this.RaiseAndSetIfChanged(ref _appCellDistanceBackgroundFilePath, value); }
		}
		public IObservable<string> AppCellDistanceBackgroundFilePathObs
		{
			get { return this.WhenAnyValue(self => self.AppCellDistanceBackgroundFilePath); }
		}

		private CVColor _appEvenCellBackgroundColor;
		public virtual CVColor AppEvenCellBackgroundColor
		{
			get { return _appEvenCellBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _appEvenCellBackgroundColor, value); }
		}
		public IObservable<CVColor> AppEvenCellBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.AppEvenCellBackgroundColor); }
		}

		private CVColor _appOddCellBackgroundColor;
		public virtual CVColor AppOddCellBackgroundColor
		{
			get { return _appOddCellBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _appOddCellBackgroundColor, value); }
		}
		public IObservable<CVColor> AppOddCellBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.AppOddCellBackgroundColor); }
		}

		private CVColor _appEvenCellTextColor;
		public virtual CVColor AppEvenCellTextColor
		{
			get { return _appEvenCellTextColor; }
			set { this.RaiseAndSetIfChanged(ref _appEvenCellTextColor, value); }
		}
		public IObservable<CVColor> AppEvenCellTextColorObs
		{
			get { return this.WhenAnyValue(self => self.AppEvenCellTextColor); }
		}

		private CVColor _appOddCellTextColor;
		public virtual CVColor AppOddCellTextColor
		{
			get { return _appOddCellTextColor; }
			set { this.RaiseAndSetIfChanged(ref _appOddCellTextColor, value); }
		}
		public IObservable<CVColor> AppOddCellTextColorObs
		{
			get { return this.WhenAnyValue(self => self.AppOddCellTextColor); }
		}

		private CVColor _listEvenCellBackgroundColor;
		public virtual CVColor ListEvenCellBackgroundColor
		{
			get { return _listEvenCellBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _listEvenCellBackgroundColor, value); }
		}
		public IObservable<CVColor> ListEvenCellBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.ListEvenCellBackgroundColor); }
		}

		private CVColor _listOddCellBackgroundColor;
		public virtual CVColor ListOddCellBackgroundColor
		{
			get { return _listOddCellBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _listOddCellBackgroundColor, value); }
		}
		public IObservable<CVColor> ListOddCellBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.ListOddCellBackgroundColor); }
		}

		private CVColor _listEvenCellTextColor;
		public virtual CVColor ListEvenCellTextColor
		{
			get { return _listEvenCellTextColor; }
			set { this.RaiseAndSetIfChanged(ref _listEvenCellTextColor, value); }
		}
		public IObservable<CVColor> ListEvenCellTextColorObs
		{
			get { return this.WhenAnyValue(self => self.ListEvenCellTextColor); }
		}

		private CVColor _listOddCellTextColor;
		public virtual CVColor ListOddCellTextColor
		{
			get { return _listOddCellTextColor; }
			set { this.RaiseAndSetIfChanged(ref _listOddCellTextColor, value); }
		}
		public IObservable<CVColor> ListOddCellTextColorObs
		{
			get { return this.WhenAnyValue(self => self.ListOddCellTextColor); }
		}

		private CVColor _listBackgroundColor;
		public virtual CVColor ListBackgroundColor
		{
			get { return _listBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _listBackgroundColor, value); }
		}
		public IObservable<CVColor> ListBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.ListBackgroundColor); }
		}

		private CVColor _filterBackgroundColor;
		public virtual CVColor FilterBackgroundColor
		{
			get { return _filterBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _filterBackgroundColor, value); }
		}
		public IObservable<CVColor> FilterBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.FilterBackgroundColor); }
		}

		private CVColor _filterHeaderTextColor;
		public virtual CVColor FilterHeaderTextColor
		{
			get { return _filterHeaderTextColor; }
			set { this.RaiseAndSetIfChanged(ref _filterHeaderTextColor, value); }
		}
		public IObservable<CVColor> FilterHeaderTextColorObs
		{
			get { return this.WhenAnyValue(self => self.FilterHeaderTextColor); }
		}

		private CVColor _filterSectionBackgroundColor;
		public virtual CVColor FilterSectionBackgroundColor
		{
			get { return _filterSectionBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _filterSectionBackgroundColor, value); }
		}
		public IObservable<CVColor> FilterSectionBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.FilterSectionBackgroundColor); }
		}

		private CVColor _filterSectionTextColor;
		public virtual CVColor FilterSectionTextColor
		{
			get { return _filterSectionTextColor; }
			set { this.RaiseAndSetIfChanged(ref _filterSectionTextColor, value); }
		}
		public IObservable<CVColor> FilterSectionTextColorObs
		{
			get { return this.WhenAnyValue(self => self.FilterSectionTextColor); }
		}

		private CVColor _filterOptionsTextColor;
		public virtual CVColor FilterOptionsTextColor
		{
			get { return _filterOptionsTextColor; }
			set { this.RaiseAndSetIfChanged(ref _filterOptionsTextColor, value); }
		}
		public IObservable<CVColor> FilterOptionsTextColorObs
		{
			get { return this.WhenAnyValue(self => self.FilterOptionsTextColor); }
		}

		private CVColor _filterButtonsTextColor;
		public virtual CVColor FilterButtonsTextColor
		{
			get { return _filterButtonsTextColor; }
			set { this.RaiseAndSetIfChanged(ref _filterButtonsTextColor, value); }
		}
		public IObservable<CVColor> FilterButtonsTextColorObs
		{
			get { return this.WhenAnyValue(self => self.FilterButtonsTextColor); }
		}

		private CVColor _filterButtonsBackgroundColor;
		public virtual CVColor FilterButtonsBackgroundColor
		{
			get { return _filterButtonsBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _filterButtonsBackgroundColor, value); }
		}
		public IObservable<CVColor> FilterButtonsBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.FilterButtonsBackgroundColor); }
		}

		private CVColor _itemMoreInfoButtonBackgroundColor;
		public virtual CVColor ItemMoreInfoButtonBackgroundColor
		{
			get { return _itemMoreInfoButtonBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _itemMoreInfoButtonBackgroundColor, value); }
		}
		public IObservable<CVColor> ItemMoreInfoButtonBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.ItemMoreInfoButtonBackgroundColor); }
		}

		private CVColor _itemMoreInfoButtonTextColor;
		public virtual CVColor ItemMoreInfoButtonTextColor
		{
			get { return _itemMoreInfoButtonTextColor; }
			set { this.RaiseAndSetIfChanged(ref _itemMoreInfoButtonTextColor, value); }
		}
		public IObservable<CVColor> ItemMoreInfoButtonTextColorObs
		{
			get { return this.WhenAnyValue(self => self.ItemMoreInfoButtonTextColor); }
		}

		private CVColor _itemActionsSeparatorColor;
		public virtual CVColor ItemActionsSeparatorColor
		{
			get { return _itemActionsSeparatorColor; }
			set { this.RaiseAndSetIfChanged(ref _itemActionsSeparatorColor, value); }
		}
		public IObservable<CVColor> ItemActionsSeparatorColorObs
		{
			get { return this.WhenAnyValue(self => self.ItemActionsSeparatorColor); }
		}

		private CVColor _itemActionsBackgroundColor;
		public virtual CVColor ItemActionsBackgroundColor
		{
			get { return _itemActionsBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _itemActionsBackgroundColor, value); }
		}
		public IObservable<CVColor> ItemActionsBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.ItemActionsBackgroundColor); }
		}

		private CVColor _itemActionsTextColor;
		public virtual CVColor ItemActionsTextColor
		{
			get { return _itemActionsTextColor; }
			set { this.RaiseAndSetIfChanged(ref _itemActionsTextColor, value); }
		}
		public IObservable<CVColor> ItemActionsTextColorObs
		{
			get { return this.WhenAnyValue(self => self.ItemActionsTextColor); }
		}

		private CVColor _itemActionsImageColor;
		public virtual CVColor ItemActionsImageColor
		{
			get { return _itemActionsImageColor; }
			set { this.RaiseAndSetIfChanged(ref _itemActionsImageColor, value); }
		}
		public IObservable<CVColor> ItemActionsImageColorObs
		{
			get { return this.WhenAnyValue(self => self.ItemActionsImageColor); }
		}

		private CVColor _menuBackgroundColor;
		public virtual CVColor MenuBackgroundColor
		{
			get { return _menuBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _menuBackgroundColor, value); }
		}
		public IObservable<CVColor> MenuBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.MenuBackgroundColor); }
		}

		private CVColor _menuEvenCellBackgroundColor;
		public virtual CVColor MenuEvenCellBackgroundColor
		{
			get { return _menuEvenCellBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _menuEvenCellBackgroundColor, value); }
		}
		public IObservable<CVColor> MenuEvenCellBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.MenuEvenCellBackgroundColor); }
		}

		private CVColor _menuEvenCellTextColor;
		public virtual CVColor MenuEvenCellTextColor
		{
			get { return _menuEvenCellTextColor; }
			set { this.RaiseAndSetIfChanged(ref _menuEvenCellTextColor, value); }
		}
		public IObservable<CVColor> MenuEvenCellTextColorObs
		{
			get { return this.WhenAnyValue(self => self.MenuEvenCellTextColor); }
		}

		private CVColor _menuOddCellBackgroundColor;
		public virtual CVColor MenuOddCellBackgroundColor
		{
			get { return _menuOddCellBackgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _menuOddCellBackgroundColor, value); }
		}
		public IObservable<CVColor> MenuOddCellBackgroundColorObs
		{
			get { return this.WhenAnyValue(self => self.MenuOddCellBackgroundColor); }
		}

		private CVColor _menuOddCellTextColor;
		public virtual CVColor MenuOddCellTextColor
		{
			get { return _menuOddCellTextColor; }
			set { this.RaiseAndSetIfChanged(ref _menuOddCellTextColor, value); }
		}
		public IObservable<CVColor> MenuOddCellTextColorObs
		{
			get { return this.WhenAnyValue(self => self.MenuOddCellTextColor); }
		}

		/// <summary>
		/// Copied unchanged from AppResources.HomeMosaicColumns. Unlike HomeMosaicRatio, a zero
		/// here is kept and not replaced by a default.
		/// </summary>
		private int _homeNumberOfColumns;
		public virtual int HomeNumberOfColumns
		{
			get { return _homeNumberOfColumns; }
			set { this.RaiseAndSetIfChanged(ref _homeNumberOfColumns, value); }
		}

		/// <summary>
		/// A zero from AppResources is replaced with CVAppSettings.Home.DefaultMosaicRatio. Any
		/// other value, negative ones included, is kept.
		/// </summary>
		private double _homeMosaicRatio;
		public virtual double HomeMosaicRatio
		{
			get { return _homeMosaicRatio; }
			set { this.RaiseAndSetIfChanged(ref _homeMosaicRatio, value); }
		}

		/// <summary>
		/// The column and ratio observables are declared after both properties, but they work the
		/// same way as the others.
		/// </summary>
		public IObservable<int> HomeNumberOfColumnsObs
		{
			get { return this.WhenAnyValue(self => self.HomeNumberOfColumns); }
		}

		public IObservable<double> HomeMosaicRatioObs
		{
			get { return this.WhenAnyValue(self => self.HomeMosaicRatio); }
		}

		private DisplayMode _homeServicesDisplayMode;
		public virtual DisplayMode HomeServicesDisplayMode
		{
			get { return _homeServicesDisplayMode; }
			set { this.RaiseAndSetIfChanged(ref _homeServicesDisplayMode, value); }
		}

		public IObservable<DisplayMode> HomeServicesDisplayModeObs
		{
			get { return this.WhenAnyValue(self => self.HomeServicesDisplayMode); }
		}

		/// <summary>
		/// Created in the constructor. If a caller replaces it with null, UpdateWithAppResources
		/// will throw when it calls SetImageFilePathWithoutExtension on it.
		/// </summary>
		private LocalizedTriggerableImageViewModel _homeHeaderImageViewModel;
		public virtual LocalizedTriggerableImageViewModel HomeHeaderImageViewModel
		{
			get { return _homeHeaderImageViewModel; }
			set { this.RaiseAndSetIfChanged(ref _homeHeaderImageViewModel, value); }
		}

		public IObservable<LocalizedTriggerableImageViewModel> HomeHeaderImageViewModelObs
		{
			get { return this.WhenAnyValue(self => self.HomeHeaderImageViewModel); }
		}

		private LocalizedTriggerableImageViewModel _homeFooterImageViewModel;
		public virtual LocalizedTriggerableImageViewModel HomeFooterImageViewModel
		{
			get { return _homeFooterImageViewModel; }
			set { this.RaiseAndSetIfChanged(ref _homeFooterImageViewModel, value); }
		}

		public IObservable<LocalizedTriggerableImageViewModel> HomeFooterImageViewModelObs
		{
			get { return this.WhenAnyValue(self => self.HomeFooterImageViewModel); }
		}

		private string _homeNewsServiceId;
		public virtual string HomeNewsServiceId
		{
			get { return _homeNewsServiceId; }
			set { this.RaiseAndSetIfChanged(ref _homeNewsServiceId, value); }
		}

		public IObservable<string> HomeNewsServiceIdObs
		{
			get { return this.WhenAnyValue(self => self.HomeNewsServiceId); }
		}

		/// <summary>
		/// Unlike the home header and footer images, the menu header image gets a file path during
		/// the update but no click action.
		/// </summary>
		private LocalizedTriggerableImageViewModel _menuHeaderImageViewModel;
		public virtual LocalizedTriggerableImageViewModel MenuHeaderImageViewModel
		{
			get { return _menuHeaderImageViewModel; }
			set { this.RaiseAndSetIfChanged(ref _menuHeaderImageViewModel, value); }
		}

		public IObservable<LocalizedTriggerableImageViewModel> MenuHeaderImageViewModelObs
		{
			get { return this.WhenAnyValue(self => self.MenuHeaderImageViewModel); }
		}

		private string _itemDistanceBackgroundFilePath;
		public virtual string ItemDistanceBackgroundFilePath
		{
			get { return _itemDistanceBackgroundFilePath; }
			set { this.RaiseAndSetIfChanged(ref _itemDistanceBackgroundFilePath, value); }
		}

		public IObservable<string> ItemDistanceBackgroundFilePathObs
		{
			get { return this.WhenAnyValue(self => self.ItemDistanceBackgroundFilePath); }
		}

		/// <summary>
		/// UpdateWithAppResources never assigns this property, so it keeps whatever value a caller
		/// sets, initially null.
		/// </summary>
		private CVColor _semiTransparentAppEvenCellTextColor;
		public virtual CVColor SemiTransparentAppEvenCellTextColor
		{
			get { return _semiTransparentAppEvenCellTextColor; }
			set { this.RaiseAndSetIfChanged(ref _semiTransparentAppEvenCellTextColor, value); }
		}

		public IObservable<CVColor> SemiTransparentAppEvenCellTextColorObs
		{
			get { return this.WhenAnyValue(self => self.SemiTransparentAppEvenCellTextColor); }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Only null counts as missing. An empty string in newColor is not replaced by compatColor
		/// and goes straight to parsing. Example: newColor null and compatColor "#336699" parses
		/// "#336699". Both null returns null.
		/// </summary>
		private CVColor GetCompatibilityColor(string newColor, string compatColor)
		{
			string color = newColor ?? compatColor; // Select new color style if available
			return ConvertStringToCVColor(color);
		}

		private CVColor ConvertStringToCVColor(string color)
		{
			// A null input returns null so callers can apply their own default with the ??
			// operator, as the navigation bar colors do.
			if(color == null)
				return null;
			// The format is chosen by length alone. Any nine-character string, such as a '#'
			// followed by eight hex digits, is parsed as ARGB. Every other length, including a
			// seven-character "#RRGGBB", is parsed as RGB.
			if(color.Length == 9)
				return CVColor.ColorFromHex(color, CVColorFormat.ARGBHex);
			else
				return CVColor.ColorFromHex(color, CVColorFormat.RGBHex);
		}

		/// <summary>
		/// Call this after construction; it may be called again. Each assignment raises its own
		/// change notification right away, so subscribers can see some properties already updated
		/// while others still hold the old values during the call.
		/// </summary>
		public void UpdateWithAppResources(AppResources appResources)
		{
			if(appResources == null)
				throw new ArgumentNullException("appResources");

			// Both arguments are the same field, so there is no fallback: a null
			// AppBackgroungColor gives a null AppBackgroundColor.
			AppBackgroundColor = GetCompatibilityColor(appResources.AppBackgroungColor, appResources.AppBackgroungColor);
			AppFontName = appResources.AppFontName;
			AppCellDistanceBackgroundFilePath = appResources.AppCellDistanceBackgroundFilePath;

			HomeCarouselTextColor = GetCompatibilityColor(appResources.HomeCarouselTextColor, appResources.CompatAppEvenCellTextColor);
			HomeCarouselBackgroundColor = GetCompatibilityColor(appResources.HomeCarouselBackgroundColor, appResources.CompatAppEvenCellBackgroundColor);
			// The carousel background is replaced by the result of ColorWithAlpha(0.5f). The null
			// check keeps a missing color null and avoids calling a method on null. This plain
			// property raises no notification for either assignment.
			if(HomeCarouselBackgroundColor != null)
				HomeCarouselBackgroundColor = HomeCarouselBackgroundColor.ColorWithAlpha(0.5f);
			// The bubble colors share their fallbacks with the carousel text and background. The
			// bubble background is not given the 0.5 alpha treatment.
			HomeCarouselBubbleForegroundColor = GetCompatibilityColor(appResources.HomeCarouselBubbleForegroundColor, appResources.CompatAppEvenCellTextColor);
			HomeCarouselBubbleBackgroundColor = GetCompatibilityColor(appResources.HomeCarouselBubbleBackgroundColor, appResources.CompatAppEvenCellBackgroundColor);

			// In the groups that follow, each even or odd list and menu color falls back to the
			// matching even or odd compatibility field. ListBackgroundColor,
			// ItemActionsSeparatorColor and MenuBackgroundColor fall back to AppBackgroungColor.
			ListEvenCellBackgroundColor = GetCompatibilityColor(appResources.ListEvenCellBackgroundColor, appResources.CompatAppEvenCellBackgroundColor);
			ListOddCellBackgroundColor = GetCompatibilityColor(appResources.ListOddCellBackgroundColor, appResources.CompatAppOddCellBackgroundColor);
			ListEvenCellTextColor = GetCompatibilityColor(appResources.ListEvenCellTextColor, appResources.CompatAppEvenCellTextColor);
			ListOddCellTextColor = GetCompatibilityColor(appResources.ListOddCellTextColor, appResources.CompatAppOddCellTextColor);
			ListBackgroundColor = GetCompatibilityColor(appResources.ListBackgroundColor, appResources.AppBackgroungColor);
			
			// Every filter color falls back to the even-cell compatibility colors: background-like
			// fields to CompatAppEvenCellBackgroundColor, text fields to
			// CompatAppEvenCellTextColor.
			FilterBackgroundColor = GetCompatibilityColor(appResources.FilterBackgroundColor, appResources.CompatAppEvenCellBackgroundColor);
			FilterHeaderTextColor = GetCompatibilityColor(appResources.FilterHeaderTextColor, appResources.CompatAppEvenCellTextColor);
			FilterSectionBackgroundColor = GetCompatibilityColor(appResources.FilterSectionBackgroundColor, appResources.CompatAppEvenCellBackgroundColor);
			FilterSectionTextColor = GetCompatibilityColor(appResources.FilterSectionTextColor, appResources.CompatAppEvenCellTextColor);
			FilterOptionsTextColor = GetCompatibilityColor(appResources.FilterOptionsTextColor, appResources.CompatAppEvenCellTextColor);
			FilterButtonsTextColor = GetCompatibilityColor(appResources.FilterButtonsTextColor, appResources.CompatAppEvenCellTextColor);
			FilterButtonsBackgroundColor = GetCompatibilityColor(appResources.FilterButtonsBackgroundColor, appResources.CompatAppEvenCellBackgroundColor);
			
			// The same even-cell fallback rule applies to the more-info button and the item action
			// colors below, apart from the separator.
			ItemMoreInfoButtonBackgroundColor = GetCompatibilityColor(appResources.ItemMoreInfoButtonBackgroundColor, appResources.CompatAppEvenCellBackgroundColor);
			ItemMoreInfoButtonTextColor = GetCompatibilityColor(appResources.ItemMoreInfoButtonTextColor, appResources.CompatAppEvenCellTextColor);

			ItemActionsSeparatorColor = GetCompatibilityColor(appResources.ItemActionsSeparatorColor, appResources.AppBackgroungColor);
			ItemActionsBackgroundColor = GetCompatibilityColor(appResources.ItemActionsBackgroundColor, appResources.CompatAppEvenCellBackgroundColor);
			ItemActionsTextColor = GetCompatibilityColor(appResources.ItemActionsTextColor, appResources.CompatAppEvenCellTextColor);
			ItemActionsImageColor = GetCompatibilityColor(appResources.ItemActionsImageColor, appResources.CompatAppEvenCellTextColor);

			MenuBackgroundColor = GetCompatibilityColor(appResources.MenuBackgroundColor, appResources.AppBackgroungColor);
			MenuEvenCellBackgroundColor = GetCompatibilityColor(appResources.MenuEvenCellBackgroundColor, appResources.CompatAppEvenCellBackgroundColor);
			MenuEvenCellTextColor = GetCompatibilityColor(appResources.MenuEvenCellTextColor, appResources.CompatAppEvenCellTextColor);
			MenuOddCellBackgroundColor = GetCompatibilityColor(appResources.MenuOddCellBackgroundColor, appResources.CompatAppOddCellBackgroundColor);
			MenuOddCellTextColor = GetCompatibilityColor(appResources.MenuOddCellTextColor, appResources.CompatAppOddCellTextColor);

			HomeNumberOfColumns = appResources.HomeMosaicColumns;
			// Example: a ratio of 0.0 from AppResources yields the default from
			// CVAppSettings.Home. A ratio of 1.5 is stored as 1.5.
			HomeMosaicRatio = (appResources.HomeMosaicRatio != 0.0) ? appResources.HomeMosaicRatio : CVAppSettings.Home.DefaultMosaicRatio;
			HomeServicesDisplayMode = appResources.HomeDisplayMode;
			HomeHeaderImageViewModel.SetImageFilePathWithoutExtension(appResources.HomeHeaderFileFormat);
			// The lambda captures the appResources object, so the link is read when the command
			// executes, not now. A later change to that object's HomeHeaderLink is therefore seen
			// by the next click.
			HomeHeaderImageViewModel.SetOnCommandExecuted(() => HandleLinkClicked(appResources.HomeHeaderLink));
			HomeFooterImageViewModel.SetImageFilePathWithoutExtension(appResources.HomeFooterFileFormat);
			// The footer follows the same capture rule, reading HomeFooterLink when its command
			// executes.
			HomeFooterImageViewModel.SetOnCommandExecuted(() => HandleLinkClicked(appResources.HomeFooterLink));
			HomeNewsServiceId = appResources.HomeNewsServiceId;
			// The menu header path comes from HomeLeftMenuHeaderFileFormat. No click action is set
			// for this image.
			MenuHeaderImageViewModel.SetImageFilePathWithoutExtension(appResources.HomeLeftMenuHeaderFileFormat);

			// This is the same source value as AppCellDistanceBackgroundFilePath above, so the two
			// properties always hold the same path after an update.
			ItemDistanceBackgroundFilePath = appResources.AppCellDistanceBackgroundFilePath;

			// These two navigation bar colors skip the compatibility fallback. A null string falls
			// back to white for the background and blue for the text. An empty string is still
			// parsed, and its result is used unless it is null.
			NavigationBarBackgroundColor = ConvertStringToCVColor(appResources.NavigationBarBackgroundColor) ?? CVColor.WhiteColor;
			NavigationBarTextColor = ConvertStringToCVColor(appResources.NavigationBarTextColor) ?? CVColor.BlueColor;

			// Font is a plain property, separate from AppFontName, and is copied unchanged, null
			// included.
			Font = appResources.Font;
		}
		#endregion Methods
	}
}
