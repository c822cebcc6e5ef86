/*
 * Async push-user contract: subscribing returns a PushUser, while update and unsubscribe return
 * plain Tasks. AppToken is read/write, and ct comes before timeout in every call, both optional.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace Mirivan.Mobile.eCommunity
{
	public interface IEPNSClient
	{
		string AppToken { get; set; }

		Task<PushUser> SubscribeUserAsync (PushUser user, CancellationToken ct = default (CancellationToken), TimeSpan timeout = default(TimeSpan));

		Task UpdateUserAsync (PushUser user, CancellationToken ct = default (CancellationToken), TimeSpan timeout = default (TimeSpan));

		Task UnsubscribeUserAsync (PushUser user, CancellationToken ct = default (CancellationToken), TimeSpan timeout = default (TimeSpan));
	}
}
