/*
 * Routes the app between its screens. Each concrete screen change is left abstract for a platform
 * subclass to implement, while the virtual methods here turn items, actions, services and URIs
 * into calls to those abstract methods. NavigateToUri is the central dispatcher: it branches on
 * the URI scheme, and for the app's own scheme it checks the parsed flags in a fixed priority
 * order, where the first match wins. Items and services that carry a URL are opened through
 * NavigateToUri. The bool returned by the item and service methods tells the caller whether the
 * request was handled here.
 */
namespace Mirivan.Mobile.eCommunity
{
	using ActiveRecord.Mobile;
	using Mirivan.Mobile.Toolkit;
	using Splat;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Web;

	public abstract class ECommunityRouter : IECommunityRouter, IRouter, ITourRouter
	{
		public abstract void GoBack(NavigationContext context);

		public abstract void NavigateToItems(ItemsViewModel items, bool animated = true);

		public abstract void NavigateToFilters(FiltersViewModel filtersVM, NavigationContext navigationContext);

		public abstract void NavigateToFiltersCustomPeriod(FilterInfoCustomPeriodViewModel periodInfo, NavigationContext navigationContext);

		public abstract void NavigateToHome(bool animated = true);

		public abstract void NavigateToSettings(bool animated = true);

		public abstract void NavigateToFavourites(FavouritesViewModel vm, bool animated = true);

		public abstract void NavigateToAppResourcesLoading(bool animated = true);

		public abstract void NavigateToCredits(bool animated = true);

		public abstract void NavigateToPostCard(PostCardViewModel cartePostaleVM, NavigationContext navigationContext);

		public abstract void NavigateToContact(ContactViewModel contactViewModel, NavigationContext navigationContext);

		public abstract void NavigateToAddEventScreen(EventViewModel eventViewModel, NavigationContext navigationContext);

		public abstract void NavigateToMapWithItem(ItemViewModel itemVM, NavigationContext navigationContext);

		public abstract void NavigateToTutorial(TutorialViewModel tutoVM, bool animated = true);

		public abstract void NavigateToWebsite(Uri uri, bool animated = true, string title = null, bool replaceCurrentScreen = false, bool navigateInside = false);

		public abstract void CallNumber(Uri uri, string phoneNumber, bool animated = true);

		public abstract void SmsTo(Uri uri, string smsRecipient, string smsMessage, bool animated = true);

		public abstract void MailTo(Uri uri, string recipient, bool animated = true);

		public abstract void NavigateToFile(string filePath, string mimetype, bool animated = true, string title = null, bool replaceCurrentScreen = false, bool canRotate = false);

		public abstract void GoToMap(string elementTitle, string elementSubtitle, CVLocationCoordinate2D coordinate, NavigationContext navigationContext);

		public abstract void NavigateToPushNotification(PushNotification notification, bool animated = true);

		public abstract void NavigateToFormEntryPage(FormEntryPageViewModel form, NavigationContext context);

		public abstract void NavigateToFormAttachments(FormAttachmentsViewModel attachments, NavigationContext context);

		public abstract void NavigateToMapWithLocation(LocationViewModel location, NavigationContext context);

		public abstract void NavigateToCircuitsSummary(CircuitsSummaryViewModel circuits, NavigationContext context);

		public abstract void NavigateToCircuit(CircuitViewModel circuit, bool animated = true);

		public abstract void NavigateToCircuitGalleryImage(CircuitDesignViewModel circuitDesignVM, CVImage image, bool animated = true);

		public abstract void NavigateToCircuitPreload(CircuitPreloadViewModel preloadVM, bool animated = true);

		public abstract void NavigateToCircuitCredits(CircuitCreditsViewModel circuitCreditsVM, bool animated = true);

		public abstract void NavigateToOfflineForms(OfflineFormsViewModel offlineFormsVM, NavigationContext context);

		public abstract void NavigateToQRCodeScanner(IScanService scanService, bool animated = true);

		public abstract void RouteToNextStep(StepViewModel fromThisStepVM, NavigationContext context);

