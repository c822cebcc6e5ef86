/*
 * Builds the home screen's state from a shared ServicesLoadingViewModel and a design view model.
 * The constructor resolves the design view model first, because SetupStyleInfo and SetupCarousel
 * read _designViewModel. It then copies design observables into bindable properties and wraps the
 * loading view model in a filtered ServicesViewModel. It also builds a carousel from the service
 * whose id matches the design's home news service id. Header and footer visibility are wired last
 * and follow the image and carousel properties, and a language change reloads the services and may
 * refresh the carousel.
 */
using System;
using System.Linq;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;
using System.Reactive.Linq;
using i18nNet;
using ActiveRecord.Mobile;

namespace Mirivan.Mobile.eCommunity
{
	public class HomeViewModel : AnalyticsViewModel
	{
		private ServicesFilterer _filterer;
		private string _currentLanguageCode;
		private IECommunityRouter _router;
		private IDesignViewModel _designViewModel;
		private ServicesViewModel _servicesViewModel;
		private CarouselItemsViewModel _carouselItemsViewModel;
		private LocalizedTriggerableImageViewModel _headerImageViewModel;
		private LocalizedTriggerableImageViewModel _footerImageViewModel;
		private DisplayMode _servicesDisplayMode;
		private double _mosaicRatio;
		private int _mosaicNumberOfColumns;
		private CVColor _backgroundColor;
		private CVColor _appOddCellTextColor;
		private CVColor _appEvenCellTextColor;
		private string _fontName;
		private bool _headerVisible;
		private bool _footerVisible;

		public string BackgroundImagePath { get; set; }

		public HomeViewModel(ServicesLoadingViewModel servicesLoadingViewModel,
			ServiceDesigner servicesDesigner = null,
			IDesignViewModel designViewModel = null,
			IECommunityRouter router = null,
			IECommunityClient client = null,
			ServicesFilterer filterer = null) 
		{
			Title = CVAppSettings.Titles.HomeTitle;
			AnalyticsTitle = "Accueil";

			// An explicit filterer takes precedence; otherwise
			// ServicesFilterer.ServicesForHomeFilterer decides which services the home screen
			// lists.
			if (filterer != null) {
				_filterer = filterer;
			} else {
				_filterer = ServicesFilterer.ServicesForHomeFilterer;
			}
			// Init background image
			string imagePath = CVAppResourcesUtil.PathFromFileName("home_background.png");
			BackgroundImagePath = CVAppResourcesUtil.CheckPathExists(imagePath, "");

			SetupDesignViewModel (designViewModel);
			SetupStyleInfo ();
			SetupRouter (router);
			SetupServicesViewModel (servicesLoadingViewModel, servicesDesigner, router);
			SetupCarousel(router, client, designViewModel, servicesLoadingViewModel);
			SetupHeaderVisibilityUpdates ();
			SetupFooterVisibilityUpdates ();
		}

		/// <summary>
		/// Uses the router argument when one is given, else asks DI for one and throws
		/// ArgumentNullException if DI returns null, so _router is non-null once the constructor
		/// returns.
		/// </summary>
		private void SetupRouter(IECommunityRouter router)
		{
			if (router != null) 
			{
				_router = router;
			} 
			else 
			{
				_router = DI.GetService<IECommunityRouter> ();
				if (_router == null) 
				{
					throw new ArgumentNullException ("router");
				}
			}
		}

		/// <summary>
		/// Resolves the design view model the same way as SetupRouter: the argument first, then DI,
		/// otherwise ArgumentNullException. It must run before every later setup step that reads
		/// _designViewModel.
		/// </summary>
		private void SetupDesignViewModel(IDesignViewModel designViewModel) 
		{
			if (designViewModel != null) 
			{
				_designViewModel = designViewModel;
			} 
			else 
			{
				_designViewModel = DI.GetService<IDesignViewModel> ();
				if (_designViewModel == null) 
				{
					throw new ArgumentNullException ("designViewModel");
				}
			}
		}

