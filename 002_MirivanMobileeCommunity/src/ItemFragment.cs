/*
 * Shows one item in a fragment: the view model's HTML goes into a WebView, with an
 * action-categories widget below it inside a scroll view. While the fragment is resumed, reactive
 * subscriptions held in one CompositeDisposable react to the loader finishing, to the favourite
 * image and to the share command. Pausing disposes them and stops any audio or video in the page.
 * The options menu is filled by SetupMenu, called both from OnCreateOptionsMenu and from the
 * loader subscription; whichever call first finds both a menu and a loaded item adds the entries,
 * and this happens at most once per fragment. The static Customize hooks let host code add menu
 * entries, handle selections first and rewrite the HTML before it is shown.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Webkit;

using i18nNet;
using Newtonsoft.Json;
using ReactiveUI;

using Mirivan.Mobile.Toolkit;


namespace Mirivan.Mobile.eCommunity
{
	public class ItemFragment : BaseFragment, IViewFor<ItemViewModel>
	{
		/// <summary>
		/// Static hooks shared by every ItemFragment instance; each is null unless host code
		/// assigns it, and every call site checks for null before invoking it.
		/// </summary>
		public class Customize
		{
			public static Action<ItemViewModel, IMenu, MenuInflater> OnCreateOptionsMenu;
			/// <summary>
			/// Returning true skips the built-in switch in OnOptionsItemSelected; the base
			/// implementation still runs either way.
			/// </summary>
			public static Func<ItemViewModel, IMenuItem, bool> OnOptionsItemSelected;
			/// <summary>
			/// Receives ViewModel.Content and returns the HTML that is actually loaded into the
			/// WebView.
			/// </summary>
			public static Func<string, string> ConfigureItemContent;
		}
		WebView _webview;
		ScrollView _scrollview;
		ActionCategoriesWidget _actionCategoriesWidget;

		string _content;
		/// <summary>
		/// Holds the subscriptions made in OnResume; OnPause disposes it and sets it back to null.
		/// </summary>
		CompositeDisposable _resumed;

		/// <summary>
		/// These ids are used both when SetupMenu adds entries and when OnOptionsItemSelected
		/// dispatches; the order argument to Menu.Add is separate, e.g. the route entry has id 0
		/// but order 1.
		/// </summary>
		const int MenuRouteId = 0;
		const int MenuToggleId = 1;
		const int MenuFavoriteId = 2;
		const int MenuContactId = 3;
		const int MenuReminderId = 4;
		const int MenuShareId = 5;
		const int MenuFlashId = 6;

		// Can appears only once because this view is in viewpager
		bool _menuIsSet = false;
		/// <summary>
		/// Kept so UpdateFavouriteIcon can swap the icon when FavouritedButtonImage changes; stays
		/// null until SetupMenu adds the favourite entry.
		/// </summary>
		IMenuItem _favMenu;
		/// <summary>
		/// Assigned in OnCreateOptionsMenu; SetupMenu does nothing while this is still null.
		/// </summary>
		IMenu _menu;

		public ItemViewModel ViewModel { get; set; }

		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			set { ViewModel = (ItemViewModel)value; }
		}

		/// <summary>
		/// OnCreate calls into ViewModel straight away, so an instance needs its view model before
		/// it is attached; this factory sets it.
		/// </summary>
		public static ItemFragment NewInstance(ItemViewModel itemvm)
		{
			var fragment = new ItemFragment { ViewModel = itemvm };
			return fragment;
		}

		/// <summary>
		/// HasOptionsMenu makes the system call OnCreateOptionsMenu; the two setup calls run here,
		/// before OnCreateView reads ViewModel.ActionCategoriesViewModel.
		/// </summary>
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			HasOptionsMenu = true;

			ViewModel.SetupToolbarIfNeeded();
			ViewModel.SetupActionCategoriesIfNeeded();
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = inflater.Inflate(Resource.Layout.fragment_item, container, false);

			_webview = root.FindViewById<WebView>(Resource.Id.webview);
			_actionCategoriesWidget = root.FindViewById<ActionCategoriesWidget>(Resource.Id.action_categories_widget);
			_scrollview = root.FindViewById<ScrollView>(Resource.Id.scrollview);
			_actionCategoriesWidget.SetScrollView(_scrollview);
			_actionCategoriesWidget.ViewModel = ViewModel.ActionCategoriesViewModel;
			_webview.Setup(Activity, ViewModel);

			return root;
		}

		public override void OnResume()
		{
			base.OnResume ();
			// What is subscribed here lasts until the next pause.
			var resumed = _resumed = new CompositeDisposable ();

			// WhenAnyValue emits the current value at once. Each false emission while an item
			// exists sets up the menu, reloads the page and adds another ShowMoreInfosButton
			// subscription to the same set; all of them are disposed together on pause.
			resumed.Add(ViewModel.WhenAnyValue(vm => vm.ShowLoader).Subscribe(showLoader =>
			{
				if (!showLoader && ViewModel.GetItem() != null)
				{
					// Enable menu
					SetupMenu();
	
					// _content keeps the HTML after the optional host rewrite.
					_content = ViewModel.Content;

					if(Customize.ConfigureItemContent != null)
					{
						_content = Customize.ConfigureItemContent(_content);
					}

					// The HTML is passed as a string with UTF-8 encoding and no base or history
					// URL.
					_webview.LoadDataWithBaseURL(null, _content, "text/html", "utf-8", null);

					// Added to the resumed set, so it ends with the next pause like the outer
					// subscription.
					resumed.Add(ViewModel.ActionCategoriesViewModel.WhenAnyValue(vm => vm.ShowMoreInfosButton).Subscribe(show => {
						_actionCategoriesWidget.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
					}));
				}
			}));

			// Also fires immediately with the current image; UpdateFavouriteIcon does nothing
			// until the favourite menu entry exists.
			resumed.Add(ViewModel.WhenAnyValue(vm => vm.FavouritedButtonImage).Subscribe(img => {
				UpdateFavouriteIcon();
			}));

			// When ShareCommand is null no subscription is made; the share menu entry builds its
			// intent directly in OnOptionsItemSelected instead.
			if(ViewModel.ShareCommand != null)
			{
				resumed.Add(ViewModel.ShareCommand.Subscribe( _ => {

					var intent = GetShareIntentWithLink(ViewModel.Sharelink);
					Activity.StartActivity(intent);

				}));
			}
		}

		public override void OnPause ()
		{
			base.OnPause ();
			if (_resumed != null) {
				_resumed.Dispose ();
				_resumed = null;
			}

			if(_webview != null)
			{
				// Pauses every audio and video element in the page and rewinds it to zero; any
				// exception is swallowed so the pause always finishes.
				try {
				_webview.EvaluateJavascript(@"
						var audios = document.getElementsByTagName('audio');
						for(var i = 0; i < audios.length; i++) {
							audios[i].pause();
							audios[i].currentTime = 0;
						};", null);
				_webview.EvaluateJavascript(@"
						var videos = document.getElementsByTagName('video');
						for(var i = 0; i < videos.length; i++) {
							videos[i].pause();
							videos[i].currentTime = 0;
						};", null);
				} catch (Exception) {
				}
			}
		}

		/// <summary>
		/// Changes the icon only when both the image and the favourite entry exist; otherwise it
		/// returns without effect.
		/// </summary>
		private void UpdateFavouriteIcon ()
		{
			if(ViewModel.FavouritedButtonImage != null)
			{
				var favDrawable = ActionBarIcon.Create(ViewModel.FavouritedButtonImage.ToDrawable(), null);
				if (_favMenu != null)
				{
					_favMenu.SetIcon(favDrawable);
				}
			}
		}

		/// <summary>
		/// The host hook runs before SetupMenu, so its entries are added before the built-in ones.
		/// </summary>
		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			// There is no way to determines if GetItem is finished, so it's better to call it every time
			// here, because this is system menu definition
			_menu = menu;
			var item = ViewModel.GetItem();

			if(Customize.OnCreateOptionsMenu != null)
			{
				Customize.OnCreateOptionsMenu(ViewModel, menu, inflater);
			}

			SetupMenu ();

			base.OnCreateOptionsMenu (menu, inflater);
		}

		private void SetupMenu()
		{
			var item = ViewModel.GetItem();

			// _menuIsSet is set before any entry is added, so later calls from the loader
			// subscription add nothing more.
			if (_menu != null && item != null && !_menuIsSet)
			{
				_menuIsSet = true;

				// Map and route entries appear only for an item whose coordinate is valid, and
				// each also needs its own Show flag.
				if(item.Coordinate.IsValid)
				{
					if(ViewModel.ShowMapButton)
					{
						var mapMenu = _menu.Add(0, MenuToggleId, 2, "map".Translate());
						mapMenu.SetIcon(ActionBarIcon.Create(AResource.Drawable.IcMenuMap, null));
						mapMenu.SetEnabled(true);
						mapMenu.SetShowAsAction(ShowAsAction.Always);
					}

					if(ViewModel.ShowRouteButton)
					{
						var routeMenu = _menu.Add (0, MenuRouteId, 1, "route".Translate ());
						routeMenu.SetIcon(ActionBarIcon.Create(ViewModel.RouteButtonImage.ToDrawable(), null));
						routeMenu.SetEnabled (true);
						routeMenu.SetShowAsAction(ShowAsAction.Always);
					}
				}

				if (ViewModel.ShowFavouriteButton)
				{
					_favMenu = _menu.Add (0, MenuFavoriteId, 0, "favourite".Translate ());
					_favMenu.SetEnabled (true);
					_favMenu.SetShowAsAction(ShowAsAction.Always);

					UpdateFavouriteIcon();
				}

				if(ViewModel.ShowContactButton)
				{
					var contactMenu = _menu.Add (0, MenuContactId, 3, "contact".Translate ());
					contactMenu.SetIcon (ActionBarIcon.Create (ViewModel.ContactButtonImage.ToDrawable(), null));
					contactMenu.SetEnabled (true);
					contactMenu.SetShowAsAction(ShowAsAction.Always);
				}

				if(ViewModel.ShowAddReminderButton)
				{
					var remindMenu = _menu.Add (0, MenuReminderId, 4, "reminder".Translate ());
					remindMenu.SetIcon (ActionBarIcon.Create (ViewModel.AddReminderButtonImage.ToDrawable(), null));
					remindMenu.SetEnabled (true);
					remindMenu.SetShowAsAction(ShowAsAction.Always);
				}

				if(ViewModel.ShowShareButton)
				{
					var shareMenu = _menu.Add (0, MenuShareId, 5, "share".Translate ());
					shareMenu.SetIcon (ActionBarIcon.Create (ViewModel.ShareButtonImage.ToDrawable(), null));
					shareMenu.SetEnabled (true);
					shareMenu.SetShowAsAction(ShowAsAction.Always);
				}

				if(ViewModel.ShowFlashButton)
				{
					var flashMenu = _menu.Add (0, MenuFlashId, 6, "flash_qrcode".Translate ());
					flashMenu.SetShowAsAction(ShowAsAction.Always);
					flashMenu.SetIcon (ActionBarIcon.Create (EnDurResources.Images.FlashQRCodeIcon.ToDrawable(), null));
				}
			}
		}

		/// <summary>
		/// Builds a plain-text ACTION_SEND intent carrying the link; callers start it directly,
		/// with no chooser.
		/// </summary>
		private Intent GetShareIntentWithLink(string link)
		{
			var sharingIntent = new Intent();
			sharingIntent.SetAction(Intent.ActionSend);
			sharingIntent.PutExtra(Intent.ExtraText, link);
			sharingIntent.SetType("text/plain");
			return sharingIntent;
		}

		/// <summary>
		/// The host hook gets the first chance; only if it returns false does the switch run, ids
		/// that match no case are ignored, and the result is always whatever the base method
		/// returns.
		/// </summary>
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			bool handled = false;

			if(Customize.OnOptionsItemSelected != null)
			{
				handled = Customize.OnOptionsItemSelected(ViewModel, item);
			}

			if(!handled)
			{
				switch (item.ItemId)
				{
					case MenuToggleId:
						ViewModel.MapCommand.Execute(null);
						break;
					
					case MenuRouteId:
						ViewModel.RouteCommand.Execute(null);
						break;

					case MenuFavoriteId:
						ViewModel.ToggleFavoritedCommand.Execute(null);
						break;

					case MenuContactId:
						ViewModel.ContactCommand.Execute (null);
						break;

					case MenuReminderId:
						ViewModel.AddReminderCommand.Execute (null);
						break;

					case MenuFlashId:
						ViewModel.FlashQRCodeCommand.Execute(null);
						break;

					case MenuShareId:
						Activity.StartActivity(GetShareIntentWithLink (ViewModel.Sharelink));
						break;
				}
			}

			return base.OnOptionsItemSelected (item);
		}
	}
}
