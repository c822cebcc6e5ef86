// Stand-in for Android.Gms.Common.GooglePlayServicesUtil (Google Play Services): the device has Play
// Services, so the check answers Success; the missing, outdated and disabled cases are the ones the user
// can fix, through a dialog telling which.
using Android.App;
using Android.Content;

namespace Android.Gms.Common
{
	public static class GooglePlayServicesUtil
	{
		public static int IsGooglePlayServicesAvailable (Context context)
		{
			return ConnectionResult.Success;
		}

		public static bool IsUserRecoverableError (int errorCode)
		{
			return errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired
				|| errorCode == ConnectionResult.ServiceDisabled;
		}

		public static Dialog GetErrorDialog (int errorCode, Activity activity, int requestCode)
		{
			if (!IsUserRecoverableError (errorCode))
				return null;
			var dialog = new AlertDialog (activity);
			dialog.SetTitle ("Google Play services");
			dialog.SetMessage (errorCode == ConnectionResult.ServiceMissing ? "Get Google Play services"
				: errorCode == ConnectionResult.ServiceDisabled ? "Enable Google Play services" : "Update Google Play services");
			return dialog;
		}
	}
}
