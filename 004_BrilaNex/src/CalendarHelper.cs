/*
 * Finds the index of the last calendar item whose score is "-", and any exception leaves the
 * result at -1.
 */
using System;

using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;
using ReactiveUI;
using System.Linq;

namespace BrilaNex
{
	public static class CalendarHelper
	{
		public static int GetMatchToScrollToIndex (ReactiveList<ProximityElement<ItemViewModel>> items)
		{
			int index = -1;
			try {
				var match = items.LastOrDefault (i => i.Element.GetScore () == "-");
				index = items.IndexOf (match);
			} catch (Exception) {
			}
			return index;
		}
	}
}
