/*
 * Contract for checking whether a clicked link Uri is handled, and then handling it.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
	public interface IECommunityContextualActionHandler
	{
		bool CanHandleClickedContextualLink (Uri uri);

		void ContextualLinkClicked (Uri uri);
	}
}
