/*
 * Push registration contract: a token observable, an unregister call, and callbacks for a
 * successful registration with a token or a failure.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
	public interface IPushNotificationsRegistrer
	{
		IObservable<string> GetUserNotificationToken ();

		void UnregisterUser ();

		void AppDidRegisterForPushNotifications (string userToken);

		void AppDidFailToRegisterForPushNotifications (Exception ex);
	}
}
