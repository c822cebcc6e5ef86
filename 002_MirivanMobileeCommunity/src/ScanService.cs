using System;
using Mirivan.Mobile.Toolkit;
using System.Collections.Generic;
using System.Linq;

using ActiveRecord.Mobile;
using SQLite;

namespace Mirivan.Mobile.eCommunity
{
	public class ScanService : IScanService
	{
		protected string _baseServerUrl;

		public ScanService(string baseServerUrl)
		{
			_baseServerUrl = Assert.ThrowIfNull(baseServerUrl, "baseServerUrl");
		}

		/// <summary>
		/// Order of attempts: a marker that opens a tour step, then an item by physical id, then
		/// tour unlock codes, then opening the URL itself. A string that is not an absolute URL
		/// only tries the unlock codes.
		/// </summary>
		public virtual void ScanUrl(string url, TechnologyType type)
		{
			IECommunityRouter ecRouter = Assert.ThrowIfNull(DI.GetService<IECommunityRouter>(), "ecRouter");

			if(Uri.IsWellFormedUriString(url, UriKind.Absolute))
			{
				var uri = new Uri(url);
				bool processed = false;

				var queryValues = uri.ParseQuery();

				int physicalId = -1;

				//Searching for /t/v/ because URL to tags fort versio v are formated : <ecom_host>/t/v/<id>?&l=xxxxxx
				if(url.Contains("/t/v/"))
				{
					try
					{
						int startIndex = url.IndexOf("/t/v/") + "/t/v/".Length;

						// A link with no '?' gives a negative length, Substring throws, and the id
						// falls back to -1.
						int length = url.IndexOf("?") - startIndex;

						string physicalIdStr = url.Substring(startIndex, length);

						physicalId = int.Parse(physicalIdStr);
					}
					catch(Exception)
					{
						physicalId = -1;
					}
				}

				if(queryValues.AllKeys.Contains("id") || physicalId >= 0)
				{
					try
					{
						//If there is a query param id, we use it, otherwise we use the one extracted from the URL
						if(queryValues.AllKeys.Contains("id"))
							physicalId = int.Parse(queryValues["id"]);

						var marker = ActiveModel<Marker>.Where(m=>m.TechnologyType == type && m.PhysicalId == physicalId && m.ServerHost == uri.Host).FirstOrDefault();

						//Fallback search on Marker table if no result has been found, mainly for those upgrading from the old app version.
						if(marker == null)
						{
							marker = ActiveModel<Marker>.Where(m=>m.TechnologyType == type && m.PhysicalId == physicalId).FirstOrDefault();
						}

						//No Marker found. We assume this is an Item       
						if(marker == null)
						{
							// Navigation to the item view happens even if no item matched, so any
							// numeric id counts as handled.
							var item = Item.FindWithPhysicalIdAndTechnology(physicalId.ToString(), type);

							if(item != null)
							{
								var scannedItemService = Assert.ThrowIfNull(DI.GetService<IScannedItemService>(), "You must inject an IScannedItemService");
								scannedItemService.SetScannedItem(item.Id, item.ServiceId, type);
							}

							//We have a resource with a physicalId
							// Mainly used for tag version v2 (since v1 they are numeric id directly in the URL)
							// , in that case we did not find any corresponding item
							var viewModel = new ItemViewModel(physicalId.ToString(), type, false);
							ecRouter.NavigateToItem(viewModel, true, false);

							processed = true;
						}
						else
						{
							//We have a Mapping Marker entry !
							//Now we can build a Location Model Instance, just like
							//eCommunity is doing !
							var location = ActiveModel<Location>.Find(marker.LocationId);

							// Only the first step of the location is used. A location with no
							// steps leaves the scan unprocessed, so it goes on to the unlock
							// codes.
							if(location.StepsIds != null && location.StepsIds.Count > 0)
							{
								var step = ActiveModel<Step>.Find(location.StepsIds.First());
								var circuitViewModel = Assert.ThrowIfNull(DI.GetService<ICircuitsViewModels>(), "You must inject an ICircuitsViewModels.").GetViewModelWithId(step.CircuitId);

								var analyticsClient = DI.GetService<IAnalyticsClient>();
								if(analyticsClient != null)
									analyticsClient.SendEvent(AnalyticsEvents.Events.StepScanned(circuitViewModel.Title, step.Title, type));

								var router = Assert.ThrowIfNull(DI.GetService<ITourRouter>(), "tourRouter");
								router.NavigateToCircuit(circuitViewModel, true);

								var scannedService = Assert.ThrowIfNull(DI.GetService<IScannedStepService>(), "You must inject an IScannedStepService");
								scannedService.SetScannedStep(step.Id, step.CircuitId, type);

								processed = true;
							}

						}
					}
					catch(Exception ex)
					{
						// Any failure in the lookups is logged, and the scan then goes on to the
						// unlock codes and opening the URL.
						CVLog.Critical("An error occured while scanning {0} : {1} {2}", url, ex.Message, ex.StackTrace);
						processed = false;
					}
				}

				//Not a valid Tag link
				if(!processed)
				{
					processed = UnlockAllStep(url, type);
					
					if (!processed)
					{
						CVLog.Debug("Navigating to URI " + uri);
						ecRouter.NavigateToUri(uri, true, null, false, true);
					}
				}
			}
			else
			{
				UnlockAllStep(url, type);
			}
		}

		/// <summary>
		/// Unlocks every step of every tour whose unlock code for this technology equals the
		/// scanned string, then opens the first such tour. Returns whether any tour matched.
		/// </summary>
		private bool UnlockAllStep(string url, TechnologyType type)
		{
			bool unlock = false;

			if (ActiveModel<Circuit>.Count() > 0)
			{
				var unlockCircuit = new List<Circuit>();

				// Any other technology type matches no tour.
				switch (type)
				{
						case TechnologyType.BLE:
						unlockCircuit = ActiveModel<Circuit>.Where(x => x.UnlockBLE == url).ToList();
						break;
						case TechnologyType.NFC:
						unlockCircuit = ActiveModel<Circuit>.Where(x => x.UnlockNFC == url).ToList();
						break;
						case TechnologyType.QRCode:
						unlockCircuit = ActiveModel<Circuit>.Where(x => x.UnlockQRCode == url).ToList();
						break;
				}

				foreach (var circuit in unlockCircuit)
				{
					unlock = true;

					foreach (var step in circuit.Steps)
					{
						step.Locked = false;

						step.Save();
					}

					circuit.Save();
				}

				if (unlockCircuit.Count() > 0)
				{
					var tourRouter = DI.GetService<ITourRouter>();
					tourRouter.NavigateToCircuit(new CircuitViewModel(unlockCircuit.First(), tourRouter), true);
				}
			}

			return unlock;
		}
	}
}
