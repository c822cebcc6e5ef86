// Stand-in for Android.Gms.Common.GooglePlayServicesUtil (Google Play Services): the device has Play
// Services, so the check answers Success; the missing, outdated and disabled cases are the ones the user
// can fix.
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
	}
}
