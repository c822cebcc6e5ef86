using System;
using i18nNet;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// An error told to the user: what happened, what to do about it and the choices offered. From another
	/// exception it starts with that exception's message.
	/// </summary>
	public class CVHumanException : Exception
	{
		public CVHumanException (Exception innerException)
			: base (innerException != null ? innerException.Message : null, innerException)
		{
			LocalizedDescription = innerException != null ? innerException.Message : null;
		}

		public string LocalizedDescription { get; set; }
		public string LocalizedRecoverySuggestion { get; set; }
		public string[] LocalizedRecoveryOptions { get; set; }

		public override string Message {
			get { return LocalizedDescription ?? base.Message; }
		}

		public static CVHumanException NoInternetException ()
		{
			return new CVHumanException (null) {
				LocalizedDescription = "no_internet_connection".Translate (),
				LocalizedRecoverySuggestion = "check_internet_connection".Translate ()
			};
		}

		/// <summary>
		/// Tells why no position is known: the device has no location, it is switched off, or no fix came yet.
		/// </summary>
		public static CVHumanException FromCurrentLocationStatus ()
		{
			var geolocator = new CVGeolocator (AndroidContext.SharedContext);
			if (!geolocator.IsGeolocationAvailable) {
				return new CVHumanException (null) { LocalizedDescription = "geolocation_unavailable".Translate () };
			}
			if (!geolocator.IsGeolocationEnabled) {
				return new CVHumanException (null) {
					LocalizedDescription = "geolocation_disabled".Translate (),
					LocalizedRecoverySuggestion = "enable_geolocation_in_settings".Translate ()
				};
			}
			return new CVHumanException (null) { LocalizedDescription = "geolocation_position_unknown".Translate () };
		}
	}
}