		public abstract void RouteToThisStep(StepViewModel thisStepVM, NavigationContext context);

		public abstract void NavigateToStep(StepViewModel stepVM, bool animated = true);

		public abstract void NavigateToActionCategory(ActionCategoryViewModel actionCategoryVM, bool animated = true);

		public abstract void NavigateToActionQuiz(ActionQuizViewModel quizVM, bool animated = true);

		public abstract void NavigateToActionPicture(ActionPictureViewModel pictureVM, bool animated = true);

		public abstract void NavigateToActionGallery(ActionGalleryViewModel galleryVM, NavigationContext context);

		public abstract void NavigateToActionVideo(ActionVideoViewModel videoVM, NavigationContext context);

		public abstract void NavigateToActionSound(ActionSoundViewModel soundVM, NavigationContext context);

		public abstract void NavigateToActionEvent(ActionEventViewModel eventVM, NavigationContext context);

		public abstract void NavigationToActionTagQuestion(ActionTagViewModel tagViewModel, NavigationContext context);

		public abstract void NavigationToActionGeolocationQuestion(ActionGeolocationViewModel geolocationViewModel, NavigationContext context);

		public abstract void NavigationToActionSimpleQuestion(ActionSimpleQuestionViewModel simpleQuestionVM, NavigationContext context);

		public abstract void NavigateToActionHtmlPackage(ActionHtmlPackageViewModel htmlVM, NavigationContext context);

		public abstract void NavigateToEncyclopediaFolder(EncyclopediaFolderViewModel encyclopediaVM, NavigationContext context);

		public abstract void NavigateToFormDropDownListWidget(FormFieldDropDownListEntryViewModel viewModel, NavigationContext context);

		public abstract void NavigateToFormDateWidget(FormFieldDateViewModel viewModel, NavigationContext context);

		public abstract void NavigateToActionChronoGame(ActionChronoGameViewModel chronoVM, NavigationContext context);


		/// <summary>
		/// Returns a Uri when the item carries an ActionUrl, or a permalink and no content; a Uri is
		/// built from it if it parses, and null is returned when the item is missing, the url is
		/// blank or it is not a valid absolute Uri.
		/// </summary>
		protected virtual Uri ItemUriIfOnlyContainsPermalink(ItemViewModel itemViewModel)
		{
			Uri itemUri = null;
			string permalink = null;

			string content = itemViewModel.Content;
			Item item = itemViewModel.GetItem();
			if (item != null)
			{
				// An ActionUrl is used even when the item has content. A Permalink is used only
				// when the content is blank.
				if (item.ActionUrl != null)
				{
					permalink = item.ActionUrl;
				}
				else if (item.Permalink != null && string.IsNullOrWhiteSpace(content) && !string.IsNullOrEmpty(item.Permalink))
				{
					permalink = item.Permalink;
				}
			}

			if (!string.IsNullOrWhiteSpace(permalink))
			{
				// new Uri throws on relative or malformed text, and the empty catch turns that
				// into a null result. For example, "news/1" gives null.
				try
				{
					itemUri = new Uri(permalink);
				}
				catch
				{}
			}
			return itemUri;
		}

		public virtual bool NavigateToItem(ItemViewModel itemViewModel, bool animated = true, bool replaceCurrentScreen = false)
		{
			bool didNavigate = false;

			// When the item yields a URI, it is opened with animation on, no title, the current
			// screen kept, and inside navigation. These fixed values are used rather than the
			// animated and replaceCurrentScreen parameters.
			Uri itemUri = this.ItemUriIfOnlyContainsPermalink(itemViewModel);
			if (itemUri != null)
			{
				didNavigate = true;
				NavigateToUri(itemUri, true,null,false,true);
			}
			else if (itemViewModel != null
				&& itemViewModel.GetItem() != null
				&& string.IsNullOrWhiteSpace(itemViewModel.GetItem().Content))
			{
				didNavigate = true;
			}

			return didNavigate;
		}

