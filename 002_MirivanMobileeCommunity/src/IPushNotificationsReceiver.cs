/*
 * Pairs a method that accepts a PushNotification with an observable of notifications.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
	public interface IPushNotificationsReceiver
	{
		IObservable<PushNotification> ReceivedNotificationsObs { get; }

		void AppDidReceivePushNotification (PushNotification notification);
	}
}
