/*
 * Shows an action's picture as a tappable image. The URL comes from GetPictureUrl, which returns
 * the action data by default, and the tap command opens the image in the circuit gallery through
 * the router.
 */
using System;
using System.Reactive;

using ReactiveUI;
using ReactiveUI.Legacy;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionPictureViewModel : ActionViewModel
	{
		public ActionPictureViewModel (GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null) : base(action, actionDesignVM, router)
		{
			AnalyticsTitle = AnalyticsEvents.Screens.ActionPictureDetailWithTitle(action.Name);

			SetupPicture (action);
		}

		TriggerableImageViewModel _picture;
		public TriggerableImageViewModel Picture {
			get {
				return _picture;
			}
			set {
				this.RaiseAndSetIfChanged (ref _picture, value);
			}
		}

		/// <summary>
		/// This method is called from the constructor, so an override runs before the subclass
		/// constructor body.
		/// </summary>
		protected virtual string GetPictureUrl(GameAction action)
		{
			return action.Data;
		}

		void SetupPicture (GameAction action)
		{
			var pictureUrlStr = GetPictureUrl(action);
			Uri pictureUrl;
			// If the string is empty or not an absolute URI, Picture stays null.
			if (!String.IsNullOrEmpty (pictureUrlStr) && Uri.TryCreate(pictureUrlStr, UriKind.Absolute, out pictureUrl)) {
				var image = CVImage.FromWeb (pictureUrl);
				var showPictureCommand = new ReactiveCommand ();
				RegisterDisposable (showPictureCommand);

				RegisterDisposable (showPictureCommand.Subscribe (_ => {
					_router.NavigateToCircuitGalleryImage (CircuitDesignVM, image, true);
				}));

				Picture = new TriggerableImageViewModel (image, showPictureCommand);
			}
		}
	}
}
