/*
 * Navigation contract for tours: circuits with their gallery, preload and credits, QR scanning,
 * steps, each action type and encyclopedia folders. The earlier screens take an animated flag,
 * while most action screens take a NavigationContext.
 */
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public interface ITourRouter
	{
		void NavigateToCircuit (CircuitViewModel circuit, bool animated = true);

		void NavigateToCircuitGalleryImage (CircuitDesignViewModel circuitDesignVM, CVImage image, bool animated = true);

		void NavigateToCircuitPreload (CircuitPreloadViewModel preloadVM, bool animated = true);

		void NavigateToCircuitCredits (CircuitCreditsViewModel circuitCreditsVM,  bool animated = true);

		/// <summary>
		/// Passes an IScanService into the scanner screen.
		/// </summary>
		void NavigateToQRCodeScanner (IScanService scanService, bool animated = true);

		/// <summary>
		/// RouteToNextStep starts from the given step, while RouteToThisStep targets it; both take
		/// a NavigationContext.
		/// </summary>
		void RouteToNextStep (StepViewModel fromThisStepVM, NavigationContext context);

		void RouteToThisStep (StepViewModel thisStepVM, NavigationContext context);

		void NavigateToStep (StepViewModel stepVM, bool animated = true);

		void NavigateToActionCategory (ActionCategoryViewModel actionCategoryVM, bool animated = true);

		void NavigateToActionQuiz (ActionQuizViewModel quizVM, bool animated = true);

		void NavigateToActionPicture (ActionPictureViewModel pictureVM, bool animated = true);

		void NavigateToActionGallery (ActionGalleryViewModel galleryVM, NavigationContext context);

		void NavigateToActionHtmlPackage (ActionHtmlPackageViewModel htmlVM, NavigationContext context);

		void NavigateToActionChronoGame (ActionChronoGameViewModel chronoVM, NavigationContext context);

		void NavigateToActionVideo (ActionVideoViewModel videoVM, NavigationContext context);

		void NavigateToActionSound(ActionSoundViewModel soundVM, NavigationContext context);

		void NavigateToActionEvent (ActionEventViewModel eventVM, NavigationContext context);

		/// <summary>
		/// Spelled NavigationToActionSimpleQuestion, so callers must use that exact name.
		/// </summary>
		void NavigationToActionSimpleQuestion(ActionSimpleQuestionViewModel simpleQuestionVM, NavigationContext context);

		/// <summary>
		/// Generic entry that accepts any ActionViewModel instead of one specific action type.
		/// </summary>
		void NavigateToActionWithActionViewModel(ActionViewModel actionViewModel, NavigationContext context);

		void NavigateToEncyclopediaFolder (EncyclopediaFolderViewModel encyclopediaVM, NavigationContext context);
	}
}
