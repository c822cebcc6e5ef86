/*
 * Obtains and caches the push registration id for this device and publishes it as an observable
 * token. A caller sets Activity, then calls GetUserNotificationToken, which starts registration on
 * a background task and returns a subject replaying the latest id. The id is stored in user
 * preferences together with the app version code, and a version change forces a new registration.
 * UnregisterUser clears the stored id.
 */
using System.Reactive.Subjects;
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Gms.Gcm;
using Mirivan.Mobile.Toolkit;
using System.Threading.Tasks;
using System.Reactive.Linq;

namespace Mirivan.Mobile.eCommunity
{
	public class GcmService : IPushNotificationsRegistrer
	{
		public const string ACTION_RECEIVE = "com.google.android.c2dm.intent.RECEIVE";
		public const string ACTION_REGISTRATION = "com.google.android.c2dm.intent.REGISTRATION";
		public const string ACTION_RETRY = "com.google.android.gcm.intent.RETRY";

		public const string EXTRA_TITLE = "title";
		public const string EXTRA_TEXT = "text";
		public const string EXTRA_PAYLOAD = "payload";

		ISubject<string> _userTokenSubject;

		public Activity Activity { get; set; }

		public GcmService ()
		{
			// A replay buffer of one gives late subscribers the most recent token, even if
			// registration finished before they subscribed.
			_userTokenSubject = new ReplaySubject<string> (1);
		}

		public IObservable<string> GetUserNotificationToken ()
		{
			// Registration is started but not awaited, and the token arrives later on the subject;
			// Activity must already be set.
			RegisterForGCMAsync ();
			return _userTokenSubject;
		}

		public void UnregisterUser ()
		{
			new TaskFactory().StartNew (()=>{
				var instance = GoogleCloudMessaging.GetInstance (Activity);
				instance.Unregister();
				// Clearing the stored id makes the next registration call Register again.
				CVUserPreferences.Instance.SetValueForKey ("com.mirivan.android.gcm.regid", (string)null);
			});
		}

		public void AppDidRegisterForPushNotifications (string userToken)
		{
		}

		public void AppDidFailToRegisterForPushNotifications (Exception ex)
		{

		}

		Task RegisterForGCMAsync ()
		{
			return new TaskFactory().StartNew(()=>{
				// With no sender id configured, nothing is emitted and subscribers never get a
				// token.
				if (AResource.Gcm.SenderId != null) {
					String senderId = AResource.Gcm.SenderId;
					Intent registrationIntent = new Intent ("com.google.android.c2dm.intent.REGISTER");
					registrationIntent.SetPackage ("com.google.android.gsf");
					registrationIntent.PutExtra ("app", PendingIntent.GetBroadcast (Activity, 0, new Intent (), 0));
					registrationIntent.PutExtra ("sender", senderId);
					CVLog.Debug ("[ANDROID PUSH CONFIGURATION 1/2] If message 2/2 do not show, configure your manifest PERMISSIONS");
					Activity.StartService (registrationIntent);
					CVLog.Debug ("[ANDROID PUSH CONFIGURATION 2/2] manifest PERMISSIONS are configured");
					// A saved id is reused only when it exists and was stored under the current
					// version code; otherwise Register runs and both the id and the version are
					// saved.
					var regId = GetRegId ();
					if (regId == null) {
						regId = GoogleCloudMessaging.GetInstance (Activity).Register (AResource.Gcm.SenderId);
						CVUserPreferences.Instance.SetValueForKey ("com.mirivan.android.gcm.regid", regId);
						CVUserPreferences.Instance.SetValueForKey ("com.mirivan.android.gcm.version", GetCurrentAppVersion ());
					}
					_userTokenSubject.OnNext (regId);
				}
			});
		}

		string GetRegId ()
		{
			var savedTokenUntypded = CVUserPreferences.Instance.GetStringForKey ("com.mirivan.android.gcm.regid");
			if (savedTokenUntypded == null) {
				return null;
			}
			var savedAppVersion = CVUserPreferences.Instance.GetIntForKey ("com.mirivan.android.gcm.version");
			var currentAppVersion = GetCurrentAppVersion ();
			// For example, an id saved at version 5 while the app is now at 6 returns null, so a
			// fresh registration happens.
			if (savedAppVersion != currentAppVersion) {
				return null;
			}
			return savedTokenUntypded;
		}

		int GetCurrentAppVersion()
		{
			var packageInfo = Activity.PackageManager.GetPackageInfo (Activity.PackageName, 0);
			return packageInfo.VersionCode;
		}
	}
}
