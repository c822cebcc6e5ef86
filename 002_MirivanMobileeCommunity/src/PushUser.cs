/*
 * Represents the device's push registration, which is kept as one JSON string in user preferences
 * and sent as the request body by the EPNS client. CurrentUser loads a fresh copy on every read,
 * so changes persist only after Save writes them back.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;
using Android.Provider;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	[DataContract]
	public class PushUser
	{
		public static PushUser CurrentUser {
			get {
				var user = CVUserPreferences.Instance.GetPushUser ();

				if (user == null) {
					user = new PushUser ();
					user.Aliases = new List<string> {
						""
					};
				}

				// Overwritten from app settings on each read, so the stored value never wins.
				user.IsSandbox = CVAppSettings.App.PushIsSandbox;

				return user;
			}
		}

		[DataMember (Name = "user_id")]
		public int UserId { get; set; }

		[DataMember (Name = "user_token")]
		public string UserToken { get; set; }

		[DataMember (Name  = "app_token")]
		public string AppToken { get; set; }

		[DataMember (Name  = "aliases")]
		public List<string> Aliases { get; set; }

		[DataMember (Name = "platform")]
		public DevicePlatform Platform { get; set; }

		[DataMember (Name = "language")]
		public string Language { get; set; }

		[DataMember (Name = "is_sandbox")]
		public bool IsSandbox { get; set; }

		[DataMember (Name="device_id")]
		public string DeviceId { get; set; }

		/// <summary>
		/// Serialized under its own name, so it is stored in preferences and also goes into request
		/// bodies.
		/// </summary>
		[DataMember]
		public bool IsRegistered { get; set; }

		public PushUser ()
		{
			// -1 marks a user without a server id; UpdateUserAsync subscribes such users instead
			// of updating them. Newtonsoft also runs this constructor when deserializing, so
			// fields missing from the JSON keep these values.
			UserId = -1;
			Platform = DevicePlatform.Android;
			DeviceId = Android.Provider.Settings.Secure.GetString (CVAndroidApp.AppContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
			IsSandbox = CVAppSettings.App.PushIsSandbox; 
		}

		public override string ToString ()
		{
			return string.Format ("{0} {1} {2}", UserId, UserToken, AppToken);
		}

		public void Save () {
			CVUserPreferences.Instance.SetPushUser (this);
		}

	}

	public static class CVUserPreferences_PushUser_Extension
	{
		private const string PUSH_USER_PREFS_KEY = "com.mirivan.eCommunity.preferences.PushUser";

		public static void SetPushUser (this CVUserPreferences self, PushUser user)
		{
			var value = JsonConvert.SerializeObject (user);
			self.SetValueForKey (PUSH_USER_PREFS_KEY, value);
		}

		public static PushUser GetPushUser (this CVUserPreferences self)
		{
			var user = default(PushUser);

			var rawJson = self.GetStringForKey (PUSH_USER_PREFS_KEY, null);
			if (rawJson != null) {
				user = JsonConvert.DeserializeObject<PushUser> (rawJson);
			}

			return user;
		}

	}
}
