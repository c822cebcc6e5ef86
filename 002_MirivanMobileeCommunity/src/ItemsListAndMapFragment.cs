/*
 * Shows a list of items and, optionally, a map of them, swapping the two in a child container and,
 * on tablets, sliding a filters panel in beside them. OnCreate reads the hosting activity's intent
 * extras to decide which view comes first and builds the child fragments. OnCreateView finds the
 * layout views and calls SetupBindings, which subscribes to the view model so progress dialogs and
 * menu items follow its loading and filter state. Menu items are added and removed both from these
 * subscriptions and from OnCreateOptionsMenu, so the stored menu and menu item fields are shared
 * between them.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using Mirivan.Mobile.Toolkit;
using Splat;
using ReactiveUI;
using i18nNet;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Acts as the search view's query listener itself, so each text change in the action bar
	/// search box goes straight to the view model's search term.
	/// </summary>
	public class ItemsListAndMapFragment : BaseFragment, SearchView.IOnQueryTextListener
	{
		/// <summary>
		/// Item ids for the menu entries added here; OnOptionsItemSelected and the ShowData
		/// subscription match on them.
		/// </summary>
		const int MENU_TOGGLE_ID = 100;
		const int MENU_REFINE_ID = 101;
		const int MENU_SEARCH_ID = 102;

		/// <summary>
		/// Keys read from the hosting activity's intent in OnCreate; ExtraViewModel is the key
		/// under which the filters view model is passed to FilterActivity.
		/// </summary>
		public const string EXTRA_CONTRACT = "contract";
		public const string EXTRA_SERVICE_ID = "serviceId";
		public const string EXTRA_ITEMS_IDS = "itemsids";
		public const string EXTRA_ENABLE_MAP = "enableMap";
		public const string EXTRA_LIVE_DATA = "liveData";
		public const string EXTRA_SHOW_MAP_FIRST = "showMapFirst";
		public const string EXTRA_SHOW_REFINE_FIRST = "showRefineFirst";
		public const string EXTRA_ORDER_ITEMS_BY_DISTANCE = "orderItemsByDistance";
		public const string EXTRA_FORCE_REFRESH = "forceRefresh";
		public const string ExtraViewModel = "viewmodel";

		string _serviceId;
		bool _enableMap;
		bool _showMapFirst;
		bool _showRefineFirst = false;
		bool _orderItemsByDistance = false;
		bool _forceRefresh = false;

		IMenu _menu;
		IMenuItem _toggleMenuItem;
		IMenuItem _refineMenuItem;
		IMenuItem _searchMenuItem;
		SearchView _searchview;

		ItemsFragment _listFragment;
		Android.Support.V4.App.Fragment _mapFragment;
		CompositeDisposable _subscribers;

		ProgressDialog _dialog1;
		ProgressDialog _dialog2;

		ImageView _backgroundImageView;
		TextView _statusTextView;

		//final container for the list/map fragment
		LinearLayout _fragmentContainer;

		//layout displayed to the right of the list fragment
		LinearLayout _filtersContainer;
		LinearLayout _filtersSeparator;

		//when the sidebar is open or closed
		bool _filtersDisplaying;

		//the actual fragment for filters
		Android.Support.V4.App.Fragment _filtersFragment;

		public bool AutoLoadItems { get; set; }

		/// <summary>
		/// Static hooks shared by every instance that supply the child fragments instead of the
		/// defaults. A custom items fragment that comes back null falls back to the default, while
		/// a custom map fragment is used as returned.
		/// </summary>
		public class Customize
		{
			public static Func<ItemsViewModel, Android.Support.V4.App.Fragment> GetCustomMapFragment;
			public static Func<ItemsViewModel, ItemsFragment> GetCustomItemsFragment;
		}

		/// <summary>
		/// The view model is assigned as a property, not through fragment arguments, and OnCreate
		/// and SetupBindings dereference it, so it must be set before the fragment is added.
		/// </summary>
		public static ItemsListAndMapFragment NewInstance (ItemsViewModel vm, bool autoLoadItems)
		{
			var fragment = new ItemsListAndMapFragment (){ ViewModel = vm, AutoLoadItems = autoLoadItems };
			
			return fragment;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			// Extras come from the activity's intent, not the fragment arguments; a missing
			// contract stays null and is passed on to the items fragment.
			string contract = Activity.Intent.HasExtra (EXTRA_CONTRACT) ? Activity.Intent.GetStringExtra (EXTRA_CONTRACT) : null;

			if (Activity.Intent.HasExtra (EXTRA_SERVICE_ID)) {
				_serviceId = Activity.Intent.GetStringExtra (EXTRA_SERVICE_ID);
			}

			base.OnCreate (savedInstanceState);
			HasOptionsMenu = true;

			_showMapFirst = Activity.Intent.GetBooleanExtra (EXTRA_SHOW_MAP_FIRST, false);
			// The map defaults to enabled only when it is asked to show first, so passing
			// showMapFirst alone is enough to get both.
			_enableMap = Activity.Intent.GetBooleanExtra (EXTRA_ENABLE_MAP, _showMapFirst);
			_showRefineFirst = Activity.Intent.GetBooleanExtra (EXTRA_SHOW_REFINE_FIRST, false);
			_orderItemsByDistance = Activity.Intent.GetBooleanExtra (EXTRA_ORDER_ITEMS_BY_DISTANCE, false);
			_forceRefresh = Activity.Intent.GetBooleanExtra (EXTRA_FORCE_REFRESH, false);

			//From the item detail view, we always want to go back to the list, not the map!
			ViewModel.ShouldNavigateOnItemsDetail = true;

			_listFragment = GetItemsFragment (contract);

			// When the map is disabled _mapFragment stays null, and the toggle menu item is never
			// added either, since its add path also checks _enableMap.
			if (_enableMap) {
				if (ItemsListAndMapFragment.Customize.GetCustomMapFragment != null) {
					_mapFragment = Customize.GetCustomMapFragment.Invoke (ViewModel);
				} else {
					ItemsMapFragment fragment = ItemsMapFragment.NewInstance (ViewModel);
					fragment.DefaultCoordinates = new CVLocationCoordinate2D (-1337, -1337);
					fragment.DefaultZoom = 8;
					_mapFragment = fragment;
				}
			}

			// ToggleView shows the view opposite this flag and then flips it, so seeding it with
			// _showMapFirst makes the first toggle land on the requested view: true shows the map
			// and leaves the flag false, false shows the list and leaves it true.
			_displayingList = _showMapFirst;

			//we don't want to load data twice
			if (!_showRefineFirst) {
				// When the refine view comes first, this initial toggle is left to the
				// FiltersVM.ShowData subscription, which navigates to the filters and then
				// toggles.
				ToggleView (false);
			}

			if (_filtersContainer != null) {
				_filtersContainer.Visibility = ViewStates.Gone;
				_filtersSeparator.Visibility = ViewStates.Gone;
			}
		}

		public override Android.Views.View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The filter containers and background image are null-checked before use here and in
			// OnCreateView's later steps.
			var view = inflater.Inflate (Resource.Layout.activity_items, container, false);

			_statusTextView = view.FindViewById<TextView> (AResource.Id.StatusTextView);
			_fragmentContainer = view.FindViewById<LinearLayout> (AResource.Id.FragmentContainer);
			_filtersContainer = view.FindViewById<LinearLayout> (Resource.Id.filters_container);
			_filtersSeparator = view.FindViewById<LinearLayout> (Resource.Id.filters_separator);
			_backgroundImageView = view.FindViewById<ImageView> (Resource.Id.background_imageview);

			((BaseActivity)Activity).SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			((BaseActivity)Activity).SupportActionBar.SetDisplayShowCustomEnabled (true);

			if (_filtersContainer != null) {
				_filtersContainer.Visibility = ViewStates.Gone;
			}
			if (_filtersSeparator != null) {
				_filtersSeparator.Visibility = ViewStates.Gone;
			}

			// Runs on every view creation, so each new view gets fresh dialogs and subscriptions.
			SetupBindings();

			if (_backgroundImageView != null && ViewModel != null && ViewModel.BackgroundImagePath != null) {
				ImageViewTool.SetImageFromFile (ViewModel.BackgroundImagePath, _backgroundImageView, null);
			}

			return view;
		}

		/// <summary>
		/// Virtual so subclasses can supply their own list fragment; the default asks the static
		/// hook first and uses ItemsFragment.NewInstance when the hook is unset or returns null.
		/// </summary>
		protected virtual ItemsFragment GetItemsFragment(string contract)
		{
			ItemsFragment fragment = null;

			if (ItemsListAndMapFragment.Customize.GetCustomItemsFragment != null) {
				fragment = ItemsListAndMapFragment.Customize.GetCustomItemsFragment.Invoke (ViewModel);
			} 

			if (fragment == null) {
				fragment = ItemsFragment.NewInstance (contract, ViewModel);
			}

			return fragment;
		}

		public bool IsDisplayingSidePanel()
		{
			return _filtersDisplaying;
		}

		bool _displayingList = true;
		/// <summary>
		/// Swaps the child container between map and list; after the call the flag tells which one
		/// is showing. Each call also sends an analytics event, including the initial calls from
		/// OnCreate and the ShowData subscription.
		/// </summary>
		protected void ToggleView(bool animated)
		{
			//Toggle display view
			Android.Support.V4.App.Fragment targetFragment = null;
			if (_displayingList) {
				targetFragment = _mapFragment;
			} else {
				targetFragment = _listFragment;
				//update the number of columns in case the device has been rotated and the list needs to resize (new number of columns)
				_listFragment.RefreshNumberOfColumns(0);
			}

			_displayingList = !_displayingList;

			if (_toggleMenuItem != null) {
				// The item names the view not on screen: map icon and title while the list shows,
				// list ones while the map shows.
				int icon = _displayingList ? AResource.Drawable.IcMenuMap : AResource.Drawable.IcMenuList;
				string title = _displayingList ? "map".Translate () : "list".Translate ();
				_toggleMenuItem.SetIcon (ActionBarIcon.Create (icon, null));
				_toggleMenuItem.SetTitle (title);
			}

			//replace current fragment with desired view
			Android.Support.V4.App.FragmentTransaction fragmentTransaction = ChildFragmentManager.BeginTransaction ();
			// Replace removes whatever child fragment the container holds, so only one of list or
			// map is attached at a time.
			fragmentTransaction.Replace (AResource.Id.FragmentContainer, targetFragment);
			fragmentTransaction.Commit ();

			//analytics
			string analyticsMode = _displayingList ? "Mode Liste" : "Mode Carte";

			DI.GetService<IAnalyticsClient> ().SendEvent (new AnalyticsEvent ("Action Utilisateur", "Bouton Touché", analyticsMode, null));
		}

		public override void OnResume ()
		{
			base.OnResume ();

			// Runs on every resume, so the ordering cancelled in OnPause starts again.
			StartGPSIfNeeded ();
		}

		/// <summary>
		/// Creates two non-cancelable progress dialogs, _dialog1 for the main data load and
		/// _dialog2 for the resource download, each with a cancel button that runs the matching
		/// view model's cancel command, then subscribes the UI to the view model.
		/// </summary>
		void SetupBindings ()
		{
			//wait dialog
			_dialog1 = CVProgressDialog.CreateProgressDialog (Activity);
			_dialog1.SetCancelable (false);
			_dialog2 = CVProgressDialog.CreateProgressDialog (Activity);
			_dialog2.SetCancelable (false);
			_dialog1.SetButton ((int)DialogButtonType.Negative, "cancel".Translate (), (sender, args) => {
				ViewModel.CancelDataLoading.Execute (null);
			});
			_dialog2.SetButton ((int)DialogButtonType.Negative, "cancel".Translate (), (sender, args) => {
				ViewModel.ResourcesLoadVM.CancelDataLoading.Execute (null);
			});

			ViewModel.DeselectSelectedItem.Execute (null);

			// Data is loaded only when the collection is empty, the view model is not a bucket and
			// AutoLoadItems is set; ForceRefresh comes from the forceRefresh intent extra.
			if (ViewModel.Items == null || ViewModel.Items.Count == 0) {
				//Only call loadData if the ItemsListFragment is not a bucket, there are no items
				if (!ViewModel.IsBucket && AutoLoadItems) {
					var loadOptions = LoadingViewModelLoadDataOptions.Default;
					loadOptions.ForceRefresh = _forceRefresh;
					ViewModel.LoadData.Execute (loadOptions);
				}
			}

			RegisterDisposable (
				ViewModel.Items.Changed.Subscribe (_ => {
					// Each change of the collection reruns the position-based ordering.
					StartGPSIfNeeded ();

					//update viewmodel in refine filters fragment, when the collection changes (this enables 'offline' filtering, without extra network calls -> less battery consumption)
					if (_filtersFragment != null && _filtersFragment is FilterFragment) {
						(_filtersFragment as FilterFragment).ViewModel = ViewModel.FiltersVM;
					}

				})
			);

			RegisterDisposable (
				ViewModel.FiltersVM.WhenAnyValue (vm => vm.ShowData)
					.Subscribe (showData => {
					CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
						// The menu may not exist yet when ShowData first emits;
						// OnCreateOptionsMenu then adds the refine item from the current ShowData
						// value.
						if (_menu == null) {
							return;
						}
						if (showData) {
							if (_refineMenuItem == null) {
								_refineMenuItem = AddRefineMenuItem (_menu);
							}
							// Runs at most once, since the flag is cleared right after navigating;
							// the ToggleView below is the first toggle, the one OnCreate skipped.
							if (_showRefineFirst) {
								//display refine view
								DI.GetService<IECommunityRouter>().NavigateToFilters(ViewModel.FiltersVM, NavigationContext.Default);
								_showRefineFirst = false;

								//if there is a map available, display the list first
								ToggleView(false);
							}
						} else if (_refineMenuItem != null) {	
							// Removed by its fixed id, and the field is cleared so a later
							// ShowData of true adds it again.
							_refineMenuItem = null;
							_menu.RemoveItem (MENU_REFINE_ID);
						}
						// The activity-level menu hook runs again after each change so it sees the
						// updated menu.
						if (BaseActivity.Customize.AfterOnCreateMenu != null) {
							BaseActivity.Customize.AfterOnCreateMenu (Activity, _menu);
						}
					});
				})
			);

			RegisterDisposable (
				ViewModel.WhenAnyValue (vm => vm.StatusText)
					.Subscribe (status => {
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
						_dialog1.SetMessage (status);
					});
				})
			);

			RegisterDisposable (
				ViewModel.WhenAnyValue(vm => vm.ShowLoader, vm => vm.ShowData, (showLoader, showData) => new{loader = showLoader, data = showData})
					.Subscribe(a => {
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
						// With the loader off and data present the dialog closes; with the loader
						// on it opens unless it is already open or the list's swipe-to-refresh
						// spinner is running, so two indicators never show together. With both
						// flags false the dialog is left as it is.
						if (!a.loader && a.data) {
							_dialog1.Dismiss ();
						} else if (a.loader) {
							if (_dialog1.IsShowing == false) {
								if (_listFragment == null || _listFragment.SwipeRefreshLayout == null || _listFragment.SwipeRefreshLayout.Refreshing == false) {
									_dialog1.Indeterminate = true;
									_dialog1.Show ();
								}
							}
						}
					});
				})
			);

			// Resource-loading bindings exist only when the view model has a ResourcesLoadVM,
			// though _dialog2 is created either way.
			if (ViewModel.ResourcesLoadVM != null) {
				RegisterDisposable (
					ViewModel.ResourcesLoadVM.WhenAnyValue (vm => vm.ShowLoader)
						.ObserveOn(RxApp.MainThreadScheduler)
						.Subscribe (showloader => {
						CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
							if (showloader) {
								if (!_dialog2.IsShowing) {
									// Unlike _dialog1, this dialog shows a determinate horizontal
									// bar from 0 to 100, fed by the Progress subscription below.
									_dialog2.Indeterminate = false;
									_dialog2.SetProgressStyle (ProgressDialogStyle.Horizontal);
									_dialog2.Max = 100;
									_dialog2.Show ();
								}
							} else {
								_dialog2.Dismiss ();
							}
						});
					})
				);
				RegisterDisposable (
					ViewModel.ResourcesLoadVM.WhenAnyValue (vm => vm.Progress)
						.ObserveOn(RxApp.MainThreadScheduler)
						.Subscribe (progress => {
						CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
							if (_dialog2.IsShowing) {
								// Scaled to the dialog's 0 to 100 range and truncated by the cast,
								// so a fractional progress of 0.425 shows as 42; updates arriving
								// while the dialog is hidden are dropped.
								_dialog2.Progress = (int)(progress * 100);
							}
						});
					})
				);
				RegisterDisposable (
					ViewModel.ResourcesLoadVM.WhenAnyValue (vm => vm.StatusText)
						.Subscribe (status => {
						CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
							_dialog2.SetMessage (status);
						});
					})
				);
			}
		}

		/// <summary>
		/// Runs the view model's OrderItemsUsingUserPosition command with no check of its own; it
		/// is called on resume and on each change of the item collection.
		/// </summary>
		void StartGPSIfNeeded()
		{
			ViewModel.OrderItemsUsingUserPosition.Execute (null);
		}

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			// Stored so the subscriptions in SetupBindings can add or remove items later.
			_menu = menu;

			// Subscribes anew each time the menu is created; the toggle item is added only when
			// the view model asks for the map button and the intent enabled the map.
			RegisterDisposable (
				ViewModel.WhenAnyValue (vm => vm.ShowMapButton)
					.Subscribe (showMapButton => {
					// Each value is handled on the UI thread, in the order the values came, so a
					// removal never races with a queued add.
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
						if (showMapButton && _enableMap && _toggleMenuItem == null) {
							_toggleMenuItem = AddToggleMenuItem (menu);
							if (BaseActivity.Customize.AfterOnCreateMenu != null) {
								BaseActivity.Customize.AfterOnCreateMenu (Activity, menu);
							}
						} else if (_toggleMenuItem != null) {
							menu.RemoveItem (_toggleMenuItem.ItemId);
							_toggleMenuItem = null;
						}
					});
				})
			);

			// Covers a ShowData that was already true before the menu existed.
			if (ViewModel.FiltersVM.ShowData) {
				_refineMenuItem = AddRefineMenuItem (menu);
			}

			// Search is shown unless the parent service uses the gallery cell style or its id
			// contains "photos"; with no parent or no parent id it is always shown.
			var cond = true;
			if (ViewModel.Parent != null && ViewModel.Parent.Id != null) {
				cond = ViewModel.Parent.CellsStyle != Service.CellStyle.Galery && !ViewModel.Parent.Id.Contains ("photos");
			}
			

			if (cond) {
				////SearchView
				_searchview = new SearchView (Activity);
				_searchview.SetOnQueryTextListener (this);
				_searchview.Iconified = true;

				var autocomplete = _searchview.FindViewById (Resource.Id.search_src_text) as AutoCompleteTextView;
				autocomplete.SetTextColor (AResource.Color.SearchViewTextColor.ToAndroidColor ());

				_searchview.FindViewById<LinearLayout> (Resource.Id.search_plate).Background.SetColorFilter (AResource.Color.SearchViewBackgroundColor.ToAndroidColor (), PorterDuff.Mode.SrcAtop);

				//Set custom search icon
				var textView = _searchview.FindViewById<EditText> (Resource.Id.search_src_text) as TextView;
				// The ImageSpan covers index 1 up to 2, the middle space, so the hint reads as a
				// search icon with a space on each side.
				var ssb = new SpannableStringBuilder ("   "); //Extra Whitespaces for showing Icon
					
				var searchIcon = Resources.GetDrawable (Resource.Drawable.ic_action_action_search);
				searchIcon.SetColorFilter (AResource.Color.ActionBarIconsColor.ToAndroidColor (), PorterDuff.Mode.SrcAtop);

				// The icon is scaled to 1.25 times the text size, so 40 px text gives a 50 px
				// square icon.
				int textSize = (int)(textView.TextSize * 1.25);
				searchIcon.SetBounds (0, 0, textSize, textSize);
				ssb.SetSpan (new ImageSpan (searchIcon), 1, 2, SpanTypes.ExclusiveExclusive);
				textView.HintFormatted = ssb;

				//customize close icon,search icon
				ImageView closeIcon = (ImageView)_searchview.FindViewById (Resource.Id.search_close_btn);
				Drawable closeDrawable = Resources.GetDrawable (Resource.Drawable.ic_action_content_clear);
				closeIcon.SetImageDrawable (closeDrawable);
				((ImageView)_searchview.FindViewById (Resource.Id.search_button)).SetImageResource (Resource.Drawable.ic_action_action_search);


				// CollapseActionView lets the search view expand from the icon and collapse back
				// when closed.
				var menuitem = menu.Add ("search".Translate ())
					.SetIcon (ActionBarIcon.Create (Resource.Drawable.ic_action_action_search, null))
					.SetActionView (_searchview)
					.SetShowAsAction (ShowAsAction.IfRoom | ShowAsAction.CollapseActionView);
			}

			base.OnCreateOptionsMenu (menu, inflater);
		}


		/// <summary>
		/// Uses the same icon and title rule as ToggleView, so the item is correct whenever it is
		/// added.
		/// </summary>
		IMenuItem AddToggleMenuItem (IMenu menu)
		{
			string title = _displayingList ? "map".Translate () : "list".Translate ();
			var menuitem = menu.Add (0, MENU_TOGGLE_ID, 0, title);
			int icon = _displayingList ? AResource.Drawable.IcMenuMap : AResource.Drawable.IcMenuList;
			menuitem.SetIcon (ActionBarIcon.Create (icon, null));
			menuitem.SetEnabled (true);
			menuitem.SetShowAsAction (ShowAsAction.IfRoom);

			return menuitem;
		}

		IMenuItem AddRefineMenuItem (IMenu menu)
		{
			// Order 1 places refine after the toggle item, which uses order 0.
			var menuitem = menu.Add (0, MENU_REFINE_ID, 1, "refine".Translate ());
			menuitem.SetEnabled (true);
			menuitem.SetShowAsAction (ShowAsAction.IfRoom);

			// Each added refine item gets its own subscription that keeps its icon in step with
			// FiltersVM.RefineButtonIcon.
			RegisterDisposable (
				ViewModel.FiltersVM.WhenAnyValue (vm => vm.RefineButtonIcon)
					.Subscribe (icon => {
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
						menuitem.SetIcon (ActionBarIcon.Create (icon.ToDrawable (false), null));
					});
				})
			);

			return menuitem;
		}

		public override void OnConfigurationChanged (Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);

			// Recomputes the list width after rotation: full display width, minus the side panel's
			// layout width when it is open; a 1280 px display with a 400 px panel gives 880 px.
			var toWidth = 0;
			var fullWidth = Activity.WindowManager.DefaultDisplay.Width;
			if (_filtersDisplaying) {
				var sideFragmentWidth = _filtersContainer.LayoutParameters.Width;
				toWidth = fullWidth - sideFragmentWidth;
			} else {
				toWidth = fullWidth;
			}

			AnimateFragmentContainer (toWidth);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			if (item.ItemId == MENU_TOGGLE_ID) {
				//Toggle display view
				ToggleView (true);
			} else if (item.ItemId == MENU_REFINE_ID) {
				// On a tablet the filters open in a side panel and apply immediately; elsewhere a
				// FilterActivity is started with the filters view model in its intent.
				var vm = ViewModel.FiltersVM;
				////Display refine view
				if (HasSidePanel ()) {
					vm.ShouldApplyCriteriaImmediately = true;
					//if there is no side fragment, create it
					if (SidePanelFragment () == null) {
						FilterFragment sideFragment = FilterFragment.NewInstance (vm);
						PopulateSideFragmentIfNeeded (sideFragment);
					}
					ToggleSidePanel ();
				} else {
					Intent intent = new Intent (Activity, typeof(FilterActivity));
					intent.PutExtra<FiltersViewModel>(ExtraViewModel, vm);
					Activity.StartActivity (intent);
				}
			}
				
			// The base result is returned even for the items handled here.
			return base.OnOptionsItemSelected (item);
		}

		void AnimateFragmentContainer (int toWidth)
		{
			var anim = new WidthAnimation (_fragmentContainer, toWidth);
			// FillAfter keeps the container at the target width after the 300 ms animation ends.
			anim.FillAfter = true;
			anim.Duration = 300;
			_fragmentContainer.StartAnimation (anim);
		}

		public override void OnPause ()
		{
			base.OnPause ();

			if (_subscribers != null) {
				_subscribers.Dispose ();
				_subscribers = null;
			}

			// Ordering by user position stops whenever the fragment leaves the foreground;
			// OnResume starts it again.
			ViewModel.CancelItemsOrdering.Execute (null);
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();

			// A second cancel on destruction, only when the intent asked for ordering by distance.
			if (_orderItemsByDistance) {
				ViewModel.CancelItemsOrdering.Execute (null);
			}
		}

		public ItemsViewModel ViewModel {
			get;
			set;
		}

		/// <summary>
		/// Every keystroke updates the view model's search term, so filtering follows the typed
		/// text; returning true marks the change as handled.
		/// </summary>
		public bool OnQueryTextChange (string newText)
		{
			ViewModel.SearchTerm = newText;
			return true;
		}

		/// <summary>
		/// Submitting adds nothing, since the term is already applied on each change.
		/// </summary>
		public bool OnQueryTextSubmit (string query)
		{
			return true;
		}

		/// <summary>
		/// The side panel is tied to tablet devices; elsewhere filters open in their own activity.
		/// </summary>
		public bool HasSidePanel ()
		{
			return Mirivan.Mobile.Toolkit.Device.IsPad();
		}

		/// <summary>
		/// Only the first fragment passed is kept and attached to the filters container; later
		/// calls return without replacing it.
		/// </summary>
		public void PopulateSideFragmentIfNeeded (Android.Support.V4.App.Fragment filtersFragment)
		{
			if (_filtersFragment != null) {
				return;
			}
			_filtersFragment = filtersFragment;

			Android.Support.V4.App.FragmentTransaction ft = ChildFragmentManager.BeginTransaction ();
			ft.Replace (Resource.Id.filters_container, filtersFragment);
			ft.Commit ();
		}

		public Android.Support.V4.App.Fragment SidePanelFragment ()
		{
			return _filtersFragment;
		}

		/// <summary>
		/// Opens or closes the filters panel by animating the list container's width, then flips
		/// _filtersDisplaying and asks the list to recompute its columns for the new width.
		/// </summary>
		public void ToggleSidePanel ()
		{
			var fullWidth = Activity.WindowManager.DefaultDisplay.Width;
			var toWidth = 0;
			if (_filtersDisplaying) {
				//close sidepanel
				toWidth = fullWidth;
				if (MobileDevice.IsPad) {
					CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
						if (_listFragment != null && _listFragment.HeaderView != null) {
							_listFragment.HeaderView.Visibility = ViewStates.Visible;
							_listFragment.HeaderView.LayoutParameters.Height = LinearLayout.LayoutParams.WrapContent; 
						}
						_filtersContainer.Visibility = ViewStates.Gone;
						_filtersSeparator.Visibility = ViewStates.Gone;
					});
				}
			} else {
				//open sidepanel
				var sideFragmentWidth = _filtersContainer.LayoutParameters.Width;
				toWidth = fullWidth - sideFragmentWidth;
				
				_filtersContainer.Visibility = ViewStates.Visible;
				_filtersSeparator.Visibility = ViewStates.Visible;

				if (MobileDevice.IsPad) {
					// When the list would be 500 px wide or less, its header is hidden and
					// collapsed to zero height; closing the panel restores it.
					if (toWidth <= 500) {
						CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
							if (_listFragment != null && _listFragment.HeaderView != null) {
								_listFragment.HeaderView.Visibility = ViewStates.Gone;
								_listFragment.HeaderView.LayoutParameters.Height = 0;
							}
						});
					}
				}
			}
			
			AnimateFragmentContainer (toWidth);
			// Flipped after the target width is chosen, so the next call reverses this one.
			_filtersDisplaying = !_filtersDisplaying;
		
			if (_listFragment != null && _listFragment.IsAdded) {
				// Columns are computed in density-independent units: an 880 px width at density
				// 2.0 gives 440.
				var convertedWidth = toWidth / Resources.DisplayMetrics.Density;
				_listFragment.RefreshNumberOfColumns ((int)convertedWidth);
			}
		}
	}
}
