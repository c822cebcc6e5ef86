/*
 * Turns incoming cloud push messages into system notifications and routes a tapped notification
 * back into the app. The receiver reads the title, text and payload from the message extras and
 * posts a notification whose tap starts the hidden activity with the payload and title. That
 * activity registers for push, starts observing notifications and passes the decoded payload to
 * the push receiver service before closing.
 */
using System;
using Android.App;
using Android.Content;
using System.Collections.Generic;
using Android.Support.V4.App;
using Newtonsoft.Json;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	[BroadcastReceiver (Permission = "com.google.android.c2dm.permission.SEND")]
	[IntentFilter (new string[]{ GcmService.ACTION_RECEIVE }, Categories = new string[]{ "@PACKAGE_NAME@" })]
	[IntentFilter (new string[]{ GcmService.ACTION_REGISTRATION }, Categories = new string[]{ "@PACKAGE_NAME@" })]
	[IntentFilter (new string[]{ GcmService.ACTION_RETRY }, Categories = new string[]{ "@PACKAGE_NAME@" })]
	public class GcmBroadcastReceiver : BroadcastReceiver
	{
		public override void OnReceive (Context context, Intent intent)
		{
			CVLog.Debug ("GCM Intent received");
			CVLog.Debug ("{0}", intent.ExtrasToString ());

			string action = intent.Action;
			// Only the receive action does anything; registration and retry intents are matched by
			// the filters but fall through the switch with no effect.
			switch (action) {
			case GcmService.ACTION_RECEIVE:
				string title = intent.Extras.GetString (GcmService.EXTRA_TITLE, "");
				string text = intent.Extras.GetString (GcmService.EXTRA_TEXT, "");
				string payload = intent.Extras.GetString (GcmService.EXTRA_PAYLOAD, "");

				// A message with a missing or empty title produces no notification.
				if (!string.IsNullOrEmpty (title)) {
					CreateNotification (context, title, text, payload);
				}
				break;
			}
		}

		void CreateNotification (Context context, string title, string desc, string payload)
		{
			var notificationManager = context.GetSystemService (Context.NotificationService) as NotificationManager;

			var intent = new Intent (context, typeof(GcmNotificationActivity));
			intent.PutExtra ("payload", payload);
			intent.PutExtra ("title", title);
			// Request code 0 with UpdateCurrent reuses one pending intent and replaces its extras,
			// so it always carries the newest payload and title.
			PendingIntent call = PendingIntent.GetActivity (context, 0, intent, PendingIntentFlags.UpdateCurrent);

			var notification = new NotificationCompat.Builder (context)
				.SetContentTitle (title)
				.SetContentText (desc)
				.SetContentIntent (call)
				.SetSmallIcon (Resource.Drawable.ic_notification)
				.SetStyle(new NotificationCompat.BigTextStyle().BigText(desc))
				.Build ();

			notification.Flags = NotificationFlags.AutoCancel;
			// The fixed id 1 means each new notification replaces the previous one instead of
			// stacking.
			notificationManager.Notify (1, notification);
		}
	}

	[Activity (Theme = "@style/AppTheme", Exported = false, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class GcmNotificationActivity : global::Mirivan.Mobile.eCommunity.BaseActivity
	{
		protected override void OnCreate (Android.OS.Bundle bundle)
		{
			// Extras are read before base.OnCreate; the payload is a JSON object and is decoded
			// below into a string-keyed dictionary.
			string payload = Intent.Extras.GetString ("payload");
			string title = Intent.Extras.GetString ("title");
	
			base.OnCreate (bundle);

			Initialize ();

			var notification = new PushNotification ();
			notification.Payload = JsonConvert.DeserializeObject<Dictionary<string, object>> (payload);
			notification.Title = title;

			var pushService = DI.GetService<PushNotificationsService> ();
			pushService.RegisterForPushNotifications ();
			pushService.ObserveNotificationsWhichUserIsInterestedIn();
			DI.GetService<IPushNotificationsReceiver>().AppDidReceivePushNotification (notification);

			// The activity shows nothing and finishes as soon as the notification has been handed
			// on.
			Finish ();
		}

		protected override string GetActionBarTitle ()
		{
			return "";
		}
	}
}
