/*
 * Navigation contract for the main app: home, services, items, filters, web and file viewers,
 * contacts, maps, forms and push notifications. It extends IRouter, so an implementation must also
 * provide GoBack with a NavigationContext. Some methods take an animated flag, others a
 * NavigationContext, and a few return bool instead of void.
 */
using System;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public interface IECommunityRouter : IRouter
	{
		void NavigateToHome (bool animated = true);

        void NavigateToTutorial(TutorialViewModel tutoVM, bool animated = true);

		/// <summary>
		/// One of three navigation calls here that return bool, with NavigateToItem and
		/// NavigateToItemsDetail; forceRefresh defaults to false.
		/// </summary>
		bool NavigateToService (IRoutableService service, bool animated = true, bool forceRefresh = false);

		bool NavigateToItem (ItemViewModel itemViewModel, bool animated = true, bool replaceCurrentScreen = false);
				
		void NavigateToItems (ItemsViewModel itemsViewModel, bool animated = true);
        
		bool NavigateToItemsDetail (ItemsViewModel itemsVM, bool animated = true);

		void NavigateToFilters (FiltersViewModel filtersVM, NavigationContext navigationContext);

		void NavigateToFiltersCustomPeriod (FilterInfoCustomPeriodViewModel periodInfo, NavigationContext navigationContext);

		/// <summary>
		/// Check paired with NavigateToUri, which shares its defaults with NavigateToWebsite:
		/// animated, a null title, no screen replacement and navigateInside true.
		/// </summary>
		bool CanNavigateToUri (Uri uri);

		void NavigateToUri (Uri uri, bool animated = true, string title = null, bool replaceCurrentScreen = false, bool navigateInside = true);

		void NavigateToSettings (bool animated = true);

		void NavigateToFavourites (FavouritesViewModel vm, bool animated = true);

		void NavigateToAppResourcesLoading (bool animated = true);

		void NavigateToCredits (bool animated = true);

		void NavigateToPostCard (PostCardViewModel cartePostaleVM, NavigationContext navigationContext);

		void NavigateToMapWithItem (ItemViewModel itemVM, NavigationContext navigationContext);

		void NavigateToRouteWithItem (ItemViewModel itemVM, NavigationContext navigationContext);

		void NavigateToWebsite (Uri uri, bool animated = true, string title = null, bool replaceCurrentScreen = false, bool navigateInside = true);

		/// <summary>
		/// CallNumber, SmsTo and MailTo take the source Uri along with a separate number, recipient
		/// or message string.
		/// </summary>
		void CallNumber (Uri uri, string phoneNumber, bool animated = true);

		void SmsTo (Uri uri, string smsRecipient, string smsMessage, bool animated = true);

		void MailTo (Uri uri, string recipient, bool animated = true);

		/// <summary>
		/// mimetype is passed alongside the path; canRotate and replaceCurrentScreen default to
		/// false.
		/// </summary>
		void NavigateToFile (string filePath, string mimetype, bool animated = true, string title = null, bool replaceCurrentScreen = false, bool canRotate = false);

		void NavigateToContact (ContactViewModel contactViewModel, NavigationContext navigationContext);

		void NavigateToAddEventScreen (EventViewModel eventViewModel, NavigationContext navigationContext);

		/// <summary>
		/// Unlike the item-based map calls, this takes a title, a subtitle and a raw coordinate.
		/// </summary>
		void GoToMap (string elementTitle, string elementSubtitle, CVLocationCoordinate2D coordinate, NavigationContext navigationContext);

		void NavigateToPushNotification (PushNotification notification, bool animated = true);

		/// <summary>
		/// Form pages, form widgets and offline forms all take a NavigationContext instead of an
		/// animated flag.
		/// </summary>
		void NavigateToFormEntryPage (FormEntryPageViewModel form, NavigationContext context);

		void NavigateToFormAttachments (FormAttachmentsViewModel attachments, NavigationContext context);

		void NavigateToMapWithLocation (LocationViewModel location, NavigationContext context);

		void NavigateToCircuitsSummary (CircuitsSummaryViewModel circuits, NavigationContext context);

		void NavigateToFormDropDownListWidget (FormFieldDropDownListEntryViewModel viewModel , NavigationContext context );

		void NavigateToFormDateWidget (FormFieldDateViewModel viewModel , NavigationContext context );

		void NavigateToOfflineForms (OfflineFormsViewModel offlineFormsVM, NavigationContext context);
	}
}
