/*
 * Publishes scanned-item events through a subject that replays the latest event, so a subscriber
 * that arrives after a scan still receives it. SetScannedItem pushes the event and may play a scan
 * sound; GetScannedItemInfoObsForItem filters the stream by item id.
 */
using System;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using System.Reactive.Subjects;
using System.Reactive.Concurrency;

namespace Mirivan.Mobile.eCommunity
{
	public class ScannedItemService : IScannedItemService
	{
		private ISubject<ScannedItemInfo> _scannedItemSubject;

		public ScannedItemService()
		{
			SetupScannedItemObs();
		}

		public IObservable<ScannedItemInfo> ScannedItemInfoObs
		{
			get {
				return _scannedItemSubject;
			}
		}

		private void SetupScannedItemObs()
		{
			// Buffer size 1: only the most recent ScannedItemInfo is replayed to new subscribers.
			_scannedItemSubject = new ReplaySubject<ScannedItemInfo>(1);
		}

		public IObservable<ScannedItemInfo> GetScannedItemInfoObsForItem(string itemId)
		{
			return ScannedItemInfoObs.Where(info => info.ItemId == itemId);
		}

		public void SetScannedItem(string itemId, string serviceId, TechnologyType technoType)
		{
			ScannedItemInfo info = new ScannedItemInfo()
			{ 
				ItemId = itemId,
				ServiceId = serviceId,
				TechnologyType = technoType
			};

			// Subscribers are notified before any sound plays; a missing sound player only logs a
			// warning.
			_scannedItemSubject.OnNext(info);

			if(CVAppSettings.App.ShouldPlaySoundOnFlash)
			{
				var soundPlayer = DI.GetService<ICVSoundPlayer>();
				if(soundPlayer != null)
					soundPlayer.PlaySound(EnDurResources.Sounds.ScanSoundIdentifier);
				else
					CVLog.Warning("No ICVSoundPlayer in the DI");
			}
		}
	}

	public class ScannedItemInfo
	{
		public string ItemId { get; set; }
		public string ServiceId { get; set; }
		public TechnologyType TechnologyType { get; set; }
	}
}
