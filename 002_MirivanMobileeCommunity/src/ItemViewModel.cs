/*
 * Presents one item for a detail screen. The item is read from the local store or fetched through
 * the client, and the view model exposes its fields, favourite state, translated content, toolbar
 * commands, action categories and link handling. Every member reads the shared `_item`, which only
 * `Initialize` sets. `SetupToolbarIfNeeded` and `SetupActionCategoriesIfNeeded` do nothing until
 * `_item` exists and then run once. Both are called here only after a request, so when the item
 * comes from the local store or the `Item` constructor, something else has to call them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Collections.Specialized;
using System.Windows.Input;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.Legacy;
using i18nNet;
using Mirivan.Mobile.Toolkit;
using CVImage = Mirivan.Mobile.Toolkit.CVImage;
using ReactiveCommand = ReactiveUI.Legacy.ReactiveCommand;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Holds the colours, the distance badge image and the cell height for an item row. Each colour
	/// is available both as a plain value and as an observable of the same type. The class has no
	/// logic, and `ItemViewModel` exposes an instance through `Design` without ever setting it.
	/// </summary>
	public class ItemDesignInfo
	{
		public CVColor BackgroundColor { get; set; }

		public IObservable<CVColor> BackgroundColorObs { get; set; }

		public CVColor TitleTextColor { get; set; }

		public IObservable<CVColor> TitleTextColorObs { get; set; }

		public CVColor DistanceTextColor { get; set; }

		public IObservable<CVColor> DistanceTextColorObs { get; set; }

		public CVColor SubtitleTextColor { get; set; }

		public IObservable<CVColor> SubtitleTextColorObs { get; set; }

		public CVColor BriefTextColor { get; set; }

		public IObservable<CVColor> BriefTextColorObs { get; set; }

		public CVImage DistanceBackgroundImage { get; set; }

		public IObservable<string> DistanceBackgroundFilePathObs { get; set; }

		public float CellHeight { get; set; }
	}

	/// <summary>
	/// Most members dereference `_item` directly, so they throw while a request is still loading
	/// and `Initialize` has not run yet; only `Id` returns null in that state.
	/// </summary>
	public class ItemViewModel: AnalyticsViewModel, IRoutableItem, Favouritable, IGeolocalizableItem, IItemMatcherItem, IECommunityContextualActionHandler
	{
		private bool _showLoader;
		private bool _showStatusText;
		private string _statusText;
		private CVImage _geolocationPin;
		private IECommunityClient _client;
		private IECommunityRouter _router;
		private Item _item;
		/// <summary>
		/// Created lazily as a `ReplaySubject` of size 1, so a late subscriber gets the last value.
		/// It only emits when `Favourited` is set, so subscribers see nothing until the first
		/// toggle.
		/// </summary>
		private ISubject<bool> _favouritedSubject;
		private CVImage _favouritedButtonImage;
		private string _content;
		private ContactViewModel _contactVM;
		private EventViewModel _eventVM;
		/// <summary>
		/// Makes `SetupToolbarIfNeeded` run once; commands and button images are built only on that
		/// first successful call.
		/// </summary>
		private bool _toolbarHasBeenSetup;
		/// <summary>
		/// Null until `SetupActionCategoriesIfNeeded` runs; the scanned-item subscription in
		/// `Initialize` checks for null before pushing the unlocked state into it.
		/// </summary>
		private ISubject<bool> _showMoreInfosButtonObs; // ViewModel binding
		/// <summary>
		/// Same run-once guard as `_toolbarHasBeenSetup`, but for `SetupActionCategoriesIfNeeded`.
		/// </summary>
		private bool _actionCategoriesAreSetup;
		private ActionCategoriesViewModel _actionCategoriesViewModel;

		private CVImage _routeButtonImage;
		private CVImage _contactButtonImage;
		private CVImage _addReminderButtonImage;
		private CVImage _mapButtonImage;
		private CVImage _shareButtonImage;

		public string FlagImagePath { get; set; }
		public string LockImagePath { get; set; }
		public string UnlockImagePath { get; set; }
		public bool ShowThumbnail { get; set; }

		#region Constructors

		/// <summary>
		/// The stored copy is looked up by id, and each key of `additionnalHeaders` is copied into
		/// a dictionary for the client call. The client request observable is built here, but
		/// `InitWithRequest` subscribes to it only when there is no stored copy or
		/// `reloadFromServer` is true.
		/// </summary>
		public ItemViewModel (string itemId, string serviceId, NameValueCollection additionnalHeaders = null, bool reloadFromServer = false, IECommunityClient client = null)
		{
			Assert.ThrowIfNull (itemId, "itemId");

			var item = Item.Find (itemId);
			_client = client ?? DI.GetService<IECommunityClient>();
			Assert.ThrowIfNull (_client, "client");

			Dictionary<string, string> dcAdditionnalHeaders = null;
			if (additionnalHeaders != null)
			{
				dcAdditionnalHeaders = new Dictionary<string, string>();
				foreach (var key in additionnalHeaders.AllKeys)
					dcAdditionnalHeaders.Add(key, additionnalHeaders [key]);
			}

			InitWithRequest(item, _client.GetItem(itemId, serviceId, dcAdditionnalHeaders), reloadFromServer);
		}

		/// <summary>
		/// Passes `AddFlashStats` as the loaded callback, so a scan analytics event is sent
		/// whichever way the item becomes available: stored copy, server response or fallback after
		/// an error.
		/// </summary>
		public ItemViewModel (string flashId, TechnologyType technology, bool reloadFromServer = false, IECommunityClient client = null)
		{
			Assert.ThrowIfNull (flashId, "flashId");

			_client = client ?? DI.GetService<IECommunityClient>();
			Assert.ThrowIfNull (_client, "client");

			var item = Item.FindWithPhysicalIdAndTechnology(flashId, technology);

			InitWithRequest(item, _client.GetItemWithFlashIdAndTechnology(flashId, technology), reloadFromServer, (i) => {
				AddFlashStats(i, technology);
			});
		}

		/// <summary>
		/// Initializes synchronously from an item the caller already holds; no request is made, and
		/// neither the toolbar nor the action categories are set up.
		/// </summary>
		public ItemViewModel (Item item)
		{
			Assert.ThrowIfNull (item, "item");
			Initialize (item);
		}

		#endregion  // Constructors

		#region IRoutableItem

		public long? EventBeginAt { get { return _item.EventBeginAt; } }

		public string Subtitle { get { return _item.Subtitle; } }

		public string Brief { get { return _item.Brief; } }

		public double Latitude { get { return _item.Latitude; } }

		public double Longitude { get { return _item.Longitude;} }

		public string ThumbnailUrl
		{
			get 
			{
				if (_item.ThumbnailUrl != null && _item.ThumbnailUrl.StartsWith("ecommunity://"))
				{
					var uri = new System.Uri(_item.ThumbnailUrl);
					return "file://" + uri.CachedPath();
				}
				return _item.ThumbnailUrl;
			}
		}

		public CVImage PlaceholderImage {get;set;}
		#endregion

		#region IGeolocalizableItem

		public CVLocationCoordinate2D Coordinate { get { return _item.Coordinate; } }

		#endregion


		#region ItemViewModel

		#region Loading

		public bool ShowLoader
		{
			get { return _showLoader; }
			protected set { this.RaiseAndSetIfChanged (ref _showLoader, value); }
		}

		public bool ShowStatusText
		{
			get { return _showStatusText; }
			protected set { this.RaiseAndSetIfChanged (ref _showStatusText, value); }
		}

		public string StatusText
		{
			get { return _statusText; }
			protected set { this.RaiseAndSetIfChanged (ref _statusText, value); }
		}

		#endregion

		#region Statics infos

		/// <summary>
		/// Hides the base `Title`: the getter reads the item, while the setter only writes
		/// `base.Title`, so assigning it does not change what this getter returns.
		/// </summary>
		public new string Title { 
			get { return _item.Title; }
			set { base.Title = value; }
		}

		public string Score { 
			// Appends the translated " pts" suffix to the raw score; a score of 12 gives "12"
			// followed by that translation.
			get { return _item.Score + " pts".Translate (); }
		}

		public Thumbnail Thumbnail { get { return _item.Thumbnail; } }

		public List<Thumbnail> Gallery { get { return _item.Gallery; } }

		/// <summary>
		/// Loads the pin image from cache on first access and keeps it. If the item has no pin,
		/// this returns null and checks again on the next access.
		/// </summary>
		public CVImage GeolocationPin
		{
			get
			{
				if (_geolocationPin == null && _item.HasGeolocationPin ())
					_geolocationPin = CVImage.FromCache(_item.GeolocationPinFilePath);
				return _geolocationPin;
			}
		}	

		public ItemDesignInfo Design { get; set; }

		#endregion

		#region Favouritable

		public IObservable<bool> FavouritedObs
		{
			get {
				CreateFavouritedSubjectIfNeedeed();
				return _favouritedSubject;
			}
		}

		public bool Favourited 
		{
			get { return _item.Favourited; }
			// Order matters: persist the new value, refresh the button image, make sure the
			// subject exists, then emit the saved value to `FavouritedObs` subscribers.
			set
			{
				_item.Favourited = value;
				_item.Save();
				UpdateFavouritedImage();
				CreateFavouritedSubjectIfNeedeed();
				_favouritedSubject.OnNext(_item.Favourited);
			}
		}

		public CVImage FavouritedButtonImage
		{
			get { return _favouritedButtonImage; }
			protected set { this.RaiseAndSetIfChanged (ref _favouritedButtonImage, value); }
		}
	
		/// <summary>
		/// The only item-backed member that tolerates a missing `_item`.
		/// </summary>
		public string Id
		{
			get { 
				if (_item == null)
					return null;
				return _item.Id; 
			}
		}

		public string ServiceId
		{
			get { return _item.ServiceId; }
		}

		public string Content
		{
			get { return _content; } 
			// The setter stores the translated form of the value, not the raw value; `Initialize`
			// substitutes an empty string for null item content.
			protected set { this.RaiseAndSetIfChanged(ref _content, TranslateContent(value)); } 
		}


		private string TranslateContent(string content)
		{
			List<int> beginIndexes = content.AllIndexesOf ("@i18n_");
			List<int> endIndexes = content.AllIndexesOf ("_i18n@");

			if (beginIndexes.Count == endIndexes.Count)
			{
				Dictionary<string, string> dicTranslationStrings = new Dictionary<string, string>();
				for (int i = 0; i < beginIndexes.Count; i++)
				{
					var beginIndex = beginIndexes.ElementAt (i);
					var endIndex = endIndexes.ElementAt (i);
					if (beginIndex < endIndex)
					{
						// The 6 is the length of "_i18n@". For "A @i18n_hello_i18n@ B", begin is 2
						// and end is 13, so the length is 13+6-2=17 and the span is
						// "@i18n_hello_i18n@"; "hello" is what gets translated.
						var toTranslateString = content.Substring(beginIndex, endIndex + 6 - beginIndex);
						if (!dicTranslationStrings.ContainsKey(toTranslateString))
						{
							var translatedString =  toTranslateString.Replace("@i18n_","").Replace("_i18n@","").Translate();
							dicTranslationStrings.Add (toTranslateString, translatedString);
						}
					}
				}
				// Replacement happens after all spans are collected, so the start and end indexes
				// stay valid while pairing.
				foreach (KeyValuePair<string, string> entry in dicTranslationStrings)
					content = content.Replace (entry.Key, entry.Value);
			} 

			return content;
		}


		#endregion Favouritable

		#region Toolbar

		public ReactiveCommand RouteCommand { get; protected set; }

		public ReactiveCommand ToggleFavoritedCommand { get; protected set; }

		public ReactiveCommand ContactCommand { get; protected set; }

		public ReactiveCommand AddReminderCommand { get; protected set; }

		public ReactiveCommand MapCommand { get; protected set; }

		public ReactiveCommand ShareCommand { get; protected set; }

		public ICommand FlashQRCodeCommand { get; protected set; }

		public CVImage RouteButtonImage
		{
			get { return _routeButtonImage; }
			protected set { this.RaiseAndSetIfChanged (ref _routeButtonImage, value); }
		}

		public CVImage ContactButtonImage
		{
			get { return _contactButtonImage; }
			protected set { this.RaiseAndSetIfChanged (ref _contactButtonImage, value); }
		}

		public CVImage AddReminderButtonImage
		{
			get { return _addReminderButtonImage; }
			protected set { this.RaiseAndSetIfChanged (ref _addReminderButtonImage, value); }
		}

		public CVImage MapButtonImage
		{
			get { return _mapButtonImage; }
			protected set { this.RaiseAndSetIfChanged (ref _mapButtonImage, value); }
		}

		public CVImage ShareButtonImage
		{
			get { return _shareButtonImage; }
			protected set { this.RaiseAndSetIfChanged (ref _shareButtonImage, value); }
		}

		/// <summary>
		/// True only after `SetupToolbarIfNeeded` has found contact data and created `_contactVM`.
		/// </summary>
		public bool ShowContactButton
		{
			get { return _contactVM != null; }
		}

		public bool ShowAddReminderButton
		{
			get { return _eventVM != null; }
		}

		/// <summary>
		/// Tracks the same permalink test that `SetupToolbarIfNeeded` uses to create
		/// `ShareCommand`.
		/// </summary>
		public bool ShowShareButton
		{
			get { return !string.IsNullOrEmpty(_item.Permalink); }
		}

		/// <summary>
		/// Depends on `UpdateFavouritedImage`, which sets an image only when favourites are enabled
		/// for this item's service.
		/// </summary>
		public bool ShowFavouriteButton
		{
			get { return FavouritedButtonImage != null; }
		}

		/// <summary>
		/// Comes from app settings alone; `MapCommand` and `RouteCommand` exist only once the
		/// toolbar is set up and the coordinate is valid.
		/// </summary>
		public bool ShowMapButton
		{
			get { return CVAppSettings.ItemsToolbar.ShowMapButton; }
		}

		public bool ShowRouteButton
		{
			get { return CVAppSettings.ItemsToolbar.ShowRouteButton;  }
		}

		/// <summary>
		/// Stays false until `SetupToolbarIfNeeded` sees a flashable parent.
		/// </summary>
		public bool ShowFlashButton
		{
			get;
			protected set;

		}

		public string Sharelink
		{
			get
			{
				// The `System.Uri` constructor throws on a null or non-absolute permalink, so read
				// this only when `ShowShareButton` is true.
				return new System.Uri (_item.Permalink).AbsoluteUri;
			}
		}

		#endregion Toolbar

		#region Action Categories


		public ActionCategoriesViewModel ActionCategoriesViewModel
		{
			get { return _actionCategoriesViewModel; }
			protected set { this.RaiseAndSetIfChanged (ref _actionCategoriesViewModel, value); }
		}

		#endregion

		#endregion ItemViewModel

		#region Public methods

		public bool Save ()
		{
			return _item.Save();
		}

		public Item GetItem()
		{
			return _item;
		}

		#endregion

		#region Static Public

		/// <summary>
		/// A static hook shared by every instance. When it is null, `CanHandleLinkClicked` accepts
		/// any URI.
		/// </summary>
		public static class Customize {
			public static Func<System.Uri, bool> CanOpenUri;
		}

		#endregion

		#region Private


		/// <summary>
		/// `_item` must be assigned before `Content` and `UpdateFavouritedImage`, because both read
		/// it. Each scanned-info emission unlocks and saves the item and, if action categories
		/// exist, shows their more-infos button. A placeholder image is loaded only when the file
		/// exists in the app resources.
		/// </summary>
		protected virtual void Initialize (Item item)
		{
			_router = DI.GetService<IECommunityRouter> ();
			_item = item;

			if (_item.Content != null)
				Content = _item.Content;
			else
				Content = "";

			UpdateFavouritedImage ();

			AnalyticsTitle = String.Format("Détail \"{0}\"", _item.Title);

			var scannedItemService = DI.GetService<IScannedItemService>();
			Assert.ThrowIfNull(scannedItemService, "scannedItemService");
			// `Id` is non-null here because `_item` was just assigned.
			var scannedItemInfoObs = scannedItemService.GetScannedItemInfoObsForItem(Id);
			RegisterDisposable (scannedItemInfoObs.Subscribe (scannedItemInfo => {
				_item.Locked = false;
				_item.Save();
				if (_showMoreInfosButtonObs != null)
					_showMoreInfosButtonObs.OnNext(!_item.Locked);

			}));

			// Image placeholder
			var placeholderPath = Path.Combine(MobileDirectory.AppResourcesDirectory, "placeholder.png");
			if (File.Exists(placeholderPath))
				PlaceholderImage = CVImage.FromCache(placeholderPath);
		}

		/// <summary>
		/// With a stored copy and no forced reload, initialization is synchronous and the request
		/// is never subscribed. Otherwise the loading state is shown, and the server item is used
		/// on success. On error, the stored copy is used as a fallback if there is one; if not, an
		/// error message is shown.
		/// </summary>
		private void InitWithRequest (Item itemInDb, IObservable<Item> request, bool reloadFromServer, Action<Item> itemLoadedCallback = null)
		{
			if (itemInDb != null && !reloadFromServer)
			{
				Initialize (itemInDb);
				if (itemLoadedCallback != null)
					itemLoadedCallback(itemInDb);
			} 
			else 
			{
				ShowLoader = true;
				ShowStatusText = true;
				StatusText = "loading_item".Translate();
				request.Subscribe (
					i => {
						Initialize(i);
						SetupActionCategoriesIfNeeded();
						SetupToolbarIfNeeded();
						ShowLoader = false;
						ShowStatusText = false;
						if (itemLoadedCallback != null)
							itemLoadedCallback(i);
					}, ex => {
						if(itemInDb != null)
						{
							Initialize(itemInDb);
							SetupActionCategoriesIfNeeded();
							SetupToolbarIfNeeded();
							ShowLoader = false;
							ShowStatusText = false;
							if (itemLoadedCallback != null)
								itemLoadedCallback(itemInDb);
						}
						else 
						{
							ShowLoader = false;
							ShowStatusText = true;
							CVLog.Debug ("Error dling item {0} {1}", ex.Message, ex.StackTrace);
							// A `WebException`, thrown directly or wrapped as the inner exception,
							// reports no connection; any other error reports that no item was
							// found.
							if (ex is System.Net.WebException || ex.InnerException is System.Net.WebException)
								StatusText = "no_internet_connection".Translate();
							else
								StatusText = "no_item_found".Translate();
						}
					});
			}
		}


		/// <summary>
		/// A null service list means favourites apply to every service. The image is only ever set,
		/// never cleared, so once `ShowFavouriteButton` is true it stays true.
		/// </summary>
		private void UpdateFavouritedImage()
		{
			if (CVAppSettings.App.FavouritesEnabled)
			{
				if (CVAppSettings.App.ServicesIdActivateFavorites == null || CVAppSettings.App.ServicesIdActivateFavorites.Contains(_item.ServiceId))
				{
					FavouritedButtonImage = _item.Favourited ? EnDurResources.Images.FavorisOnIcon : EnDurResources.Images.FavorisIcon;
				}
			}
		}

		private void CreateFavouritedSubjectIfNeedeed()
		{
			if (_favouritedSubject == null)
				_favouritedSubject = new ReplaySubject<bool>(1);
		}

		/// <summary>
		/// Gathers the first capture group of `script` src, `link` href, `img` src and `a` href
		/// attributes, in that order; null html gives an empty list. The anchor pattern also ends a
		/// value at a space, so unquoted hrefs are captured.
		/// </summary>
		private List<string> UrlsInHtml(string html) 
		{
			if (html == null) return new List<string>();

			var htmlListUrl = new List<string>();

			/* For script we get this: src="http://XX.YY.com/JJJ.js?rev=asdf00asdf-P2" */
			htmlListUrl.AddRange(this.MatchesForRegex (@"<script[^>]*?src\s*=\s*[""']?([^'"">]+?)['""][^>]*?>",html));

			/* For link we get this: href="/en/now/images/65/0d/00/asdf0asdf0.support.5.1.min.css?rev=asdf0asdf0-ab2" */
			htmlListUrl.AddRange(this.MatchesForRegex (@"<link[^>]*?href\s*=\s*[""']?([^'"">]+?)['""][^>]*?>",html));

			/* For img we get this: src="http://xxxx.yy.com/images/6d/cf/01/image-02c5d.jpg" */
			htmlListUrl.AddRange(this.MatchesForRegex (@"<img[^>]*?src\s*=\s*[""']?([^'"">]+?)['""][^>]*?>",html));

			/* For a we get this: href="http://xxxx.yy.com/index.php/125-page" */
			htmlListUrl.AddRange(this.MatchesForRegex (@"<a[^>]*?href\s*=\s*[""']?([^'"" >]+?)[ '""][^>]*?>",html));

			return htmlListUrl;
		}

		/// <summary>
		/// Matching is case-insensitive. Group 1 of each match is added in match order, and
		/// duplicates are kept.
		/// </summary>
		private List<string> MatchesForRegex (string regex, string content) 
		{
			var result = new List<string>();

			foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(content, regex,
				System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline)) 
			{
				var capture = m.Groups[1].Value;
				result.Add(capture);
			}
			return result;
		}

		#endregion Private

		#region Toolbar

		/// <summary>
		/// Needs `_item`; the flag is set first so the commands are built only once. Each
		/// navigation command takes an optional `NavigationContext` argument and falls back to the
		/// default context for anything else, including the null passed by `LinkClicked`.
		/// </summary>
		public void SetupToolbarIfNeeded()
		{
			if (!_toolbarHasBeenSetup && _item != null)
			{
				_toolbarHasBeenSetup = true;

				// `FlashQRCodeCommand` is created only for items whose parent is flashable;
				// otherwise it stays null.
				ShowFlashButton = _item.Parent != null && _item.Parent.Flashable;
				if (ShowFlashButton)
				{
					var flashCommand = new ReactiveCommand();
					RegisterDisposable(flashCommand);
					RegisterDisposable(flashCommand.Subscribe(_ => {
						
						// If no tour router is registered, executing the flash command does
						// nothing.
						var itemRouter = DI.GetService<ITourRouter>();
						if (itemRouter != null)
						{
							itemRouter.NavigateToQRCodeScanner(DI.GetService<IScanService>(), true);
						}
					}));
					FlashQRCodeCommand = flashCommand;
				}

				if (_item.HasContact())
				{
					_contactVM = new ContactViewModel(_item);
					ContactButtonImage = EnDurResources.Images.ContactIcon;

					ContactCommand = new ReactiveCommand();
					RegisterDisposable(ContactCommand);
					RegisterDisposable(ContactCommand.Subscribe(arg => {
						NavigationContext context = NavigationContext.Default;
						if (arg is NavigationContext)
							context = (NavigationContext)arg;
						_router.NavigateToContact(_contactVM, context);
					}));
				}

				if (_item.IsEvent())
				{
					_eventVM = new EventViewModel(_item);
					AddReminderButtonImage = EnDurResources.Images.ReminderIcon;

					AddReminderCommand = new ReactiveCommand();
					RegisterDisposable(AddReminderCommand);
					RegisterDisposable(AddReminderCommand.Subscribe(arg => {
						NavigationContext context = NavigationContext.Default;
						if (arg is NavigationContext)
							context = (NavigationContext)arg;
						_router.NavigateToAddEventScreen(_eventVM, context);

					}));
				}

				// The route and map commands share one condition, so either both exist or neither
				// does.
				if (Coordinate.IsValid)
				{
					RouteButtonImage = EnDurResources.Images.RouteIcon;

					RouteCommand = new ReactiveCommand();
					RegisterDisposable(RouteCommand);
					RegisterDisposable(RouteCommand.Subscribe(arg => {
						NavigationContext context = NavigationContext.Default;
						if (arg is NavigationContext)
							context = (NavigationContext)arg;
						_router.NavigateToRouteWithItem(this, context);
					}));				

					MapButtonImage = EnDurResources.Images.AroundMeMapIcon;

					MapCommand = new ReactiveCommand();
					RegisterDisposable(MapCommand);
					RegisterDisposable(MapCommand.Subscribe(arg => {
						NavigationContext context = NavigationContext.Default;
						if (arg is NavigationContext)
							context = (NavigationContext)arg;
						_router.NavigateToMapWithItem(this, context);
					}));
				}

				if (!string.IsNullOrEmpty(_item.Permalink))
				{
					ShareButtonImage = EnDurResources.Images.ShareIcon;

					// `ShareCommand` is created and registered but gets no subscriber in this
					// class.
					ShareCommand = new ReactiveCommand();
					RegisterDisposable(ShareCommand);
				}

				// Favoris
				ToggleFavoritedCommand = new ReactiveCommand();
				RegisterDisposable(ToggleFavoritedCommand);
				// Going through the `Favourited` property means each toggle saves the item,
				// refreshes the icon and notifies `FavouritedObs`.
				RegisterDisposable(ToggleFavoritedCommand.Subscribe(_ => {
					// Réécrire l'image du bouton bookmark
					Favourited = !Favourited;
				}));
			}
		}

		#endregion

		#region IECommunityContextualActionHandler implementation

		/// <summary>
		/// Needs both a URI and a router; the router is null until `Initialize` runs. When the hook
		/// is set, its answer decides.
		/// </summary>
		public bool CanHandleLinkClicked (System.Uri uri)
		{
			var canHandle = false;

			if ((uri != null) && (_router != null))
			{
				// Uses global filter customized by client app
				if ((Customize.CanOpenUri != null && Customize.CanOpenUri(uri)) || Customize.CanOpenUri == null)
				{
					canHandle = true;
				}
			}
			return canHandle;
		}

		/// <summary>
		/// Contextual URIs first make sure the toolbar exists, then run the matching command. A
		/// null command means the item lacks that capability, so the click is ignored. Any other
		/// URI is handed to the router.
		/// </summary>
		public void LinkClicked (System.Uri uri)
		{
			if (uri != null)
			{			
				var info = uri.ECommunityInfo();
				if (info != null && info.IsContextual)
				{					
					SetupToolbarIfNeeded();
					switch (info.ContextualAction)
					{
					case ECommunityUriContextualAction.AddToAgenda:
						if (AddReminderCommand != null) AddReminderCommand.Execute (null);
						break;
					case ECommunityUriContextualAction.Contact:
						if (ContactCommand != null) ContactCommand.Execute (null);
						break;
					case ECommunityUriContextualAction.Map:
						if (MapCommand != null) MapCommand.Execute (null);
						break;
					case ECommunityUriContextualAction.Route:
						if (RouteCommand != null) RouteCommand.Execute (null);
						break;
					case ECommunityUriContextualAction.Share:
						if (ShareCommand != null) ShareCommand.Execute (null);
						break;
					}
				}
				else
				{
					_router.NavigateToUri(uri, true);
				}
			}
		}

		/// <summary>
		/// Same behaviour as `LinkClicked`.
		/// </summary>
		public void ContextualLinkClicked (System.Uri uri)
		{
			LinkClicked(uri);
		}

		/// <summary>
		/// Same answer as `CanHandleLinkClicked`.
		/// </summary>
		public bool CanHandleClickedContextualLink (System.Uri uri)
		{
			return CanHandleLinkClicked(uri);
		}

		#endregion

		#region Actions

		/// <summary>
		/// Runs once, after `_item` exists. It wires colours from `IDesignViewModel`, seeds the
		/// more-infos subject with the item's unlocked state, and assigns the property last so the
		/// change notification carries a fully configured object.
		/// </summary>
		public void SetupActionCategoriesIfNeeded()
		{
			if (!_actionCategoriesAreSetup && _item != null)
			{
				_actionCategoriesAreSetup = true;

				var designVM = DI.GetService<IDesignViewModel>();
				var actionDesignVM = new ActionDesignViewModel();
				actionDesignVM.ActionCategoryTextColorObs = designVM.ItemActionsTextColorObs;
				actionDesignVM.ActionCategoryBackgroundColorObs = designVM.ItemActionsBackgroundColorObs;

				var actionCategoriesVM = new ActionCategoriesViewModel();
				actionCategoriesVM.MoreInfosButtonTextColorObs = designVM.ItemMoreInfoButtonTextColorObs;
				actionCategoriesVM.MoreInfosButtonBackgroundColorObs = designVM.ItemMoreInfoButtonBackgroundColorObs;
				actionCategoriesVM.ActionCategoriesSeparatorColorObs = designVM.ItemActionsSeparatorColorObs;
				actionCategoriesVM.SetActionCategories(GetActionCategoryViewModelsFromItem(actionDesignVM));
				_showMoreInfosButtonObs = new ReplaySubject<bool>(1);
				_showMoreInfosButtonObs.OnNext(!_item.Locked);
				actionCategoriesVM.SetShowMoreInfosButtonObs(_showMoreInfosButtonObs);
				ActionCategoriesViewModel = actionCategoriesVM;
			}
		}

		/// <summary>
		/// Deferred LINQ, so the grouping runs when the result is enumerated. Actions A("x"),
		/// B("x"), C(null) and D(null) give one "x" category holding [A,B], then two empty-named
		/// categories holding [C] and [D], in order of first appearance.
		/// </summary>
		private IEnumerable<ActionCategoryViewModel> GetActionCategoryViewModelsFromItem(ActionDesignViewModel actionDesignVM)
		{
			IEnumerable<ActionCategoryViewModel> actionCategoryViewModels = null;
			if (_item != null && _item.Actions != null)
			{
				actionCategoryViewModels = _item.Actions.GroupBy(action => action.Category).SelectMany(group =>
				{
					if (group.Key != null)
					{
						var actionCategVMs = new List<ActionCategoryViewModel>();
						actionCategVMs.Add(new ActionCategoryViewModel(group.Key, group, actionDesignVM));
						return actionCategVMs;
					}
					else
						return group.Select(action => new ActionCategoryViewModel("", new List<GameAction> { action }, actionDesignVM))
						.AsEnumerable();
				});
			}
			else
			{
				actionCategoryViewModels = Enumerable.Empty<ActionCategoryViewModel>();
			}
			return actionCategoryViewModels;
		}

		#endregion

		#region Flash

		/// <summary>
		/// A null item sends nothing. A scanned item with no parent sends a null parent title
		/// together with its title, subtitle and technology.
		/// </summary>
		void AddFlashStats (Item item, TechnologyType type)
		{
			if (item != null)
			{
				var analyticsClient = DI.GetService<IAnalyticsClient>();

				// Scanned items may have no parent; the parent title is then sent as null.
				analyticsClient.SendEvent(AnalyticsEvents.Events.ItemScanned(item.Title, item.Subtitle, item.Parent != null ? item.Parent.Title : null, type));
			}
		}

		#endregion
	}
}