		public virtual bool NavigateToItemsDetail(ItemsViewModel itemsVM, bool animated = true)
		{
			bool didNavigate = false;
			// There are no null checks here, so SelectedItem, its Element and the Element's item
			// must all be non-null.
			Uri itemUri = this.ItemUriIfOnlyContainsPermalink(itemsVM.SelectedItem.Element);
			if (itemUri != null)
			{
				didNavigate = true;
				NavigateToUri(itemUri, true,null,false,true);
			}
			else if (string.IsNullOrWhiteSpace(itemsVM.SelectedItem.Element.GetItem().Content))
			{
				didNavigate = true;
			}

			return didNavigate;
		}

		public virtual void NavigateToActionWithActionViewModel(ActionViewModel actionVM, NavigationContext context)
		{
			// set the "seen" boolean to true for the services list buble to disappear.
			actionVM.Seen = true;
			// The quiz is opened with its default animation. The other branches pass
			// NavigationContext.Default instead of the context parameter.
			if ((actionVM) is ActionQuizViewModel)
			{
				var quizVM = actionVM as ActionQuizViewModel;
				NavigateToActionQuiz(quizVM);
			}
			else if ((actionVM) is ActionHtmlPackageViewModel)
			{
				var vm = actionVM as ActionHtmlPackageViewModel;
				NavigateToActionHtmlPackage(vm, NavigationContext.Default);
			}
            else if ((actionVM) is ActionChronoGameViewModel) {
                var vm = actionVM as ActionChronoGameViewModel;
                NavigateToActionChronoGame(vm, NavigationContext.Default);
			}
            else if ((actionVM) is ActionTagViewModel) {
				var vm = actionVM as ActionTagViewModel;
				NavigationToActionTagQuestion(vm,NavigationContext.Default);
			}
            else if ((actionVM) is ActionGeolocationViewModel) {
				var vm = actionVM as ActionGeolocationViewModel;
				NavigationToActionGeolocationQuestion(vm,NavigationContext.Default);

			}
			else if ((actionVM) is ActionPictureViewModel)
			{
				// The simple-question check sits inside the picture branch, so it is reached only
				// for actions that also pass the picture check. Every other picture action falls
				// through to the picture screen.
				if ((actionVM) is ActionSimpleQuestionViewModel) {
					var vm = actionVM as ActionSimpleQuestionViewModel;
					NavigationToActionSimpleQuestion(vm,NavigationContext.Default);
				}
				else{
				var pictureVM = actionVM as ActionPictureViewModel;
				NavigateToActionPicture(pictureVM);
				}
			}
			else if ((actionVM) is ActionGalleryViewModel)
			{
				// for "add event picture" action (buble picture), show the gallery list. 
				// Sometimes the user may be able to choose between several events for the same action (url in backoffice).
				if ((actionVM) is ActionEventViewModel)
				{
					var eventVM = actionVM as ActionEventViewModel;
					NavigateToActionEvent(eventVM, NavigationContext.Default);
				}
				else 
				{
					var galleryVM = actionVM as ActionGalleryViewModel;
					NavigateToActionGallery(galleryVM, NavigationContext.Default);
				}
			}
			else if ((actionVM) is ActionVideoViewModel)
			{
				var vm = actionVM as ActionVideoViewModel;
				NavigateToActionVideo (vm, NavigationContext.Default);
			}
			else if ((actionVM) is ActionSoundViewModel)
			{
				var vm = actionVM as ActionSoundViewModel;
				NavigateToActionSound (vm, NavigationContext.Default);
			}
		}

		public virtual bool NavigateToService(IRoutableService service, bool animated = true, bool forceRefresh = false)
		{
			bool didNavigate = false;
			// Only ActionUrl is used. A null URL, or a scheme that CanNavigateToUri rejects,
			// returns false. A URL that is not an absolute URI makes new Uri throw here, because
			// nothing catches it.
			if (service.ActionUrl != null)
			{
				var uri = new Uri(service.ActionUrl);
				if (this.CanNavigateToUri(uri))
				{
					didNavigate = true;
					NavigateToUri(uri, animated, null, false, true);
				}
			}
			return didNavigate;
		}

