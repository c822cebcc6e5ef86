/*
 * Drives the favourites screen. It loads favourited items, keeps them ordered by the user's
 * proximity, styles each row, and handles selection, favouriting and navigation. The constructor
 * runs its setup steps in a fixed order. Dependencies come first. The favourite and unfavourite
 * commands come next, because loading hands them to every row it creates. Loading then creates the
 * proximity view model, which Favourites, IsEmpty and ShowMapButton all read. Loaded rows report
 * favourite changes back through the two commands, which update and save the Item and add or
 * remove the row in Favourites.
 */
using i18nNet;
using System;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Legacy;
using System.Collections.Generic;
using Mirivan.Mobile.Toolkit;
using System.Windows.Input;

namespace Mirivan.Mobile.eCommunity
{
	public class FavouritesViewModel : AnalyticsViewModel
	{
		#region Dependencies
		Service _service;
		ItemDesigner _itemDesigner;
		IDesignViewModel _designViewModel;
		IECommunityRouter _router;
		#endregion

		/// <summary>
		/// Translated once at construction; later language changes do not update these texts.
		/// </summary>
		string _emptyStatusText = "no_favourites".Translate();
		string _loadingStatusText = "loading".Translate();

		bool _isEmpty;
		public bool IsEmpty
		{
			get
			{
				return _isEmpty;
			}
            protected set
            {
                this.RaiseAndSetIfChanged(ref _isEmpty, value);
            }
		}

		/// <summary>
		/// Loading is wanted exactly while the list is empty.
		/// </summary>
		public bool ShouldLoadData
		{
			get
			{
				return IsEmpty;
			}
		}

		string _statusText;
		public string StatusText
		{
			get
			{
				return _statusText;
			}
            protected set
            {
                this.RaiseAndSetIfChanged(ref _statusText, value);
            }
		}

        bool _showMapButton;
        public bool ShowMapButton
        {
            get
            {
                return _showMapButton;
            }
            private set
            {
                this.RaiseAndSetIfChanged(ref _showMapButton, value);
            }
        }

        ReactiveCommand _unfavouriteCommand;
        ReactiveCommand _favouriteCommand;

        #region Loading
        ProximityViewModel<FavouriteViewModel> _proximityVM;
        /// <summary>
        /// Reads through _proximityVM, so it is usable only after SetupLoading has created that
        /// object.
        /// </summary>
        public ReactiveList<ProximityElement<FavouriteViewModel>> Favourites
		{
			get
			{
                return _proximityVM.OrderedItems;
			}
		}
		public ReactiveCommand LoadFavourites {
			get;
			protected set;
		}
		#endregion

		#region Selection
		public ReactiveCommand SelectFavorite
		{
			get;
			protected set;
		}

        public ReactiveCommand SelectFavoriteAtIndex { get; protected set; }

        public ICommand SelectFavorites { get; protected set; }

        public ReactiveCommand DeselectSelectedFavouriteCommand { get; protected set; }

        ProximityElement<FavouriteViewModel> _selectedFavourite;
        public ProximityElement<FavouriteViewModel> SelectedFavourite
        {
            get
            {
                return _selectedFavourite;
            }
            protected set
            {
                this.RaiseAndSetIfChanged(ref _selectedFavourite, value);
            }
        }

        CVColor _backgroundColor;
        public CVColor BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            protected set
            {
                this.RaiseAndSetIfChanged(ref _backgroundColor, value);
            }
        }

        int _cellHeight;
        public int CellHeight
        {
            get
            {
                return _cellHeight;
            }
            protected set
            {
                this.RaiseAndSetIfChanged(ref _cellHeight, value);
            }
        }

        LocalizedTriggerableImageViewModel _headerImageViewModel;
        public LocalizedTriggerableImageViewModel HeaderImageViewModel
        {
            get { return _headerImageViewModel; }
            protected set { this.RaiseAndSetIfChanged(ref _headerImageViewModel, value); }
        }

        LocalizedTriggerableImageViewModel _footerImageViewModel;
        public LocalizedTriggerableImageViewModel FooterImageViewModel
        {
            get { return _footerImageViewModel; }
            protected set { this.RaiseAndSetIfChanged(ref _footerImageViewModel, value); }
        }

        /// <summary>
        /// Called for each #Favourites Element after computing the order to apply the right design.
        /// May be overidden to extend styling.
        /// </summary>
        /// <returns>The style.</returns>
        /// <param name="proximityElement">Proximity element.</param>
        /// <param name="index">Index.</param>
        protected virtual ProximityElement<FavouriteViewModel> ApplyStyle(ProximityElement<FavouriteViewModel> proximityElement, int index)
        {
            // The design is picked by position in the proximity order, not by item, so a row's
            // colors can change when the ordering changes.
            var itemDesignInfo = _itemDesigner.DesignForItem(index);

            proximityElement.Element.BackgroundColorObs = itemDesignInfo.BackgroundColorObs;
            proximityElement.Element.BriefTextColorObs = itemDesignInfo.BriefTextColorObs;
            proximityElement.Element.DistanceBackgroundFilePathObs = itemDesignInfo.DistanceBackgroundFilePathObs;
            proximityElement.Element.DistanceTextColorObs = itemDesignInfo.DistanceTextColorObs;
            proximityElement.Element.TitleTextColorObs = itemDesignInfo.TitleTextColorObs;
            proximityElement.Element.SubtitleTextColorObs = itemDesignInfo.SubtitleTextColorObs;

            // Copies the list-wide height computed in SetupStyleInfo, which is the service's value
            // or 100.
            proximityElement.Element.CellHeight = CellHeight;

            return proximityElement;
        }
        #endregion