		/// <summary>
		/// Like the other view-model and style properties below, the setter goes through
		/// RaiseAndSetIfChanged, so bound views are notified only when the value actually changes.
		/// </summary>
		public ServicesViewModel ServicesViewModel
		{
			get { return _servicesViewModel; }
			protected set { this.RaiseAndSetIfChanged (ref _servicesViewModel, value); }
		}

		private void SetupServicesViewModel(ServicesLoadingViewModel servicesLoadingViewModel, ServiceDesigner servicesDesigner, IECommunityRouter router)
		{
			// Combines the loading view model with _filterer and the optional designer; the
			// language handler in SetupCarousel later reloads through
			// ServicesViewModel.ServicesLoadingViewModel.
			this.ServicesViewModel = new ServicesViewModel (servicesLoadingViewModel, null, _filterer, router, servicesDesigner, null);
		}

		public CarouselItemsViewModel CarouselItemsViewModel
		{
			get { return _carouselItemsViewModel; }
			protected set { this.RaiseAndSetIfChanged (ref _carouselItemsViewModel, value); }
		}

		private void SetupCarousel(IECommunityRouter router, IECommunityClient client, IDesignViewModel designViewModel, ServicesLoadingViewModel servicesLoadingViewModel) {
			// Setup the carouselItemsViewModel from a home news service, if any
			var homeNewsServiceObs = _designViewModel.HomeNewsServiceIdObs;
			var servicesObs = servicesLoadingViewModel.LoadedServicesObs;

			// CombineLatest emits only after both sources have emitted once, then repeats the
			// lookup whenever either one changes. A null list, or an id with no matching service,
			// yields null. For example, id "b" with services [a, b] yields b, while id "c" yields
			// null.
			var observable = homeNewsServiceObs.CombineLatest (servicesObs, (id, services) => {
				if (services != null) {
					return services.FirstOrDefault (s => s.Id == id);
				} else {
					return null;
				}
			});

			// Each non-null match builds a fresh CarouselItemsViewModel, even when the id is
			// unchanged. ShouldLoadResources is cleared before LoadData runs, so the first load
			// already sees that setting. A null match removes the carousel, and HeaderVisible
			// reflects the change.
			RegisterDisposable (observable.Subscribe ((homeNewsService) => {
				if (homeNewsService != null) {
					 this.CarouselItemsViewModel = new CarouselItemsViewModel (homeNewsService.Id, 5, designViewModel: designViewModel, router: router, client: client);
					 this.CarouselItemsViewModel.ShouldLoadResources = false;
					 this.CarouselItemsViewModel.LoadData.Execute (null);
				} else {
					CarouselItemsViewModel = null;
				}
			}));

			ILanguagesViewModel languagesViewModel = DI.GetService<ILanguagesViewModel>();
			// _currentLanguageCode starts as null, so the first emission always reloads. Later
			// emissions act only when the code differs: fr followed by fr does nothing, while fr
			// followed by en reloads.
			RegisterDisposable(languagesViewModel.CurrentLanguageObs.Subscribe (_ => {
				// Only do something if locale has changed
				if (_currentLanguageCode == null || _currentLanguageCode != languagesViewModel.CurrentLanguage.Code) {
					_currentLanguageCode = languagesViewModel.CurrentLanguage.Code;

					ServicesViewModel.ServicesLoadingViewModel.LoadData.Execute(LoadingViewModelLoadDataOptions.Default);

					// The carousel is refreshed only if it exists and at least one Service is
					// stored locally. ForceRefresh with FromCache false requests data beyond the
					// cache.
					if (CarouselItemsViewModel != null && ActiveModel<Service>.Count() > 0) {
						CarouselItemsViewModel.LoadData.Execute(new LoadingViewModelLoadDataOptions() {
							ForceRefresh = true,
							FromCache = false
						});
					}
				}
			}));
		}

		public LocalizedTriggerableImageViewModel HeaderImageViewModel
		{
			get { return _headerImageViewModel; }
			protected set { this.RaiseAndSetIfChanged (ref _headerImageViewModel, value); }
		}

		public LocalizedTriggerableImageViewModel FooterImageViewModel
		{
			get { return _footerImageViewModel; }
			protected set { this.RaiseAndSetIfChanged (ref _footerImageViewModel, value); }
		}

