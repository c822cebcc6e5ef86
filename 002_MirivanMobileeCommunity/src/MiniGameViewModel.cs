/*
 * Base view model for a mini game attached to a GameAction; subclasses decide whether the input is
 * right and which message goes with it. ValidateAnswer runs that check, stores the result in
 * IsValid and on the action (saved at once), and lets the optional hook rewrite a success message.
 * It then refreshes the description and picture and raises a UserError with a single OK command.
 * Until a correct answer, the question and mini game are shown; after it, the conclusion replaces
 * them.
 */
using System;
using ReactiveUI;
using ReactiveUI.Legacy;
using Mirivan.Mobile.Toolkit;
using System.Reactive.Linq;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	public abstract class MiniGameViewModel : ActionPictureViewModel
	{
		private GameAction        _action;
		private string            _validateButtonText;
		private bool              _showMiniGameAndValidateButton;
		private bool              _isValid;

		protected abstract bool ValidateUserInput ();
		protected abstract string GetMessageForValidity (bool isValid);

		public MiniGameViewModel (GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null)
			: base (action, actionDesignVM, router)
		{
			_action = action;
			// Starts from the stored outcome, so an action answered earlier opens on its
			// conclusion. Because this runs in the base constructor, an override of
			// WrapDescriptionInHtml runs before the subclass constructor body.
			UpdateDescription (action.AnsweredCorrectly);
			// First takes the first value each colour observable yields and blocks until one
			// arrives; the highlighted colour then gets alpha 0.75.
			ValidateButtonTextColor 			   = _actionDesignVM.ActionCategoryTextColorObs.First ();
			ValidateButtonBackgroundColor 		   = _actionDesignVM.ActionCategoryBackgroundColorObs.First ();
			ValidateButtonHighlightedBackgroundColor   = _actionDesignVM.ActionCategoryBackgroundHighlightedColorObs.First ().ColorWithAlpha (0.75f);
		}

		public string ValidateButtonText {
			get { return _validateButtonText; }
			set { this.RaiseAndSetIfChanged (ref _validateButtonText, value); }
		}

		public bool ShowMiniGameAndValidateButton {
			get { return _showMiniGameAndValidateButton; }
			set { this.RaiseAndSetIfChanged (ref _showMiniGameAndValidateButton, value); }
		}

		public CVColor ValidateButtonTextColor { get; protected set; }
		public CVColor ValidateButtonBackgroundColor { get; protected set; }
		public CVColor ValidateButtonHighlightedBackgroundColor { get; protected set; }
		public bool IsValid {
			get { return _isValid; }
			set { this.RaiseAndSetIfChanged (ref _isValid, value); }
		}

		public void ValidateAnswer () {
			var isValid = ValidateUserInput ();
			IsValid = isValid;
			// The result is saved even when wrong, so a later wrong answer overwrites an earlier
			// true with false.
			_action.AnsweredCorrectly = isValid;
			_action.Save ();
			var message = GetMessageForValidity (isValid);
			// The hook applies only to a correct answer and receives this view model and the
			// default message.
			if (isValid && Customize.CustomBravoMessage != null)
				message = Customize.CustomBravoMessage (this, message);

			UpdateDescription (isValid);

			UserError.Throw (new UserError("", message, new IRecoveryCommand [] {
				new RecoveryCommand ("ok".Translate(), null) 
				{ IsCancel = true, RecoveryResult = RecoveryOptionResult.CancelOperation }
			}));
		}

		protected virtual bool WrapDescriptionInHtml ()
		{
			return true;
		}

		private void UpdateDescription (bool answerIsValid) 
		{
			if (WrapDescriptionInHtml ()) {
				Description = HtmlHelper.WrapHtmlForMobile (answerIsValid ? _action.Conclusion : _action.Question);
			} else {
				Description = answerIsValid ? _action.Conclusion : _action.Question;
			}
			// Once the answer is correct, the mini game and validate button are hidden.
			ShowMiniGameAndValidateButton = !answerIsValid;
			if (answerIsValid) {
				if (string.IsNullOrWhiteSpace (_action.ConclusionPictureUrl)) {
					Picture = null;
				} else {
					// new Uri throws UriFormatException on a relative or malformed address.
					var url = new Uri (_action.ConclusionPictureUrl);
					var image = CVImage.FromWeb (url);
					var command = new ReactiveCommand ();
					// The command and its subscription are kept for disposal with the view model;
					// each call adds a new pair.
					RegisterDisposable (command);
					RegisterDisposable (command.Subscribe (_ => {
						_router.NavigateToCircuitGalleryImage (CircuitDesignVM, image, true);
					}));
					Picture = new TriggerableImageViewModel (image, command);
				}
			} else {
				if (string.IsNullOrWhiteSpace (_action.PictureUrl)) {
					Picture = null;
				} else {
					var url = new Uri (_action.PictureUrl);
					var image = CVImage.FromWeb (url);
					var command = new ReactiveCommand ();
					RegisterDisposable (command);
					RegisterDisposable (command.Subscribe (_ => {
						_router.NavigateToCircuitGalleryImage (CircuitDesignVM, image, true);
					}));
					Picture = new TriggerableImageViewModel (image, command);
				}
			}
		}

		public class Customize
		{
			/// <summary>
			/// Static, so one hook set anywhere applies to every mini game.
			/// </summary>
			public static Func <ActionViewModel, string, string> CustomBravoMessage;
		}
	}
}
