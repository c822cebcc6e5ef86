using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Push notification model.
	/// </summary>
	public class PushNotification
	{
		/// <summary>
		/// E-(P)NS platform related, payload sent by e-pns in the current device. Key "payload" in the notification dictionary.
		/// </summary>
		public const string EPNS_PAYLOAD_KEY = "payload";

		/// <summary>
		/// Payload eCommunity related. Key "ec_action" in the e-pns payload dictionary.
		/// </summary>
		public const string EC_ACTION_PAYLOAD_KEY = "ec_action";

		public string Title { get; set; }
		public Dictionary<string, Object> Payload { get; set; }

		public Uri GetActionUri () {
			return ActionUriFromPayload(Payload);
		}

		/// <summary>
		/// Returns null when the payload is null, has no "ec_action" key, holds a non-string value,
		/// or holds a string that is not a valid absolute URI. Parse errors are swallowed, so a
		/// malformed notification never throws here.
		/// </summary>
		private Uri ActionUriFromPayload(Dictionary<string, Object> payload) 
		{
			var actionURL = default (Uri);

			if (payload != null) {
				if (payload.ContainsKey (EC_ACTION_PAYLOAD_KEY)) {
					var rawValue = payload [EC_ACTION_PAYLOAD_KEY] as string;
					if (rawValue != null) {
						try {
							actionURL = new Uri (rawValue);
						} catch {
						}
					}
				}
			}

			return actionURL;
		}

		public override string ToString ()
		{
			return string.Format ("[PushNotification: Title={0}, Payload={1}]", Title, Payload);
		}
	}
}
