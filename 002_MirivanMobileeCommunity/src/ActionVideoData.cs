/*
 * Carries the address of a video action's media.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionVideoData
	{
		public Uri VideoUri { get; set; }
	}
}
