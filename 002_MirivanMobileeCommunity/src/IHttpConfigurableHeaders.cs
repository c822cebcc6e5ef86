/*
 * Settable AcceptLanguage plus a get-only header dictionary whose entries remain mutable.
 */
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{
	public interface IHttpConfigurableHeaders
	{
		string AcceptLanguage { get; set; }

		Dictionary<string, string> DefaultHeaders { get; }
	}
}