        #region Location
        /// <summary>
        /// Both location commands are passed straight through to the proximity view model and are
        /// valid only after SetupLoading.
        /// </summary>
        public ReactiveCommand OrderItemsUsingUserPosition
		{
			get
			{
                return _proximityVM.StartLocatingUser;
			}
		}

		public ReactiveCommand CancelItemsOrdering
		{
			get
			{
                return _proximityVM.StopLocatingUser;
			}
		}
        #endregion

        /// <summary>
        /// Null means no filtering by service; see FavouriteIsOk.
        /// </summary>
        List<string> _servicesId;

        #region Ctor
        public FavouritesViewModel(Service service = null, List<string> servicesId = null, IECommunityRouter router = null, ItemDesigner itemDesigner = null, IDesignViewModel designVm = null)
		{
            _servicesId = servicesId;

            // Must run first: the commands, loading and style steps all read the router, design
            // view model, item designer and service set here.
            SetupDependencies(router, designVm, itemDesigner, service);

            SetupUnfavouriteCommand();
            SetupFavouriteCommand();
            // Must precede SetupIsEmpty, SetupShowMapButton and SetupSelection, because they
            // subscribe to Favourites, which needs _proximityVM.
            SetupLoading();

			SetupSelection();
            SetupStyleInfo();

            SetupIsEmpty();
            SetupShowMapButton();

            SetupHeaderAndFooter();

			AnalyticsTitle = "Sommaire Favoris";
		}

        void SetupIsEmpty()
        {
            // IsEmpty and StatusText update only when Favourites changes. Before the first change,
            // IsEmpty keeps its default false and StatusText stays null.
            RegisterDisposable(Favourites.Changed.Subscribe(_ => 
            { 
                IsEmpty = Favourites.Count == 0;
                StatusText = IsEmpty ? _emptyStatusText : string.Empty;
            }));
        }

        void SetupShowMapButton()
        {
            // True when at least one row has a valid coordinate. It is recomputed on every change
            // to Favourites.
            RegisterDisposable(Favourites.Changed.Select(_ => Favourites.Any(el => el.Coordinate.IsValid)).CVLogIt().BindTo(this, self => self.ShowMapButton));
        }

        void SetupUnfavouriteCommand()
        {
            _unfavouriteCommand = new ReactiveCommand();
            RegisterDisposable(_unfavouriteCommand);
            RegisterDisposable(_unfavouriteCommand.Cast<FavouriteViewModel>().Subscribe(favVM =>
            {
                // The row is found by reference. If it is not in Favourites, nothing happens, and
                // the Item is neither changed nor saved.
                var el = Favourites.FirstOrDefault(favEl => favEl.Element == favVM);
                if(el != null)
                {
                    var item = favVM.Item;
                    if(item != null)
                    {
                        item.Favourited = false;
                        item.Save();
                    }
                    // Removing the row fires Favourites.Changed, which updates IsEmpty, StatusText
                    // and ShowMapButton.
                    this.Favourites.Remove(el);
                }
            }));
        }

        void SetupFavouriteCommand()
        {
            _favouriteCommand = new ReactiveCommand();
            RegisterDisposable(_favouriteCommand);
            RegisterDisposable(_favouriteCommand.Cast<FavouriteViewModel>().Subscribe(favVM =>
            {
                var el = new ProximityElement<FavouriteViewModel>(-1, favVM);
                if (Favourites != null)
                {
                    // The Item flag is set and saved before the row is added, so observers of
                    // Favourites see the stored state already updated.
                    var item = favVM.Item;
                    if (item != null)
                    {
                        item.Favourited = true;
                        item.Save();
                    }
                    this.Favourites.Add(el);
                }
            }));
        }

        void SetupStyleInfo()
        {
            RegisterDisposable(_designViewModel.ListBackgroundColorObs.Subscribe(color =>
                {
                    this.BackgroundColor = color;
                }));
            // For example, with no service or a service CellHeight of 0 the height is 100; with a
            // service CellHeight of 80 it is 80.
            CellHeight = (_service != null && _service.CellHeight > 0)? _service.CellHeight : 100;
        }

