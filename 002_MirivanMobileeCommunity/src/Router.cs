/*
 * Turns navigation requests from shared view models into Android screen changes. Most methods
 * build an explicit Intent for one activity, put the view model under the "viewmodel" extra and
 * start it from the Activity property, so that property has to hold the current activity before
 * those calls. Services open a list-and-map screen when they have no visible subservices and a
 * services screen otherwise, and GetFragmentForService makes a similar choice as a fragment for
 * embedding. External links, calls, SMS and mail go through NavigateToExternalUri, and local files
 * and cached images are copied into a per-package folder of the external cache before a viewer app
 * gets them; both paths set the skip-next-app-in-background preference before leaving the app.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using SActivity = Android.Support.V4.App.FragmentActivity;
using SFragment = Android.Support.V4.App.Fragment;
using ReactiveUI;
using System.IO;
using i18nNet;
using Android.Webkit;

namespace Mirivan.Mobile.eCommunity
{
	public class Router : ECommunityRouter, ITourRouter
	{
		/// <summary>
		/// Request codes of the activities this router starts for a result.
		/// </summary>
		public enum IntentRequestCode
		{
			NewActivity = 1
		}

		/// <summary>
		/// Current screen, used as the Intent context and as the caller of StartActivity and Finish
		/// in most methods; it is read without a null check, so it must be assigned before
		/// navigating.
		/// </summary>
		public Activity Activity { get; set; }

		public Router ()
		{
			// Checked at construction so a router cannot exist without a configured starter
			// activity type; a null value fails here instead of at the first navigation.
			Assert.ThrowIfNull (AResource.Router.StarterActivityType, "AResource.Router.StarterActivityType");
		}

		public override void GoBack (NavigationContext context)
		{
			// Finishes the current activity whatever the context says, so Android shows whatever
			// sits below it in the back stack.
			Activity.Finish ();
		}

		public override void NavigateToFormEntryPage (FormEntryPageViewModel form, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(FormEntryPageActivity));
			intent.PutExtra ("viewmodel", form);
			Activity.StartActivity (intent);
		}

		public override void NavigateToFormAttachments (FormAttachmentsViewModel attachments, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(FormAttachmentsActivity));
			intent.PutExtra ("viewmodel", attachments);
			Activity.StartActivity (intent);
		}

		public override void NavigateToHome (bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(HomeActivity));
			// ClearTask together with NewTask starts home in a fresh task and removes every
			// activity of the old one, so pressing Back from home leaves the app.
			intent.AddFlags (ActivityFlags.ClearTask | ActivityFlags.NewTask);
			Activity.StartActivity (intent);
		}

		public override bool NavigateToService (IRoutableService service, bool animated = true, bool forceRefresh = false)
		{
			if (base.NavigateToService (service, animated)) {
				return false;
			}

			// The decision below uses the service looked up by id, not the routable object passed
			// in, so subservices and custom id come from the stored model.
			Service finalService = Service.Find (service.ServiceId);

			// A service whose subservices are all hidden counts as a leaf: a service with three
			// subservices, each with Hide set, opens the items screen just like one with none.
			if (finalService.Subservices == null || finalService.Subservices.Count () == 0 || finalService.Subservices.All (ss => ss.Hide)) {
				ItemsViewModel itemsViewModel = new ItemsViewModel (finalService.ServiceId);
				// Screen options come from the virtual per-service hooks, so a subclass changes
				// map, ordering, live data and first-view behaviour by overriding them rather than
				// editing this method.
				Intent intent = new Intent (Activity, typeof(Items2Activity));
				intent.PutExtra ("contract", finalService.CustomId);
				intent.PutExtra ("serviceId", service.ServiceId);
				intent.PutExtra ("enableMap", EnableMapForService (finalService));
				intent.PutExtra ("orderItemsByDistance", OrderItemsByDistanceForService (finalService));
				intent.PutExtra ("showMapFirst", ShowMapFirstForService (finalService));
				intent.PutExtra ("showRefineFirst", ShowRefineFirstForService (finalService));
				intent.PutExtra ("liveData", LiveDataEnabledForService (finalService));
				intent.PutExtra ("forceRefresh", forceRefresh);
				intent.PutExtra ("viewmodel", itemsViewModel);
				Activity.StartActivity (intent);
				return true;
			} else if (finalService.Subservices != null) {
				/* has subservices */
				Intent intent = new Intent (Activity, typeof(ServicesActivity));
				// This screen reads "serviceid" in lower case while the items screen reads
				// "serviceId", and the contract here comes from the passed service rather than the
				// looked-up one; the receiving activity must use these exact keys.
				intent.PutExtra ("serviceid", service.ServiceId);
				intent.PutExtra ("contract", service.ServiceCustomId);
				Activity.StartActivity (intent);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Picks an embeddable fragment for a service: an eCommunity link with a form id gives a
		/// form page, any other action URL a web page, no subservices a list-and-map with item
		/// details enabled, and subservices a services list. Unlike NavigateToService, hidden
		/// subservices are not considered here.
		/// </summary>
		public virtual SFragment GetFragmentForService (Service service)
		{
			SFragment fragment = null;

			if (service.ActionUrl != null) {
				// A relative or malformed ActionUrl makes the Uri constructor throw; the exception
				// is swallowed and fragment stays null, so the web fragment below is used for it.
				try {
					System.Uri url = new System.Uri (service.ActionUrl);

					if (url.IsECommunity ()) {
						ECommunityUriInfo infos = url.ECommunityInfo ();

						if (infos.FormId != null) {
							fragment = FormEntryPageFragment.NewInstance (new FormEntryPageViewModel (infos.FormId, false, null));
						}
					}
				} catch (Exception) {

				}

				// Also reached when the URL parses but is not an eCommunity link or carries no
				// form id.
				if (fragment == null) {
					fragment = WebFragment.NewInstance (null, null, service.ActionUrl);
				}
			} else if (service.Subservices == null || service.Subservices.Count () == 0) {
				fragment = ItemsListAndMapFragment.NewInstance (new ItemsViewModel (service.Id) {
					ShouldNavigateOnItemsDetail = true
				}, false);
			} else if (service.Subservices != null) {
				fragment = ServicesFragment.NewInstance (service.Id, service.CustomId);
			}

			return fragment;
		}

		/// <summary>
		/// When the base implementation returns true, no activity is started here.
		/// </summary>
		public override bool NavigateToItem (ItemViewModel itemViewModel, bool animated = true, bool replaceCurrentScreen = false)
		{
			if (base.NavigateToItem (itemViewModel, animated, replaceCurrentScreen)) {
				return true;
			}

			Intent intent = new Intent (Activity, typeof(ItemActivity));
			intent.PutExtra ("viewmodel", itemViewModel);
			Activity.StartActivity (intent);
			// The new screen is started before the current one finishes, so with
			// replaceCurrentScreen the item screen takes its place and Back skips the old screen.
			if (replaceCurrentScreen) {
				Activity.Finish ();
			}
			return true;
		}

		public override void NavigateToFilters (FiltersViewModel filtersVM, NavigationContext navigationContext)
		{
			// On a list screen whose fragment has a side panel, filters open in that panel instead
			// of a separate activity.
			if (Activity is Items2Activity && (Activity as Items2Activity).Fragment.HasSidePanel ()) {
				var fragment = (Activity as Items2Activity).Fragment;
				// Set before the panel fragment is built from this view model, so criteria chosen
				// in the panel apply immediately.
				filtersVM.ShouldApplyCriteriaImmediately = true;
				/* do we have a fragment in side panel already? If not, then let's insert it */
				if (fragment.SidePanelFragment () == null) {
					var fragmentSidePanel = FilterFragment.NewInstance (filtersVM);

					fragment.PopulateSideFragmentIfNeeded (fragmentSidePanel);
				} 
				// Each call flips the panel, so a second request closes a panel the first one
				// opened.
				fragment.ToggleSidePanel ();
			} else {
				Intent intent = new Intent (Activity, typeof(FilterActivity));
				intent.PutExtra ("viewmodel", filtersVM);
				Activity.StartActivity (intent);
			}
		}

		public override bool NavigateToItemsDetail (ItemsViewModel itemsVM, bool animated = true)
		{
			if (base.NavigateToItemsDetail (itemsVM, animated)) {
				return true;
			}

			Intent intent = new Intent (Activity, typeof(ItemsDetailActivity));
			intent.PutExtra ("viewmodel", itemsVM);
			Activity.StartActivity (intent);
			return true;
		}

		public override void NavigateToSettings (bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(PreferencesActivity));
			Activity.StartActivity (intent);
		}

		public override void NavigateToCredits (bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(CreditsActivity));
			Activity.StartActivity (intent);
		}

		public override void NavigateToWebsite (Uri uri, bool animated = true, string title = null, bool replaceCurrentScreen = false, bool navigateInside = true)
		{
			if (uri == null) {
				return;
			}

			// Links ending in .pdf or .docx go to an external viewer. The check is case-sensitive
			// and looks at the whole string, so ".../a.PDF" or ".../a.pdf?x=1" still opens inside.
			if (navigateInside && !uri.ToString ().EndsWith (".pdf") && !uri.ToString ().EndsWith (".docx")) {
				Intent intent = new Intent (Activity, typeof(WebActivity));
				intent.PutExtra ("url", uri.ToString ());
				intent.PutExtra ("showMenu", true);
				intent.PutExtra ("canRotate", true);
				Activity.StartActivity (intent);

				// When already on a web screen, that screen is finished after the new one starts,
				// so consecutive pages replace each other instead of piling up in the back stack.
				if (Activity is WebActivity) {
					Activity.Finish ();
				}
			} else {
				NavigateToExternalUri (uri);
			}
		}

		/// <summary>
		/// Calls, SMS and mail rely only on the URI; the number, recipient and message arguments
		/// are not read.
		/// </summary>
		public override void CallNumber (Uri uri, string phoneNumber, bool animated = true)
		{
			NavigateToExternalUri (uri);
		}

		public override void SmsTo (Uri uri, string smsRecipient, string smsMessage, bool animated = true)
		{
			NavigateToExternalUri (uri);
		}

		public override void MailTo (Uri uri, string recipient, bool animated = true)
		{
			NavigateToExternalUri (uri);
		}

		public override void NavigateToFile (string filePath, string mimetype, bool animated = true, string title = null, bool replaceCurrentScreen = false, bool canRotate = false)
		{
			// A path that does not exist is ignored without any message.
			if (File.Exists (filePath)) {

				// The extension comparison is exact, so "page.HTML" takes the external-viewer
				// branch.
				if (Path.GetExtension (filePath) == ".html") {
					/* let's open it in WebActivity */
					Intent intent = new Intent (Activity, typeof(WebActivity));
					intent.PutExtra ("html", File.ReadAllText (filePath));
					intent.PutExtra ("baseUrl", "file://" + Path.GetDirectoryName (filePath) + "/");
					intent.PutExtra ("showMenu", false);
					intent.PutExtra ("canRotate", false);
					Activity.StartActivity (intent);
				} else {
					// Other files are copied under the external cache so a viewer app can read
					// them; a new GUID name per call keeps copies from overwriting each other. The
					// copy has no extension, so the mimetype argument alone tells the viewer the
					// type.
					string directoryPath = Path.Combine (Activity.ExternalCacheDir.AbsolutePath, Activity.PackageName);
					string path = Path.Combine (directoryPath, Guid.NewGuid ().ToString ());
					Directory.CreateDirectory (directoryPath);
					File.Copy (filePath, path);
					Intent intent = new Intent ();
					intent.SetAction (Intent.ActionView);
					intent.SetDataAndType (Android.Net.Uri.FromFile (new Java.IO.File (path)), mimetype);

					// Android is asked first whether any activity can handle the Intent; if none
					// can, the user sees a translated error with a single cancelling OK instead of
					// the start failing.
					if (Activity.PackageManager.QueryIntentActivities (intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly).Count > 0) {
						// Set just before leaving the app for the viewer.
						CVUserPreferences.Instance.SetShouldSkipNextAppInBackground (true);
						Activity.StartActivity (intent);
					} else {
						UserError.Throw (new UserError ("", "no_app_to_open_this_file".Translate (), new [] { new RecoveryCommand ("ok".Translate ()) { IsCancel = true, RecoveryResult = RecoveryOptionResult.CancelOperation }, }));
					}
				}
			}
		}

		/// <summary>
		/// Opens a URI in whatever app handles it, starting from the shared context rather than the
		/// Activity property.
		/// </summary>
		protected void NavigateToExternalUri (Uri uri)
		{
			try {
				string urlString = uri.ToString ();

				Intent intent = new Intent (Intent.ActionView, Android.Net.Uri.Parse (urlString));
				string mime = MimeType.FromExtension (System.IO.Path.GetExtension (urlString));

				var externalApp = mime != "application/octet-stream";

				// Set before starting so the return from the other app can be told apart; if
				// anything in the try throws, such as no app handling the URI, the flag is reset
				// to false and the error is only logged.
				CVUserPreferences.Instance.SetShouldSkipNextAppInBackground (true);
				AndroidContext.SharedContext.StartActivity (intent);
			} catch (Exception ex) {
				CVUserPreferences.Instance.SetShouldSkipNextAppInBackground (false);
				CVLog.Warning ("{0} {1}", ex.Message, ex.StackTrace);
			}
		}

		public override void NavigateToAppResourcesLoading (bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(EcommunityStarterActivity));
			Activity.StartActivity (intent);
		}

		/// <summary>
		/// Default options for the items screen, read by NavigateToService and NavigateToItems:
		/// live data off, map on, ordered by distance, list rather than map or refine shown first.
		/// Subclasses override them per service.
		/// </summary>
		protected virtual bool LiveDataEnabledForService (Service service)
		{
			return false;
		}

		protected virtual bool EnableMapForService (Service service)
		{
			return true;
		}

		protected virtual bool OrderItemsByDistanceForService (Service service)
		{
			return true;
		}

		protected virtual bool ShowMapFirstForService (Service service)
		{
			return false;
		}

		protected virtual bool ShowRefineFirstForService (Service service)
		{
			return false;
		}

		public override void NavigateToItems (ItemsViewModel items, bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(Items2Activity));

			// Without a parent service, only the view model is sent and the items screen gets no
			// contract, service id or option extras.
			if (items.Parent != null) {
				Service service = items.Parent;

				intent.PutExtra ("contract", service.CustomId);
				intent.PutExtra ("serviceId", service.Id);
				intent.PutExtra ("enableMap", EnableMapForService (service));
				intent.PutExtra ("orderItemsByDistance", OrderItemsByDistanceForService (service));
				// Buckets never open on the map or refine view: ShowMapFirstForService returning
				// true with IsBucket true still sends false.
				intent.PutExtra ("showMapFirst", ShowMapFirstForService (service) && !items.IsBucket);
				intent.PutExtra ("showRefineFirst", ShowRefineFirstForService (service) && !items.IsBucket);
				intent.PutExtra ("liveData", LiveDataEnabledForService (service));
			}
			intent.PutExtra ("viewmodel", items);

			Activity.StartActivity (intent);
		}

		public override void NavigateToFavourites (FavouritesViewModel favsVM, bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(FavouritesActivity));
			intent.PutExtra ("viewmodel", favsVM);
			Activity.StartActivity (intent);
		}

		#region ITourRouter implementation

		public void NavigateToCircuit (ICircuit circuit, bool animated = true)
		{
		}

		public void NavigateToMaps (string arrivalStepId, double distance)
		{
		}

		public void NavigateToItinerary (string departureId, string arrivalId)
		{
		}

		public void NavigateToScanWhenArrived ()
		{
		}

		#endregion

		public override void NavigateToCircuit (CircuitViewModel circuit, bool animated = true)
		{
			// When the circuit screen is already showing, its view model is replaced in place
			// instead of stacking a second circuit screen.
			if (Activity is CircuitActivity) {
				(Activity as CircuitActivity).ViewModel = circuit;
			} else {
				Intent intent = new Intent (Activity, typeof(CircuitActivity));
				intent.PutExtra ("viewmodel", circuit);
				Activity.StartActivity (intent);
			}
		}

		public override void NavigateToCircuitGalleryImage (CircuitDesignViewModel circuitDesignVM, CVImage image, bool animated = true)
		{
			NavigateToImage (image);
		}

		/// <summary>
		/// Works only from the image cache: if no cached file exists for the image URL, nothing
		/// happens. Unlike NavigateToFile, it does not check for a handling app or set the skip
		/// preference before starting the viewer.
		/// </summary>
		void NavigateToImage (CVImage image)
		{
			var path = CVCache.SharedCache.CachePathForUrl (image.Uri.ToString ());

			if (File.Exists (path)) {
				string directoryPath = Path.Combine (Activity.ExternalCacheDir.AbsolutePath, Activity.PackageName);
				string filePath = Path.Combine (directoryPath, Guid.NewGuid ().ToString ());
				Directory.CreateDirectory (directoryPath);
				File.Copy (path, filePath);
				Intent intent = new Intent ();
				intent.SetAction (Intent.ActionView);
				intent.SetDataAndType (Android.Net.Uri.FromFile (new Java.IO.File (filePath)), "image/*");
				Activity.StartActivity (intent);
			}
		}

		public override void NavigateToCircuitPreload (CircuitPreloadViewModel preloadVM, bool animated = true)
		{
			// No screen is opened; the circuit's resources are downloaded in the background by the
			// tour client resolved through DI, using the circuit id.
			DI.GetService<ITourClient> ().DownloadResourcesForCircuitInBackground (preloadVM.GetCircuit ().Id);
		}

		public override void NavigateToCircuitCredits (CircuitCreditsViewModel circuitCreditsVM, bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(CircuitCreditsActivity));
			intent.PutExtra ("viewmodel", circuitCreditsVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToStep (StepViewModel stepVM, bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(CircuitStepActivity));
			intent.PutExtra ("viewmodel", stepVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToActionCategory (ActionCategoryViewModel actionCategoryVM, bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(ActionCategoryActivity));
			intent.PutExtra ("viewmodel", actionCategoryVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToActionQuiz (ActionQuizViewModel quizVM, bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(ActionQuizActivity));
			intent.PutExtra ("viewmodel", quizVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToActionPicture (ActionPictureViewModel pictureVM, bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(ActionPictureActivity));
			intent.PutExtra ("viewmodel", pictureVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToActionEvent (ActionEventViewModel eventVM, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(ActionEventActivity));
			intent.PutExtra ("viewmodel", eventVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToActionGallery (ActionGalleryViewModel galleryVM, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(ActionGalleryActivity));
			intent.PutExtra ("viewmodel", galleryVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToActionVideo (ActionVideoViewModel actionVideoViewModel, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(ActionVideoActivity));
			intent.PutExtra ("viewmodel", actionVideoViewModel);
			Activity.StartActivity (intent);
		}

		public override void NavigateToActionSound (ActionSoundViewModel soundVM, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(ActionSoundActivity));
			intent.PutExtra ("viewmodel", soundVM);
			Activity.StartActivity (intent);
		}

		public override void NavigationToActionSimpleQuestion (ActionSimpleQuestionViewModel simpleQuestionVM, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(ActionSimpleQuestionActivity));
			intent.PutExtra ("viewmodel", simpleQuestionVM);
			Activity.StartActivity (intent);
		}

		public override void GoToMap (string elementTitle, string elementSubtitle, CVLocationCoordinate2D coordinate, NavigationContext navigationContext)
		{
		}

		public override void NavigateToContact (ContactViewModel contactViewModel, NavigationContext navigationContext)
		{
			// Opens the system's new-contact form prefilled with the view model's email, phone,
			// address and name.
			Intent intent = new Intent (Intent.ActionInsert);
			intent.SetType (ContactsContract.RawContacts.ContentType);

			intent.PutExtra (ContactsContract.Intents.Insert.Email, contactViewModel.Email);
			intent.PutExtra (ContactsContract.Intents.Insert.Phone, contactViewModel.Phone);
			intent.PutExtra (ContactsContract.Intents.Insert.PostalAddress, contactViewModel.Address);
			intent.PutExtra (ContactsContract.Intents.Insert.Name, contactViewModel.Name);
			Activity.StartActivity (intent);
		}

		public override void NavigateToAddEventScreen (EventViewModel eventViewModel, NavigationContext navigationContext)
		{
			Intent intent = new Intent (Intent.ActionInsert);
			intent.SetData (Android.Provider.CalendarContract.Events.ContentUri);
			// With a null view model, the calendar's insert screen opens empty.
			if (eventViewModel != null) {
				// The calendar insert extras take milliseconds, hence the factor 1000: a timestamp
				// of 1,000 becomes 1,000,000.
				intent.PutExtra ("beginTime", eventViewModel.BeginDate.ToUnixTimestamp () * 1000);
				intent.PutExtra ("endTime", eventViewModel.EndDate.ToUnixTimestamp () * 1000);
				intent.PutExtra ("title", eventViewModel.Title);
				intent.PutExtra ("description", eventViewModel.Description);
			}
			Activity.StartActivity (intent);
		}

		public override void NavigateToMapWithItem (ItemViewModel itemVM, NavigationContext navigationContext)
		{
			Intent intent = new Intent (Activity, typeof(ItemMapActivity));
			intent.PutExtra ("viewmodel", itemVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToQRCodeScanner (IScanService scanService, bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(QRCodeActivity));
			intent.PutExtra ("scan_service", scanService);
			Activity.StartActivity (intent);
		}

		public override void NavigateToPushNotification (PushNotification notification, bool animated = true)
		{
			// A null notification is ignored; one without an action URI sends the user home, which
			// also clears the task.
			if (notification != null) {

				Uri uri = notification.GetActionUri ();

				if (uri != null) {
					NavigateToUri (uri);
				} else {
					NavigateToHome ();
				}
			}
		}

		public override void RouteToNextStep (StepViewModel fromThisStepVM, NavigationContext context)
		{
			ItineraryViewModel itineraryVM = fromThisStepVM.ItineraryViewModel;
			// Opens the itinerary screen for the step's itinerary rather than the next step
			// itself.
			Intent intent = new Intent (Activity, typeof(ItineraryActivity));
			intent.PutExtra ("viewmodel", itineraryVM);
			Activity.StartActivity (intent);
		}

		public override void RouteToThisStep (StepViewModel thisStepVM, NavigationContext context)
		{
			// A null step is ignored; otherwise its coordinate goes to the geolocator resolved
			// through DI to launch maps.
			if (thisStepVM != null) {
				DI.GetService<ICVGeolocator> ().LaunchMapsWithOptions (thisStepVM.Coordinate);
			}
		}

		public override void NavigateToTutorial (TutorialViewModel tutoVM, bool animated = true)
		{
			Intent intent = new Intent (Activity, typeof(TutorialActivity));
			intent.PutExtra ("viewmodel", tutoVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToMapWithLocation (LocationViewModel location, NavigationContext context)
		{
		}

		public override void NavigateToPostCard (PostCardViewModel cartePostaleVM, NavigationContext navigationContext)
		{
			Intent intent = new Intent (Activity, typeof(PostCardActivity));
			intent.PutExtra ("viewmodel", cartePostaleVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToFiltersCustomPeriod (FilterInfoCustomPeriodViewModel periodInfo, NavigationContext navigationContext)
		{
			Intent intent = new Intent (Activity, typeof(FilterCustomPeriodActivity));
			intent.PutExtra ("viewmodel", periodInfo);
			Activity.StartActivity (intent);
		}

		public override void NavigateToCircuitsSummary (CircuitsSummaryViewModel circuits, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(CircuitsSummaryActivity));
			intent.PutExtra ("viewmodel", circuits);
			Activity.StartActivity (intent);
		}

		public override void NavigateToEncyclopediaFolder (EncyclopediaFolderViewModel encyclopediaVM, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(EncyclopediaActivity));
			intent.PutExtra ("viewmodel", encyclopediaVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToFormDropDownListWidget (FormFieldDropDownListEntryViewModel viewModel, NavigationContext context)
		{
		}

		public override void NavigationToActionTagQuestion (ActionTagViewModel tagViewModel, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(ActionTagActivity));
			intent.PutExtra ("viewmodel", tagViewModel);
			Activity.StartActivity (intent);
		}

		public override void NavigationToActionGeolocationQuestion (ActionGeolocationViewModel geolocationViewModel, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(ActionGeolocationActivity));
			intent.PutExtra ("viewmodel", geolocationViewModel);
			Activity.StartActivity (intent);
		}

		public override void NavigateToOfflineForms (OfflineFormsViewModel offlineFormsVM, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(OfflineFormsActivity));
			intent.PutExtra ("viewmodel", offlineFormsVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToActionHtmlPackage (ActionHtmlPackageViewModel htmlVM, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(ActionHtmlPackageActivity));
			intent.PutExtra ("viewmodel", htmlVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToActionChronoGame (ActionChronoGameViewModel chronoVM, NavigationContext context)
		{
			Intent intent = new Intent (Activity, typeof(ActionChronoGameActivity));
			intent.PutExtra ("viewmodel", chronoVM);
			Activity.StartActivity (intent);
		}

		public override void NavigateToFormDateWidget (FormFieldDateViewModel viewModel, NavigationContext context)
		{
		}
	}
}