		public virtual bool CanNavigateToUri(Uri uri)
		{
			// These checks match the top-level branches of NavigateToUri, so a true result means
			// one of those branches will handle the URI.
			return uri.IsECommunity()
				|| uri.IsHttpOrHttps()
				|| uri.IsTel()
				|| uri.IsSms()
				|| uri.IsMailto()
				|| uri.IsFile;
		}
			
		public virtual void NavigateToUri(Uri uri, bool animated = true, string title = null, bool replaceCurrentScreen = false, bool navigateInside = true)
		{
			// This context is built from the caller's arguments before the URI's own flags are
			// read. It is used for the circuits and form screens.
			NavigationContext navContext = new NavigationContext()
			{
				Animated = animated,
				ReplaceCurrentScreen = replaceCurrentScreen,
			};

			if (uri.IsECommunity())
			{
				var uriInfo = uri.ECommunityInfo();

				if (uriInfo != null)
				{
					// Because navContext already exists, this OR only affects the later calls that
					// take replaceCurrentScreen directly, such as the post card, the item and the
					// cache-file fallback.
					replaceCurrentScreen |= uriInfo.ReplaceCurrentScreen;

					if (uriInfo.Settings)
					{
						NavigateToSettings(animated);
					}
					else if (uriInfo.Home)
					{
						NavigateToHome(animated);
					}
					else if (uriInfo.Credits)
					{
						NavigateToCredits(animated);
					}
					else if (uriInfo.Favourites)
					{
						// servicesId is a comma-separated list. For example, "servicesId=a,b"
						// gives ["a","b"]; when the key is absent, the list stays null.
						var queryParams = uri.ParseQueryToDictionary();
						List<string> serviceIds = null;
						if (queryParams.ContainsKey("servicesId"))
						{
							serviceIds = queryParams["servicesId"].Split(new [] { ',' }).ToList();
						}
						var vm = new FavouritesViewModel(servicesId: serviceIds);
						NavigateToFavourites(vm, animated);
					}
					else if (uriInfo.PostCard || uriInfo.LikeFactory)
					{
						// The LikeFactory flag is passed to the post card view model, and the post
						// card is always shown modally.
						var cartePostaleVM = new PostCardViewModel(uriInfo.LikeFactory);
						NavigateToPostCard(cartePostaleVM, NavigationContext.Default
							.SetAnimated(animated)
							.SetReplaceCurrentScreen(replaceCurrentScreen)
							.SetModal(true));
					}
					else if (uriInfo.QRCode)
					{
						var tourRouter = DI.GetService<ITourRouter>();
						tourRouter.NavigateToQRCodeScanner(DI.GetService<IScanService>(), animated);
					}
                    else if (uriInfo.ServiceId != null && uriInfo.ItemId != null)
					{
						var itemVM = new ItemViewModel(itemId: uriInfo.ItemId,
							serviceId: uriInfo.ServiceId,
                            additionnalHeaders: uriInfo.Params,
							reloadFromServer: uriInfo.ForceRefresh);
						NavigateToItem(itemVM, animated, replaceCurrentScreen);
					}
					else if (!string.IsNullOrEmpty(uriInfo.ServiceId))
					{
						// The local store is searched first. When nothing is found, a
						// RoutableService is built with only the id; its ActionUrl is null, so
						// NavigateToService returns false for it.
						IRoutableService service = ActiveModel<Service>.Find(uriInfo.ServiceId);
						if (service == null) {
							service = new RoutableService(serviceId: uriInfo.ServiceId);
						}
						var forceRefresh = uriInfo.ForceRefresh;
						NavigateToService(service, animated, forceRefresh);
					}
					else if (uriInfo.Circuits)
					{
						NavigateToCircuitsSummary(new CircuitsSummaryViewModel(), navContext);
					}
                    else if (uriInfo.CircuitId != null) {
						var router = DI.GetService<ITourRouter>();
						var circuitsVMs = DI.GetService<ICircuitsViewModels>();
						CircuitViewModel circuitVM = circuitsVMs.GetViewModelWithId( uriInfo.CircuitId, false);
                        		router.NavigateToCircuit(circuitVM, animated);
					}
					else if (uriInfo.FormId != null)
					{
						bool isOffline = false;
						string titleField = null;

						// is_offline is read with bool.TryParse, so text that fails to parse
						// leaves isOffline false. title_field is URL-decoded. Both keys are
						// removed, so only the other parameters reach the form view model.
						foreach (var key in uriInfo.Params.AllKeys)
						{
							if (key == "is_offline")
							{
								var x = bool.TryParse(uriInfo.Params.Get(key), out isOffline);
								// HACK  clear params so that offline properties does not appear in preview (params are only used for preview)
								uriInfo.Params.Remove(key);
							}
							else if (key == "title_field")
							{
								titleField = HttpUtility.UrlDecode(uriInfo.Params.Get(key));
								// HACK  clear params so that offline properties does not appear in preview (params are only used for preview)
								uriInfo.Params.Remove(key);
							}
						}	
						var entryPageVM = new FormEntryPageViewModel(uriInfo.FormId, isOffline, titleField, uriInfo.Params);
						NavigateToFormEntryPage(entryPageVM, navContext);
					}
					else if (uriInfo.OfflineForms)
					{
						var vm = new OfflineFormsViewModel();
						NavigateToOfflineForms(vm, NavigationContext.Default);
					}
					else if (uriInfo.CacheFile)
					{
						// A locally cached copy is opened as a file, with the mime type taken from
						// the file name's extension. Otherwise a URL is built from the aggregator
						// base and the file name, and this method is called again with it.
						string cachedPath = uri.CachedPath();
						if (cachedPath != null)
						{
							NavigateToFile(filePath: cachedPath, mimetype: MimeType.FromExtension(Path.GetExtension(uriInfo.CacheFileName)), canRotate: false);
						}
						else
						{
							string url = Path.Combine(CVAppSettings.Urls.Aggregator, "R/customize/services", uriInfo.CacheFileName);
							this.NavigateToUri(new Uri(url), animated, title, replaceCurrentScreen, true);
						}
					}
					else if (uriInfo.AppResourcesFile)
					{
						// Unlike the cache-file branch, this one has no null check and no remote
						// fallback for the cached path.
						string cachedPath = uri.CachedPath();
						NavigateToFile(filePath: cachedPath, mimetype: MimeType.FromExtension(Path.GetExtension(uriInfo.AppResourcesFileName)), canRotate: false);
					}
				}
			}
			else if (uri.IsHttpOrHttps())
			{
				NavigateToWebsite(uri, animated, title, replaceCurrentScreen, navigateInside);
			}
			else if (uri.IsTel())
			{
				CallNumber(uri, uri.TelNumber(), animated);
			}
			else if (uri.IsSms())
			{
				SmsTo(uri, uri.SmsRecipient(), uri.SmsMessage(), animated);
			}
			else if (uri.IsMailto())
			{
				MailTo(uri, uri.MailToRecipient(), animated);
			}
			else if (uri.IsFile)
			{
				var filePath = uri.ToString().Replace("file://", "");
				var mimetype = MimeType.FromExtension(System.IO.Path.GetExtension(filePath));
				this.NavigateToFile(filePath, mimetype, animated, title, replaceCurrentScreen);
			}
		}

		public virtual void NavigateToRouteWithItem(ItemViewModel itemVM, NavigationContext navigationContext)
		{
			if (itemVM != null)
			{
				// The device maps app is opened at the item's coordinate, labelled with the item's
				// title. Nothing happens for a null item or when no geolocator is registered.
				ICVGeolocator geolocator = DI.GetService<ICVGeolocator>();
				if (geolocator != null)
				{
					geolocator.LaunchMapsWithOptions(itemVM.Coordinate,
						new CVGeolocatorOptions
						{
							Name = itemVM.Title,
						}
					);
				}

				// The skip flag is set whenever itemVM is non-null, even if no geolocator was
				// found to open the maps app.
				CVUserPreferences.Instance.SetShouldSkipNextAppInBackground(true);
			}
		}
	}
}
