// Stand-in for Android.App.NotificationManager (Android host): the notification tray: notifications by id (a
// new one with the same id replaces the shown one). The device taps one with Tap: its content intent is sent
// and, with AutoCancel, it leaves the tray.
using System.Collections.Generic;

namespace Android.App
{
	public class NotificationManager : Java.Lang.Object
	{
		readonly SortedDictionary<int, Notification> _notifications = new SortedDictionary<int, Notification> ();

		public void Notify (int id, Notification notification)
		{
			lock (_notifications)
				_notifications [id] = notification;
		}

		public void Cancel (int id)
		{
			lock (_notifications)
				_notifications.Remove (id);
		}

		public IDictionary<int, Notification> Notifications {
			get { lock (_notifications) return new SortedDictionary<int, Notification> (_notifications); }
		}

		public bool Tap (int id)
		{
			Notification notification;
			lock (_notifications)
				if (!_notifications.TryGetValue (id, out notification))
					return false;
			if ((notification.Flags & NotificationFlags.AutoCancel) != 0)
				Cancel (id);
			if (notification.ContentIntent != null)
				notification.ContentIntent.Send ();
			return true;
		}
	}
}
