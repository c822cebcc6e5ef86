/*
 * Contract for the app's visual theme: colours, font names, background image paths, home layout
 * values and image view models that screens read. Most settings come as a pair of a read/write
 * property and an observable of the same type, named with an Obs suffix, for code that subscribes
 * instead of reading once. UpdateWithAppResources is the one member that takes a whole
 * AppResources object rather than a single setting.
 */
using System;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public interface IDesignViewModel
	{
		/// <summary>
		/// First of the property and observable pairs; a new setting added in this style needs both
		/// members so that binders have a stream to subscribe to.
		/// </summary>
		CVColor AppBackgroundColor { get; set; }

		IObservable<CVColor> AppBackgroundColorObs { get; }

		string AppFontName { get; set; }

		IObservable<string> AppFontNameObs { get; }

		string AppCellDistanceBackgroundFilePath { get; set; }

		IObservable<string> AppCellDistanceBackgroundFilePathObs { get; }

		/// <summary>
		/// The ratio is a double while the column count is an int, so only the ratio can be
		/// fractional.
		/// </summary>
		double HomeMosaicRatio { get; set; }

		IObservable<double> HomeMosaicRatioObs { get; }

		int HomeNumberOfColumns { get; set; }

		IObservable<int> HomeNumberOfColumnsObs { get; }

		DisplayMode HomeServicesDisplayMode { get; set; }

		IObservable<DisplayMode> HomeServicesDisplayModeObs { get; }

		/// <summary>
		/// Header, footer and menu header images are LocalizedTriggerableImageViewModel values,
		/// unlike the distance backgrounds, which are plain path strings.
		/// </summary>
		LocalizedTriggerableImageViewModel HomeHeaderImageViewModel { get; set; }

		IObservable<LocalizedTriggerableImageViewModel> HomeHeaderImageViewModelObs { get; }

		LocalizedTriggerableImageViewModel HomeFooterImageViewModel { get; set; }

		IObservable<LocalizedTriggerableImageViewModel> HomeFooterImageViewModelObs { get; }

		string HomeNewsServiceId { get; set; }

		IObservable<string> HomeNewsServiceIdObs { get; }

		LocalizedTriggerableImageViewModel MenuHeaderImageViewModel { get; set; }

		IObservable<LocalizedTriggerableImageViewModel> MenuHeaderImageViewModelObs { get; }

		string ItemDistanceBackgroundFilePath { get; set; }

		IObservable<string> ItemDistanceBackgroundFilePathObs { get; }

		/// <summary>
		/// List and menu cells each get separate even and odd background and text colours, four
		/// members per area plus their observables, so alternating rows can differ.
		/// </summary>
		CVColor ListEvenCellBackgroundColor { get; set; }

		IObservable<CVColor> ListEvenCellBackgroundColorObs { get; }

		CVColor ListOddCellBackgroundColor { get; set; }

		IObservable<CVColor> ListOddCellBackgroundColorObs { get; }

		CVColor ListEvenCellTextColor { get; set; }

		IObservable<CVColor> ListEvenCellTextColorObs { get; }

		CVColor ListOddCellTextColor { get; set; }

		IObservable<CVColor> ListOddCellTextColorObs { get; }

		CVColor ListBackgroundColor { get; set; }

		IObservable<CVColor> ListBackgroundColorObs { get; }

		/// <summary>
		/// Filter colours cover the screen background, the header text, section background and
		/// text, options text, and the buttons' text and background.
		/// </summary>
		CVColor FilterBackgroundColor { get; set; }

		IObservable<CVColor> FilterBackgroundColorObs { get; }

		CVColor FilterHeaderTextColor { get; set; }

		IObservable<CVColor> FilterHeaderTextColorObs { get; }

		CVColor FilterSectionBackgroundColor { get; set; }

		IObservable<CVColor> FilterSectionBackgroundColorObs { get; }

		CVColor FilterSectionTextColor { get; set; }

		IObservable<CVColor> FilterSectionTextColorObs { get; }

		CVColor FilterOptionsTextColor { get; set; }

		IObservable<CVColor> FilterOptionsTextColorObs { get; }

		CVColor FilterButtonsTextColor { get; set; }

		IObservable<CVColor> FilterButtonsTextColorObs { get; }

		CVColor FilterButtonsBackgroundColor { get; set; }

		IObservable<CVColor> FilterButtonsBackgroundColorObs { get; }

		/// <summary>
		/// Item screen colours cover the more-info button and the actions area with its separator,
		/// background, text and image colour.
		/// </summary>
		CVColor ItemMoreInfoButtonBackgroundColor { get; set; }

		IObservable<CVColor> ItemMoreInfoButtonBackgroundColorObs { get; }

		CVColor ItemMoreInfoButtonTextColor { get; set; }

		IObservable<CVColor> ItemMoreInfoButtonTextColorObs { get; }

		CVColor ItemActionsSeparatorColor { get; set; }

		IObservable<CVColor> ItemActionsSeparatorColorObs { get; }

		CVColor ItemActionsBackgroundColor { get; set; }

		IObservable<CVColor> ItemActionsBackgroundColorObs { get; }

		CVColor ItemActionsTextColor { get; set; }

		IObservable<CVColor> ItemActionsTextColorObs { get; }

		CVColor ItemActionsImageColor { get; set; }

		IObservable<CVColor> ItemActionsImageColorObs { get; }

		CVColor MenuBackgroundColor { get; set; }

		IObservable<CVColor> MenuBackgroundColorObs { get; }

		CVColor MenuEvenCellBackgroundColor { get; set; }

		IObservable<CVColor> MenuEvenCellBackgroundColorObs { get; }

		CVColor MenuEvenCellTextColor { get; set; }

		IObservable<CVColor> MenuEvenCellTextColorObs { get; }

		CVColor MenuOddCellBackgroundColor { get; set; }

		IObservable<CVColor> MenuOddCellBackgroundColorObs { get; }

		CVColor MenuOddCellTextColor { get; set; }

		IObservable<CVColor> MenuOddCellTextColorObs { get; }

		/// <summary>
		/// The carousel and navigation bar colours have no Obs counterpart, so only their current
		/// values can be read.
		/// </summary>
		CVColor HomeCarouselTextColor { get; set; }

		CVColor HomeCarouselBackgroundColor { get; set; }

		CVColor HomeCarouselBubbleForegroundColor { get; set; }

		CVColor HomeCarouselBubbleBackgroundColor { get; set; }

		CVColor NavigationBarTextColor { get; set; }

		CVColor NavigationBarBackgroundColor { get; set; }

		/// <summary>
		/// Font is a separate string from AppFontName and, unlike it, has no observable.
		/// </summary>
		string Font { get; set; }

		/// <summary>
		/// Bulk entry point that receives an AppResources object; the individual setters stay
		/// available for single values.
		/// </summary>
		void UpdateWithAppResources (AppResources appResources);
	}
}