        void SetupLoading()
        {
            LoadFavourites = new ReactiveCommand();
            this.RegisterDisposable(LoadFavourites);
            // Observable.Start runs each load off the calling thread. It queries all favourited
            // items, keeps those that pass FavouriteIsOk, and wraps each one with the shared
            // commands and router.
            var loadFavouritesCmd = this.LoadFavourites.RegisterAsync(_ => Observable.Start(() =>
                {
                    var items = new List<FavouriteViewModel>();
                    items.AddRange(Item.FavouritedItems()
                        .Where(x => FavouriteIsOk(x))
                        .Select(i => new FavouriteViewModel(i, _favouriteCommand, _unfavouriteCommand, _router)));
                    return items;
                }));

            // Ordered elements are mapped through ApplyStyle, which receives each element together
            // with its index.
            _proximityVM = new ProximityViewModel<FavouriteViewModel>(loadFavouritesCmd, null, orderedElements => orderedElements.Select(ApplyStyle));
        }

        /// <summary>
        /// With a null list every item passes. Otherwise ServiceId must appear in the list, so an
        /// empty list lets no item through.
        /// </summary>
        private bool FavouriteIsOk(Item item) {
            if (_servicesId == null) {
                return true;
            }
            return _servicesId.Contains(item.ServiceId);
        }

        void SetupSelection()
		{
            // Both single-selection commands can execute only while IsEmpty is false.
            var isNotEmptyObs = this.WhenAnyValue(x => x.IsEmpty).Select(x => !x);
            SelectFavorite = new ReactiveCommand(isNotEmptyObs);
            RegisterDisposable(SelectFavorite);
            // Parameters that are not proximity elements are ignored. A valid one is stored as
            // SelectedFavourite before the row's navigation command runs.
            this.RegisterDisposable(SelectFavorite.Where(o => o is ProximityElement<FavouriteViewModel>).Cast<ProximityElement<FavouriteViewModel>>().Do(favVM =>
            {
                SelectedFavourite = favVM;
            }).Subscribe(e => e.Element.NavigateToDetailCommand.Execute(null)));

            SelectFavoriteAtIndex = new ReactiveCommand(isNotEmptyObs);
            RegisterDisposable(SelectFavoriteAtIndex);
            this.RegisterDisposable(SelectFavoriteAtIndex.Where(o => o is int).Cast<int>().Subscribe(e =>
                {
                    // The int is used directly as an index into the current ordered Favourites, so
                    // it must refer to the order the view is showing.
                    this.SelectFavorite.Execute(Favourites[e]);
                }));

            var selectFavorites = new ReactiveCommand();
            RegisterDisposable(selectFavorites);
            // Null or empty input is ignored. A single element takes the same path as
            // SelectFavorite. Several elements open an items list built from their Items, with
            // null Items dropped, using this screen's title, designers and router.
            this.RegisterDisposable(selectFavorites.Cast<IEnumerable<ProximityElement<FavouriteViewModel>>>().Where(favs => favs != null && favs.Any()).Subscribe(favs =>
                {
                    if(favs.Count() == 1)
                    {
                        SelectFavorite.Execute(favs.First());
                    }
                    else
                    {
                        var favItemsOrderedVM = new ItemsViewModel(favs.Select(p => p.Element.Item).WhereNotNull(), 0.0f, this.Title, _designViewModel, _itemDesigner, _router);
                        _router.NavigateToItems(favItemsOrderedVM);
                    }
                }));
            SelectFavorites = selectFavorites;

            DeselectSelectedFavouriteCommand = new ReactiveCommand();
            RegisterDisposable(DeselectSelectedFavouriteCommand);
            this.RegisterDisposable(DeselectSelectedFavouriteCommand.Subscribe(_ =>
                {
                    // Only clears the stored selection; no navigation happens.
                    SelectedFavourite = null;
				}));
		}
		#endregion

		void SetupDependencies(IECommunityRouter router, IDesignViewModel designViewModel, ItemDesigner itemDesigner, Service service)
		{
			_router = router ?? DI.GetService<IECommunityRouter> ().ThrowIfNull ("router");

			_designViewModel = designViewModel ?? DI.GetService<IDesignViewModel>().ThrowIfNull("designViewModel");

			// The default designer is built from _designViewModel, so that value must be resolved
			// first.
			_itemDesigner = itemDesigner ?? ItemDesigner.CreateDefault(_designViewModel);

            // Retreive service or use default title
            System.IDisposable d = null;
			_service = service ?? Service.Query(out d).FirstOrDefault(s => s.ActionUrl == "ecommunity://favourites");
            d?.Dispose();

            // The service title is used when a service was found; otherwise the title comes from
            // the translated favourites key.
            this.Title = _service != null ? _service.Title : "favourites".Translate();
		}

        private void SetupHeaderAndFooter()
        {
            // Without a service, HeaderImageViewModel and FooterImageViewModel stay null.
            if (_service != null)
            {
                HeaderImageViewModel = new LocalizedTriggerableImageViewModel(_service.HeaderFileFormat);
                FooterImageViewModel = new LocalizedTriggerableImageViewModel(_service.FooterFileFormat);
            }
        }
    }
}
