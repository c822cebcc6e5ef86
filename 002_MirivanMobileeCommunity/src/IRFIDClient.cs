/*
 * Declares a keyboard kind enum and a tag client contract that returns observables of Tag lists or
 * of single tags.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Four input keyboard kinds: text, number, email and URL.
	/// </summary>
	public enum KeyboardType
	{
		Text,
		Number,
		Email,
		Url
	}

	public interface IRFIDClient
	{
		/// <summary>
		/// category null and includeCircuitTotems false are the defaults; GetTag below needs an int
		/// physicalId plus a TechnologyType.
		/// </summary>
		IObservable<List<Tag> > GetTags (string category = null, 
		                                 TimeSpan timeout = default(TimeSpan),
		                                 CancellationToken ct = default(CancellationToken),
		                                 bool includeCircuitTotems = false);

		IObservable<Tag> GetTag (int physicalId, 
		                         TechnologyType type, 
		                         TimeSpan timeout = default(TimeSpan),
		                         CancellationToken ct = default(CancellationToken));
	}
}
