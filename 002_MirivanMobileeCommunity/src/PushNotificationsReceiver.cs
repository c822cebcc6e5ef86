/*
 * Relays notifications handed in by the platform to every current subscriber of
 * ReceivedNotificationsObs through a Subject. Late subscribers do not receive earlier
 * notifications.
 */
using System;
using System.Reactive.Subjects;

namespace Mirivan.Mobile.eCommunity
{
	public class PushNotificationsReceiver : IPushNotificationsReceiver
	{
		private ISubject<PushNotification> _receivedNotificationsSubj = new Subject<PushNotification> ();

		public PushNotificationsReceiver ()
		{
		}

		public void AppDidReceivePushNotification (PushNotification notification)
		{
			_receivedNotificationsSubj.OnNext (notification);
		}

		public IObservable<PushNotification> ReceivedNotificationsObs {
			get {
				return _receivedNotificationsSubj;
			}
		}
	}
}
