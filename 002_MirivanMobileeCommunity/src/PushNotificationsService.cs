/*
 * Ties the platform push registrar, the EPNS client and the stored PushUser together. Registration
 * waits for a device token, saves the user locally, then subscribes or updates on the server. The
 * user is marked registered only after the server replies; unregistration reverses this. Incoming
 * notifications are forwarded to the router.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Reactive.Disposables;
using Mirivan.Mobile.Toolkit;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// (E)-(P)N.S. service.
	/// </summary>
	public class PushNotificationsService
	{
		private IDisposable _observeNotificationsDisposable;

		public IObservable<Unit> UnregisterForPushNotificationsAsync () 
		{
			var registrer = DI.GetService<IPushNotificationsRegistrer> ().ThrowIfNull ("push registrer");
			var client = DI.GetService<IEPNSClient> ().ThrowIfNull ("EPNS client");

			// Platform unregistration happens at once, and the server call starts when this method
			// runs, not when the returned observable is subscribed. The user is marked
			// unregistered only after the server succeeds.
			registrer.UnregisterUser ();

			return client.UnsubscribeUserAsync (PushUser.CurrentUser).ToObservable ().Do (_ => {
				var user = PushUser.CurrentUser;
				user.IsRegistered = false;
				user.Save ();
			});
		}

		/// <summary>
		/// Subscribe or replace aliases of the current user with new ones.
		/// </summary>
		/// <param name="aliases">Aliases.</param>
		public void RegisterForPushNotifications (List<string> aliases = null)
		{
			if (CVAppSettings.App.PushToken != null) {

				var registrer = DI.GetService<IPushNotificationsRegistrer> ().ThrowIfNull ("push registrer");
				IDisposable notificationTokenDisposable = null;
				IDisposable serverOperationDisposable = null;

				// Null tokens are skipped. On success both subscriptions are disposed, so only one
				// round trip happens. The empty error handler leaves the token subscription open,
				// so a later token tries again.
				notificationTokenDisposable = registrer.GetUserNotificationToken ().WhereNotNull ().Subscribe ((token) => {
					var user = PushUser.CurrentUser;
					user.UserToken = token;
					user.Language = i18n.PreferredLanguage;
					if (aliases != null) {
						user.Aliases = aliases;
					}
					user.Save ();

					var client = DI.GetService<IEPNSClient> ().ThrowIfNull ("EPNS client");
					client.AppToken = CVAppSettings.App.PushToken;

					var obs = default (IObservable<PushUser>);

					if (user.IsRegistered) {
						// The update reply carries no user, so the user just saved is reloaded
						// from preferences to be marked registered.
						obs = client.UpdateUserAsync (user).ToObservable().Select(_ => PushUser.CurrentUser);
					} else {
						obs = client.SubscribeUserAsync (user).ToObservable ();
					}

					serverOperationDisposable = obs.Subscribe(resultUser => {
						resultUser.IsRegistered = true;
						resultUser.Save();
						
						serverOperationDisposable.Dispose();
						notificationTokenDisposable.Dispose();
					}, ex => { });

					// The user is saved as registered only when the server reply arrives.

				});
			}
		}

		public IDisposable ObserveNotificationsWhichUserIsInterestedIn() 
		{
			// Disposes any earlier subscription so that repeated calls never route one
			// notification twice.
			if (_observeNotificationsDisposable != null) {
				_observeNotificationsDisposable.Dispose ();
				_observeNotificationsDisposable = null;
			}

			var receiver = DI.GetService<IPushNotificationsReceiver> ().ThrowIfNull ("push receiver");

			_observeNotificationsDisposable = receiver.ReceivedNotificationsObs.WhereNotNull().Subscribe(notification => {
				var router = DI.GetService<IECommunityRouter>().ThrowIfNull("router");
				router.NavigateToPushNotification(notification, true);
			});

			return _observeNotificationsDisposable;
		}
	}
}
