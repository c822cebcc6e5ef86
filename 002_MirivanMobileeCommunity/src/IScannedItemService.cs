/*
 * Records an item scan by ids and technology, and exposes an observable of scan info for each
 * item.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
	public interface IScannedItemService
	{
		void SetScannedItem (string itemId, string serviceId, TechnologyType technoType);

		IObservable<ScannedItemInfo> GetScannedItemInfoObsForItem (string itemId);
	}
}
