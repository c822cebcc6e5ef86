/*
 * Presents a mini game that is passed when the device's reported position lies within a set radius
 * of the action's coordinates. The constructor subscribes to the injected geolocator. It keeps the
 * latest fix in _userLocation and publishes that fix's accuracy to the view as a translated,
 * formatted string. ValidateUserInput, called from the base class's ValidateAnswer, compares that
 * fix with the target location, and Dispose ends the subscription.
 */
using System;
using System.Reactive.Linq;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionGeolocationViewModel : MiniGameViewModel
	{
		private ActionGelocationData _data;
		private ICVGeolocator _geolocator;
		private IDisposable _geolocatorDisposable;
		private CVDistanceFormatter _formatter;
		/// <summary>
		/// Null until the first position arrives; ValidateUserInput treats that as a wrong answer.
		/// </summary>
		private CVLocation _userLocation;
		private CVLocation _actionLocation;
		private string _formattedGPSPrecision;

		public ActionGeolocationViewModel (GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null)
			: base (action, actionDesignVM, router)
		{
			ValidateButtonText = "i_am_here".Translate ();
			_data = action.GeolocationData;
			_formatter = new CVDistanceFormatter (CVDistanceUnitSystem.Metric, "0.#", false);
			_actionLocation = new CVLocation (_data.Latitude, _data.Longitude);
			FormattedGPSPrecision = "searching_position".Translate ();
			_geolocator = DI.GetService<ICVGeolocator> ();
			// Each position is copied into a CVLocation that carries its accuracy; the
			// subscription stays active until Dispose.
			_geolocatorDisposable = _geolocator.Listen (0, 10d, false).Select (p => new CVLocation (p.Latitude, p.Longitude) { Accuracy = p.Accuracy})
													     .Subscribe (location => {
				_userLocation = location;
				var formattedAccuracy = _formatter.StringFromDistance (location.Accuracy);
				FormattedGPSPrecision = string.Format ("gps_precision_{0}".Translate(), formattedAccuracy);
			});
		}

		public string FormattedGPSPrecision {
			get { return _formattedGPSPrecision; }
			set { this.RaiseAndSetIfChanged (ref _formattedGPSPrecision, value); }
		}

		protected override string GetPictureUrl (GameAction action)
		{
			return action.PictureUrl;
		}

		protected override bool ValidateUserInput ()
		{
			bool isValid = false;
			if (_userLocation != null) {
				// The bound is inclusive, so a distance exactly equal to Radius counts as being
				// there.
				isValid = _userLocation.DistanceFromLocation (_actionLocation) <= _data.Radius;
			}
			return isValid;
		}

		protected override string GetMessageForValidity (bool isValid)
		{
			if (!isValid) {
				return _data.WrongAnswer;
			}

			return _data.CorrectAnswer;
		}

		public override void Dispose ()
		{
			base.Dispose ();
			// Resetting to null makes a second Dispose call do nothing here.
			if (_geolocatorDisposable != null) {
				_geolocatorDisposable.Dispose ();
				_geolocatorDisposable = null;
			}
		}
	}
}
