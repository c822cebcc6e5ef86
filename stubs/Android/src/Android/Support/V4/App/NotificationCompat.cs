// Stand-in for Android.Support.V4.App.NotificationCompat (Android Support library v4): Builder makes the
// Android.App.Notification shown in the tray, with its title, text, big text (BigTextStyle), small icon
// and the PendingIntent sent when it is tapped.
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Support.V4.App
{
	public class NotificationCompat : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			string _title, _text;
			int _icon;
			PendingIntent _contentIntent;
			Style _style;

			public Builder (Context context)
			{
			}

			public Builder SetContentTitle (string title)
			{
				_title = title;
				return this;
			}

			public Builder SetContentText (string text)
			{
				_text = text;
				return this;
			}

			public Builder SetSmallIcon (int icon)
			{
				_icon = icon;
				return this;
			}

			public Builder SetContentIntent (PendingIntent intent)
			{
				_contentIntent = intent;
				return this;
			}

			public Builder SetStyle (Style style)
			{
				_style = style;
				return this;
			}

			public Notification Build ()
			{
				var notification = new Notification ();
				notification.Icon = _icon;
				notification.ContentIntent = _contentIntent;
				notification.Extras.PutString (Notification.ExtraTitle, _title);
				notification.Extras.PutString (Notification.ExtraText, _text);
				var bigText = _style as BigTextStyle;
				if (bigText != null)
					notification.Extras.PutString (Notification.ExtraBigText, bigText.Text);
				return notification;
			}
		}

		public abstract class Style : Java.Lang.Object
		{
		}

		public class BigTextStyle : Style
		{
			internal string Text;

			public BigTextStyle BigText (string text)
			{
				Text = text;
				return this;
			}
		}
	}
}
