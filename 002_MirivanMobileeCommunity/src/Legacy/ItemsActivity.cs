/*
 * Android activity that shows an ItemsViewModel's items in a single container, either as a list
 * fragment or, when the map is enabled, as a map fragment. It also offers a hand-styled search
 * box, a refine menu item and a side filter panel that narrows the container. OnCreate reads the
 * view model and flags from intent extras before base.OnCreate, builds the fragments and sets the
 * first mode through ToggleView. SetupBindings then subscribes to view model properties that drive
 * two progress dialogs and the refine item. Those handlers edit the menu only after
 * OnCreateOptionsMenu has stored it, and every subscription is registered through
 * RegisterDisposable.
 */
namespace Mirivan.Mobile.eCommunity.Legacy
{
    using System;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using Android.App;
    using Android.Content.PM;
    using Android.Text;
    using Android.Views;
    using Android.Widget;
    using ActiveRecord.Mobile;
    using i18nNet;
    using ReactiveUI;
    using Android.Support.V4.App;
    using Resource = Mirivan.Mobile.eCommunity.Resource;
    using AResource = Mirivan.Mobile.eCommunity.AResource;
    using Mirivan.Mobile.Toolkit;
    using Color = Android.Graphics.Color;
    using SearchView = Android.Support.V7.Widget.SearchView;
    using View = Android.Views.View;

    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.ScreenSize, UiOptions = UiOptions.SplitActionBarWhenNarrow, Theme = "@style/AppTheme")]
    public class ItemsActivity : BaseActivity, IViewFor<ItemsViewModel>, Android.Support.V7.Widget.SearchView.IOnQueryTextListener
    {
        /// <summary>
        /// Fixed ids let OnOptionsItemSelected recognise the toggle and refine items and let the
        /// refine item be removed by id.
        /// </summary>
        const int MENU_TOGGLE_ID = 100;
        const int MENU_REFINE_ID = 101;
        const int MENU_SEARCH_ID = 102;
        /// <summary>
        /// True while the list fragment is the one shown; every ToggleView call inverts it, and
        /// OnCreate overwrites it before the first toggle.
        /// </summary>
        bool _displayingList = true;

        /// <summary>
        /// Static hooks that, when set, replace the default map and list fragments; both receive
        /// the activity's view model, and because they are static they affect every instance
        /// created afterwards.
        /// </summary>
        public class Customize
        {
            public static Func<ItemsViewModel, global::Android.Support.V4.App.Fragment> GetCustomMapFragment;
            public static Func<ItemsViewModel, ItemsFragment> GetCustomItemsFragment;
        }

        /// <summary>
        /// Intent extra keys read in OnCreate; ExtraViewModel carries the ItemsViewModel itself,
        /// read through GetExtra.
        /// </summary>
        public const string EXTRA_CONTRACT = "contract";
        public const string EXTRA_SERVICE_ID = "serviceId";
        public const string EXTRA_ITEMS_IDS = "itemsids";
        public const string EXTRA_ENABLE_MAP = "enableMap";
        public const string EXTRA_LIVE_DATA = "liveData";
        public const string EXTRA_SHOW_MAP_FIRST = "showMapFirst";
        public const string EXTRA_SHOW_REFINE_FIRST = "showRefineFirst";
        public const string EXTRA_ORDER_ITEMS_BY_DISTANCE = "orderItemsByDistance";
        public const string ExtraViewModel = "viewmodel";

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // Contract is null when the extra is absent and is only passed on to the list
            // fragment.
            string contract = this.Intent.HasExtra(EXTRA_CONTRACT) ? this.Intent.GetStringExtra(EXTRA_CONTRACT) : null;

            // Both branches read the view model from the same extra; only _serviceId differs, and
            // it stays null without EXTRA_SERVICE_ID even though the default map fragment looks up
            // a Service by it.
            if(this.Intent.HasExtra(EXTRA_SERVICE_ID))
            {
                _serviceId = this.Intent.GetStringExtra(EXTRA_SERVICE_ID);
                ViewModel = this.Intent.GetExtra<ItemsViewModel>(ExtraViewModel);
            }
            else
            {
                // Deserialize view model
                ViewModel = this.Intent.GetExtra<ItemsViewModel>(ExtraViewModel);
            }

            // ViewModel is assigned before base.OnCreate, so overrides that read it
            // (GetActionBarTitle, GetWindowColor, ScreenName) do not find it null if they are
            // called during base setup.
            base.OnCreate(savedInstanceState);
            // When the base class asks to stop, no layout, fragments or bindings are created, and
            // later callbacks that use those fields would find them unset.
            if (ShouldReturnAfterBaseCreate())
            {
                return;
            }

            SetContentView(Resource.Layout.activity_items);

            // FindViewById returns null for ids missing from the layout; only _filtersContainer is
            // null-checked below, and the separator is assumed present whenever the container is.
            _statusTextView = this.FindViewById<TextView>(AResource.Id.StatusTextView);
            _fragmentContainer = this.FindViewById<LinearLayout>(AResource.Id.FragmentContainer);
            _filtersContainer = this.FindViewById<LinearLayout>(Resource.Id.filters_container);
            _filtersSeparator = this.FindViewById<LinearLayout>(Resource.Id.filters_separator);

            this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            this.SupportActionBar.SetDisplayShowCustomEnabled(true);

            _showMapFirst = this.Intent.GetBooleanExtra(EXTRA_SHOW_MAP_FIRST, false);
            // The enable-map extra defaults to the show-map-first value, so asking to show the map
            // first also enables the map unless the extra says otherwise.
            _enableMap = this.Intent.GetBooleanExtra(EXTRA_ENABLE_MAP, _showMapFirst);
            _showRefineFirst = this.Intent.GetBooleanExtra(EXTRA_SHOW_REFINE_FIRST, false);
            _orderItemsByDistance = this.Intent.GetBooleanExtra(EXTRA_ORDER_ITEMS_BY_DISTANCE, false);

            ViewModel.ShouldNavigateOnItemsDetail = true;
            
            // Create the list and map fragments.
            _listFragment = GetItemsFragment(contract);

            if (_enableMap)
            {
                // A custom map fragment replaces the default one entirely, so none of the defaults
                // set below apply to it.
                if (Customize.GetCustomMapFragment != null)
                    _mapFragment = Customize.GetCustomMapFragment(ViewModel);
                else
                {
                    var mapFragment = ItemsMapFragment.NewInstance(
                        ActiveModel<Service>.Find(_serviceId).CustomId,
                        ViewModel.Cellheight,
                        null);
                    mapFragment.DefaultCoordinates = new CVLocationCoordinate2D(-1337, -1337);
                    mapFragment.DefaultZoom = 8;
                    mapFragment.ViewModel = ViewModel;
                    _mapFragment = mapFragment;
                }
            }

            // [HACK] Ensuring that _displayingList is correctly setup after creating the fragments.
            _displayingList = _showMapFirst;

            // With refine-first the first toggle is postponed: the ShowData handler in
            // SetupBindings opens the filters and then calls ToggleView, so until then no fragment
            // is placed in the container.
            if (!_showRefineFirst)
            {
                ToggleView(false);
            }

            // The side panel starts hidden, which matches _filtersDisplaying starting false;
            // ToggleSidePanel is what shows it.
            if (_filtersContainer != null)
            {
                _filtersContainer.Visibility = ViewStates.Gone;
                _filtersSeparator.Visibility = ViewStates.Gone;
            }

            // Bindings come last because their handlers use the list fragment and the flags set
            // above.
            SetupBindings();
        }

        /// <summary>
        /// Returns the hook's fragment when the hook is set and gives non-null, otherwise a new
        /// ItemsFragment for the contract; subclasses may override this to supply their own list.
        /// </summary>
        protected virtual ItemsFragment GetItemsFragment(string contract)
        {
            ItemsFragment customFragment = null;

            if (Customize.GetCustomItemsFragment != null)
                customFragment = Customize.GetCustomItemsFragment(ViewModel);
            
            return customFragment ?? ItemsFragment.NewInstance(contract, ViewModel);
        }

        public bool IsDisplayingSidePanel()
        {
            // Returns the flag ToggleSidePanel flips, not the panel's measured visibility.
            return _filtersDisplaying;
        }

        protected override string GetActionBarTitle()
        {
            string actionBarTitle;

            // When a parent view model exists its translated title wins over the view model's own
            // title.
            if (ViewModel.Parent != null)
            {
                actionBarTitle = ViewModel.Parent.Title.Translate();
            }
            else
            {
                actionBarTitle = ViewModel.Title.Translate();
            }

            return actionBarTitle;
        }
        
        protected override Color GetWindowColor()
        {
            return ViewModel.BackgroundColor.ToAndroidColor();
        }

        /// <summary>
        /// Puts whichever fragment is not shown into the container, flips _displayingList and
        /// updates the toggle item so that it offers the other mode (the map icon and title while
        /// the list is shown).
        /// </summary>
        protected void ToggleView(bool animated)
        {
            
            Android.Support.V4.App.Fragment destFragment = null;

            if (_displayingList)
            {
                destFragment = _mapFragment;
            }
            else
            {
                destFragment = _listFragment;

                _listFragment.RefreshNumberOfColumns(0);
            }

            // The flip happens before the menu update, so the icon and title are chosen from the
            // new state.
            _displayingList = !_displayingList;
            
            // Before OnCreateOptionsMenu the toggle item does not exist; AddToggleMenuItem then
            // picks its icon from the current state.
            if (_toggleMenuItem != null)
            {
                var icon = _displayingList ? AResource.Drawable.IcMenuMap : AResource.Drawable.IcMenuList;
                var title = _displayingList ? "map".Translate() : "list".Translate();

                _toggleMenuItem.SetIcon(ActionBarIcon.Create(icon, null));
                _toggleMenuItem.SetTitle(title);
            }
            
            var transaction = this.SupportFragmentManager.BeginTransaction();
            transaction.Replace(AResource.Id.FragmentContainer, destFragment);
            transaction.Commit();

            // The label names the mode now shown, and one analytics event is sent per call,
            // including the first call from OnCreate or from the refine-first flow.
            string view = _displayingList ? "Mode Liste" : "Mode Carte";

            var sendKeyValue = DI.GetService<IAnalyticsClient>();
            sendKeyValue.SendEvent(new AnalyticsEvent(category: "Action Utilisateur", action: "Bouton Touché", label: view)); 
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Creates two progress dialogs, one for item loading and one for resource loading, then
        /// wires view model properties to them and to the menu; each subscription is registered so
        /// it can be disposed with the activity's other subscriptions.
        /// </summary>
        void SetupBindings()
        {
            _dialog1 = CVProgressDialog.CreateProgressDialog(this);
            // Neither dialog can be dismissed by back or an outside touch; the Negative button is
            // the user's way out, and it runs the matching view model cancel command.
            _dialog1.SetCancelable(false);

            _dialog2 = CVProgressDialog.CreateProgressDialog(this);
            _dialog2.SetCancelable(false);

            _dialog1.SetButton((int)global::Android.Content.DialogButtonType.Negative, "cancel".Translate(),
                (sender, args) => ViewModel.CancelDataLoading.Execute(null));

            _dialog2.SetButton((int)global::Android.Content.DialogButtonType.Negative, "cancel".Translate(),
                (sender, args) => ViewModel.ResourcesLoadVM.CancelDataLoading.Execute(null));

            // [HACK] Deselect the ItemsViewModel's selected item. 
            ViewModel.DeselectSelectedItem.Execute(null);

            // Data is loaded only when there are no items yet and the view model is not a bucket;
            // an empty bucket is left as it is.
            if (ViewModel.Items == null || ViewModel.Items.Count == 0)
            {
                if( ! ViewModel.IsBucket)
                {
                    ViewModel.LoadData.Execute(null);
                }
            }
            
            // On every change to the items collection the side filter fragment, if one was placed,
            // is given the current FiltersVM again.
            RegisterDisposable(ViewModel.Items.Changed
                .Subscribe(_ =>
                {
                    if (_filtersFragment != null && _filtersFragment is FilterFragment)
                    {
                        (_filtersFragment as FilterFragment).ViewModel = ViewModel.FiltersVM;
                    }
                }));
            
            // Adds the refine item when the filters have data and removes it when they do not;
            // while _menu is still null the value is dropped, and OnCreateOptionsMenu then adds
            // the item itself from the current ShowData.
            RegisterDisposable(ViewModel.FiltersVM.WhenAnyValue(vm => vm.ShowData).Subscribe(showData =>
            {
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                {
                    if (_menu == null)
                        return;

                    if (showData)
                    {
                        if (_refineMenuItem == null)
                            _refineMenuItem = AddRefineMenuItem(_menu);

                        // The refine-first flow runs once: it toggles every select-all filter,
                        // opens the filters screen, clears the flag and only then does the initial
                        // list/map toggle postponed in OnCreate.
                        if (_showRefineFirst)
                        {
                            // ToList collects all indices before any toggle command runs, so the
                            // commands do not run while the Filters query is still being
                            // enumerated.
                            ViewModel.FiltersVM.Filters
                                .Where(f => f.IsSelectAllOption)
                                .Select(f => ViewModel.FiltersVM.Filters.IndexOf(f))
                                .ToList()
                                .ForEach(index => ViewModel.FiltersVM.ToggleFilterAtIndex.Execute(index));
                            DI.GetService<IECommunityRouter>().NavigateToFilters(ViewModel.FiltersVM, NavigationContext.Default);
                            _showRefineFirst = false;
                            ToggleView(false);
                        }
                    }
                    else if(_refineMenuItem != null)
                    {
                        _refineMenuItem = null;
                        _menu.RemoveItem(MENU_REFINE_ID);
                    }

                    // The customization hook runs after each ShowData change while the menu
                    // exists, not only when the menu is first built.
                    if (BaseActivity.Customize.AfterOnCreateMenu != null)
                        BaseActivity.Customize.AfterOnCreateMenu(this, _menu);
                });
            }));

            RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.StatusText).Subscribe(status =>
            {
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                {
                    _dialog1.SetMessage(status);
                });
            }));

            // Dialog 1 closes once loading has stopped and data is present, and it opens only
            // while loading, when it is not already showing, and when the list's pull-to-refresh
            // spinner is not active; loading stopped with no data leaves the dialog as it is.
            RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.ShowLoader, vm => vm.ShowData, (showLoader, showData) => new { loader = showLoader, data = showData })
                .Subscribe(a =>
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        if (!a.loader && a.data)
                        {
                            _dialog1.Dismiss();
                        }
                        else if (a.loader && !_dialog1.IsShowing)
                        {
                            if (_listFragment == null || _listFragment.SwipeRefreshLayout == null || !_listFragment.SwipeRefreshLayout.Refreshing)
                            {
                                _dialog1.Indeterminate = true;
                                _dialog1.Show();
                            }
                        }
                    }))
            );

            // Resource loading is optional; without ResourcesLoadVM dialog 2 is created but never
            // shown.
            if (ViewModel.ResourcesLoadVM != null)
            {
                RegisterDisposable(ViewModel.ResourcesLoadVM.WhenAnyValue(vm => vm.ShowLoader)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(showloader => CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        if (showloader)
                        {
                            // Dialog 2 is switched to a determinate horizontal bar on 0 to 100
                            // each time it opens.
                            if (!_dialog2.IsShowing)
                            {
                                _dialog2.Indeterminate = false;
                                _dialog2.SetProgressStyle(ProgressDialogStyle.Horizontal);
                                _dialog2.Max = 100;
                                _dialog2.Show();
                            }
                        }
                        else
                        {
                            _dialog2.Dismiss();
                        }
                    })));

                RegisterDisposable(ViewModel.ResourcesLoadVM.WhenAnyValue(vm => vm.Progress)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(progress => CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        // Progress arriving while the dialog is hidden is ignored; with Max 100, a
                        // Progress of 0.42 shows 42, and the cast truncates, so 0.999 shows 99.
                        if (_dialog2.IsShowing)
                        {
                            _dialog2.Progress = (int)(progress * 100);
                        }
                    })));

                RegisterDisposable(ViewModel.ResourcesLoadVM.WhenAnyValue(vm => vm.StatusText)
                    .Subscribe(status => CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        _dialog2.SetMessage(status);
                    })));
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Stored for the subscriptions in SetupBindings, which skip their menu work while this
            // is null.
            _menu = menu;

            // Each call to this method registers another ShowMapButton subscription alongside the
            // earlier ones.
            RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.ShowMapButton)
                .Subscribe(showMapButton =>
                {
                    // Register when the ShowMapButton property of the view model changes, to handle the case where the items
                    // are loaded after the activity is created.
                    // Otherwise, it is not really necessary to register it if the items are already loaded when the activity
                    // is created.
                    // Each value is handled on the UI thread, in the order the values came.
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        // The toggle is added only when the view model asks for a map button, the
                        // map is enabled and no toggle item exists yet; in any other case an
                        // existing item is removed and the field cleared, so a later value can add
                        // it again.
                        if (showMapButton && _enableMap && _toggleMenuItem == null)
                        {
                            _toggleMenuItem = AddToggleMenuItem(menu);

                            if (BaseActivity.Customize.AfterOnCreateMenu != null)
                                BaseActivity.Customize.AfterOnCreateMenu(this, menu);
                        }
                        else if (_toggleMenuItem != null)
                        {
                            menu.RemoveItem(_toggleMenuItem.ItemId);
                            _toggleMenuItem = null;
                        }
                    });
                })
            );

            // Covers a ShowData value that the SetupBindings handler dropped because the menu did
            // not exist yet.
            if (ViewModel.FiltersVM.ShowData)
            {
                _refineMenuItem = AddRefineMenuItem(menu);
            }

            // The search view is built in code; this activity is its listener, so each keystroke
            // reaches OnQueryTextChange.
            _searchview = new SearchView(this);
            _searchview.SetOnQueryTextListener(this);
            _searchview.Iconified = true;

            // The inner views are found by the support library's own ids for the text field,
            // plate, close button and search button, then recoloured or given new images.
            var txtSearch = (TextView)_searchview.FindViewById(Resource.Id.search_src_text);
            txtSearch.SetTextColor(AResource.Color.SearchViewTextColor.ToAndroidColor());

            var searchPlate = _searchview.FindViewById<LinearLayout>(Resource.Id.search_plate);
            searchPlate.Background.SetColorFilter(AResource.Color.SearchViewBackgroundColor.ToAndroidColor(), Android.Graphics.PorterDuff.Mode.SrcAtop);

            // Loupe positionnée devant 
            var searchTextView = _searchview.FindViewById<TextView>(Resource.Id.search_src_text);

            // The hint is three spaces whose middle character is replaced by the search icon (span
            // 1 to 2, exclusive at both ends), leaving one space on each side.
            SpannableStringBuilder spannableStringBuilder = new SpannableStringBuilder("   ");
            
            var icon = this.Resources.GetDrawable(Resource.Drawable.ic_action_action_search);
            icon.SetColorFilter(AResource.Color.ActionBarIconsColor.ToAndroidColor(), Android.Graphics.PorterDuff.Mode.SrcAtop);

            // The icon is sized 25% larger than the text: a 40 px text size gives a 50 by 50 px
            // icon.
            int textSize = (int)(searchTextView.TextSize * 1.25);
            icon.SetBounds(0, 0, textSize, textSize);

            spannableStringBuilder.SetSpan(new Android.Text.Style.ImageSpan(icon), 1, 2, Android.Text.SpanTypes.ExclusiveExclusive);
            
            // set the new hint with the image plus a second space character
            searchTextView.HintFormatted = spannableStringBuilder;
            
            // Searchview clear button
            ImageView closeButtonImage = (ImageView)_searchview.FindViewById(Resource.Id.search_close_btn);
            var closeDrawable = this.Resources.GetDrawable(Resource.Drawable.ic_action_content_clear);
            closeButtonImage.SetImageDrawable(closeDrawable);
            
            // Search button
            ImageView searchButtonImage = (ImageView)_searchview.FindViewById(Resource.Id.search_button);
            searchButtonImage.SetImageResource(Resource.Drawable.ic_action_action_search);

            // The search item gets no explicit id; CollapseActionView lets it expand into the
            // search view and collapse back to its icon.
            var searchMenu = menu.Add("search".Translate())
                .SetIcon(ActionBarIcon.Create(Resource.Drawable.ic_action_action_search, null))
                .SetActionView(_searchview);

            searchMenu.SetShowAsAction(ShowAsAction.IfRoom | ShowAsAction.CollapseActionView);
            
            return base.OnCreateOptionsMenu(menu);
        }

        IMenuItem AddToggleMenuItem(IMenu menu)
        {
            // OnOptionsItemSelected matches on MENU_TOGGLE_ID.
            var toggleMenuItem = menu.Add(0, MENU_TOGGLE_ID, 0, "map".Translate());
            // The icon offers the mode not shown, while the title always starts as the translated
            // map text until ToggleView sets it.
            var icon = _displayingList ? AResource.Drawable.IcMenuMap : AResource.Drawable.IcMenuList;
            toggleMenuItem.SetIcon(ActionBarIcon.Create(icon, null));
            toggleMenuItem.SetEnabled(true);
            toggleMenuItem.SetShowAsAction(ShowAsAction.IfRoom);

            return toggleMenuItem;
        }
        
        IMenuItem AddRefineMenuItem(IMenu menu)
        {
            // Order 1 places refine after the toggle item, which uses order 0.
            var menuitem = menu.Add(0, MENU_REFINE_ID, 1, "refine".Translate());
            menuitem.SetEnabled(true);
            menuitem.SetShowAsAction(ShowAsAction.IfRoom);

            // The icon follows RefineButtonIcon for as long as the activity's subscriptions live,
            // and each call adds another such subscription.
            RegisterDisposable(ViewModel.FiltersVM.WhenAnyValue(vm => vm.RefineButtonIcon).Subscribe(icon =>
            {
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                {
                    menuitem.SetIcon(ActionBarIcon.Create(icon.ToDrawable(false), null));
                });
            }));

            return menuitem;
        }

        /// <summary>
        /// Because the activity attribute handles orientation and screen size changes itself, the
        /// activity is not recreated, so the container width is recomputed here instead.
        /// </summary>
        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            
            int desiredWidth = 0;
            
            // we take into consideration the width of the right-side.
            int currentWidth = this.WindowManager.DefaultDisplay.Width;
            
            // With the panel open, the container gets the display width minus the panel width:
            // 1280 px minus a 400 px panel gives 880 px.
            if (_filtersDisplaying)
            {
                // Width of the refine panel.
                int panelWidth = _filtersContainer.LayoutParameters.Width;
                // Substract with the width of the refine panel.
                desiredWidth = currentWidth - panelWidth;
            }
            else
            {
                desiredWidth = currentWidth;
            }
            
            AnimateFragmentContainer(desiredWidth);
        }
        
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == MENU_TOGGLE_ID)
            {
                ToggleView(animated: true);
            }
            else if (item.ItemId == MENU_REFINE_ID)
            {
                ViewModel.ShowFilters.Execute(null);
            }

            // Every item, handled or not, is still passed to the base, which keeps any handling it
            // does, such as home/up.
            return base.OnOptionsItemSelected(item);
        }

        void AnimateFragmentContainer(int toWidth)
        {
            // FillAfter keeps the animation's end state applied after the 300 ms animation ends.
            var crossFadeAnimation = new WidthAnimation(_fragmentContainer, toWidth);
            crossFadeAnimation.FillAfter = true;
            crossFadeAnimation.Duration = 300;
            _fragmentContainer.StartAnimation(crossFadeAnimation);
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Releases the subscriptions held in _subscribers, if any, and clears the field so it
            // is not disposed twice.
            if (_subscribers != null)
            {
                _subscribers.Dispose();
                _subscribers = null;
            }

            // Item ordering is cancelled whenever the activity leaves the foreground, whatever the
            // order-by-distance flag says.
            ViewModel.CancelItemsOrdering.Execute(null);
        }

        #region IReportingActivity implementation

        public override string ScreenName()
        {
            // The analytics screen name is built from the view model's title.
            return AnalyticsEvents.Screens.SummaryWithTitle(ViewModel.Title);

        }

        #endregion

        #region IViewFor implementation

        public ItemsViewModel ViewModel { get; set; }

        /// <summary>
        /// Explicit IViewFor implementation; setting a value that is not an ItemsViewModel throws
        /// InvalidCastException from the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get
            {
                return ViewModel;
            }
            set
            {
                ViewModel = (ItemsViewModel) value;
            }
        }

        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // On destroy, ordering is cancelled again only when items were ordered by distance.
            if (_orderItemsByDistance)
                ViewModel.CancelItemsOrdering.Execute(null);
        }

        public bool OnQueryTextChange(string newText)
        {
            // Every change, including clearing the box, is pushed to SearchTerm at once; returning
            // true marks the change as handled.
            ViewModel.SearchTerm = newText;

            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {

            // Returning true tells the search view the submit was handled, so it skips its default
            // submit action; searching already happens as the text changes.
            return true;
        }

        #region IFilterListViewAdapter implementation

        public bool HasSidePanel()
        {
            // A side panel is offered only on devices the toolkit reports as pads.
            return Mirivan.Mobile.Toolkit.Device.IsPad();
        }

        public void PopulateSideFragmentIfNeeded(Android.Support.V4.App.Fragment filtersFragment)
        {
            // Only the first fragment is placed; later calls are ignored even when they pass a
            // different fragment.
            if (_filtersFragment == null)
            {
                _filtersFragment = filtersFragment;
                var tans = this.SupportFragmentManager.BeginTransaction();
                tans.Replace(Resource.Id.filters_container, filtersFragment);
                tans.Commit();
            }
        }

        public Android.Support.V4.App.Fragment SidePanelFragment()
        {
            return _filtersFragment;
        }

        /// <summary>
        /// Opens or closes the side filter panel by animating the item container's width and then
        /// flipping _filtersDisplaying.
        /// </summary>
        public void ToggleSidePanel()
        {
            var currentWidth = this.WindowManager.DefaultDisplay.Width;
            var desiredWidth = 0;

            // Closing gives the container the full display width; on pads the list header is shown
            // again at wrap-content height (-2) and the panel is hidden, while elsewhere only the
            // width changes.
            if (_filtersDisplaying)
            {
                desiredWidth = currentWidth;

                if (MobileDevice.IsPad)
                {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        if (_listFragment != null && _listFragment.HeaderView != null)
                        {
                            _listFragment.HeaderView.Visibility = ViewStates.Visible;
                            _listFragment.HeaderView.LayoutParameters.Height = -2;
                        }

                        _filtersContainer.Visibility = ViewStates.Gone;
                        _filtersSeparator.Visibility = ViewStates.Gone;
                    });
                }
            }
            else
            {
                // Opening subtracts the panel's width and shows it; on a pad, if the remaining
                // width is at most 500 px (800 minus a 400 px panel gives 400), the list header is
                // hidden with zero height.
                int panelWidth = _filtersContainer.LayoutParameters.Width;
                desiredWidth = currentWidth - panelWidth;
                _filtersContainer.Visibility = ViewStates.Visible;
                _filtersSeparator.Visibility = ViewStates.Visible;

                if (MobileDevice.IsPad && desiredWidth <= 500)
                {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        if (_listFragment != null && _listFragment.HeaderView != null)
                        {
                            _listFragment.HeaderView.Visibility = ViewStates.Gone;
                            _listFragment.HeaderView.LayoutParameters.Height = 0;
                        }
                    });
                }
            }

            AnimateFragmentContainer(desiredWidth);
            _filtersDisplaying = !_filtersDisplaying;

            // Needed to update column number on fragment already added to the view.
            // This can happen after a screen rotation.
            if (_listFragment != null && _listFragment.IsAdded)
            {
                // The column refresh takes density-independent pixels: 880 px at density 2 gives
                // 440 dp.
                float desiredWidthDP = desiredWidth / this.Resources.DisplayMetrics.Density;
                _listFragment.RefreshNumberOfColumns((int) (desiredWidthDP));
            }
        }
        #endregion

        string _serviceId;
        bool _enableMap;
        bool _showMapFirst;
        bool _showRefineFirst;
        bool _orderItemsByDistance;
        /// <summary>
        /// Null until OnCreateOptionsMenu runs, which is why the menu-editing handlers check it
        /// first.
        /// </summary>
        IMenu _menu;
        IMenuItem _toggleMenuItem;
        IMenuItem _refineMenuItem;
        IMenuItem _searchMenuItem;
        SearchView _searchview;
        ItemsFragment _listFragment;
        Android.Support.V4.App.Fragment _mapFragment;
        CompositeDisposable _subscribers;
        /// <summary>
        /// _dialog1 shows item loading with an indeterminate spinner; _dialog2 shows resource
        /// loading with a percentage bar.
        /// </summary>
        ProgressDialog _dialog1, _dialog2;
        TextView _statusTextView;
        LinearLayout _fragmentContainer;
        LinearLayout _filtersContainer;
        LinearLayout _filtersSeparator;
        /// <summary>
        /// True while the side panel is open; only ToggleSidePanel flips it, and the width
        /// calculations read it.
        /// </summary>
        bool _filtersDisplaying;
        Android.Support.V4.App.Fragment _filtersFragment;
    }
}