		public DisplayMode ServicesDisplayMode
		{
			get { return _servicesDisplayMode; }
			protected set { this.RaiseAndSetIfChanged (ref _servicesDisplayMode, value); }
		}

		public double MosaicRatio
		{
			get { return _mosaicRatio; }
			protected set { this.RaiseAndSetIfChanged (ref _mosaicRatio, value); }
		}

		public int MosaicNumberOfColumns
		{
			get { return _mosaicNumberOfColumns; }
			protected set { this.RaiseAndSetIfChanged (ref _mosaicNumberOfColumns, value); }
		}

		public CVColor BackgroundColor
		{
			get { return _backgroundColor; }
			protected set { this.RaiseAndSetIfChanged (ref _backgroundColor, value); }
		}

		public CVColor AppOddCellTextColor
		{
			get { return _appOddCellTextColor; }
			protected set { this.RaiseAndSetIfChanged (ref _appOddCellTextColor, value); }
		}

		public CVColor AppEvenCellTextColor
		{
			get { return _appEvenCellTextColor; }
			protected set { this.RaiseAndSetIfChanged (ref _appEvenCellTextColor, value); }
		}

		public string FontName
		{
			get { return _fontName; }
			protected set { this.RaiseAndSetIfChanged (ref _fontName, value); }
		}

		/// <summary>
		/// Each design observable is bound one-to-one onto a property of this view model, and every
		/// binding is handed to RegisterDisposable. The header and footer image properties set here
		/// feed the visibility bindings wired afterwards.
		/// </summary>
		private void SetupStyleInfo() {
			RegisterDisposable(_designViewModel.HomeHeaderImageViewModelObs.BindTo(this, self => self.HeaderImageViewModel));
			RegisterDisposable(_designViewModel.HomeFooterImageViewModelObs.BindTo(this, self => self.FooterImageViewModel));
			RegisterDisposable(_designViewModel.HomeServicesDisplayModeObs.BindTo(this, self => self.ServicesDisplayMode));
			RegisterDisposable (_designViewModel.HomeNumberOfColumnsObs.BindTo (this, self => self.MosaicNumberOfColumns));
			RegisterDisposable(_designViewModel.HomeMosaicRatioObs .BindTo (this, self => self.MosaicRatio));
			RegisterDisposable (_designViewModel.ListOddCellTextColorObs.BindTo (this, self => self.AppOddCellTextColor));
			RegisterDisposable (_designViewModel.ListEvenCellTextColorObs.BindTo (this, self => self.AppEvenCellTextColor));
			RegisterDisposable (_designViewModel.AppBackgroundColorObs.BindTo (this, self => self.BackgroundColor));
			RegisterDisposable (_designViewModel.AppFontNameObs.BindTo (this, self => self.FontName));
		}

		public bool HeaderVisible
		{
			get { return _headerVisible; }
			protected set { this.RaiseAndSetIfChanged (ref _headerVisible, value); }
		}

		private void SetupHeaderVisibilityUpdates() {
			// WhenAnyValue emits the current pair at subscription and again on every change.
			// HeaderVisible is therefore true when either a header image or a carousel exists;
			// with no image but a carousel, the header still shows.
			RegisterDisposable (
				this.WhenAnyValue (self => self.HeaderImageViewModel, self => self.CarouselItemsViewModel, (headerImageVM, carouselItemsVM) => 
					headerImageVM != null || carouselItemsVM != null
				).BindTo(this, self => self.HeaderVisible)
			);
		}

		public bool FooterVisible
		{
			get { return _footerVisible; }
			protected set { this.RaiseAndSetIfChanged (ref _footerVisible, value); }
		}

		private void SetupFooterVisibilityUpdates() {
			// FooterVisible tracks only whether a footer image view model is present; the carousel
			// plays no part here.
			RegisterDisposable (
				this.WhenAnyValue (self => self.FooterImageViewModel).Select((footerImageVM) => 
					footerImageVM != null
				).BindTo(this, self => self.FooterVisible)
			);
		}
	}
}
