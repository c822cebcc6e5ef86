/*
 * Contract for the app's web client covering services, items and filters, resource downloads, app
 * resources, forms and picture upload, all returned as observables with optional timeouts and
 * cancellation. It also carries header configuration through IHttpConfigurableHeaders. Many calls
 * take a refreshDelay or an inBackground flag, and several report CVWebClientProgressInformation,
 * so callers subscribe and read values as they arrive.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Mirivan.Mobile.Toolkit;
using System.Net.Http.Headers;

namespace Mirivan.Mobile.eCommunity
{
	public interface IECommunityClient : IHttpConfigurableHeaders
	{
		/// <summary>
		/// includeItems defaults to false; refreshDelay, like timeout, defaults to TimeSpan.Zero.
		/// </summary>
		IObservable<List<Service>> GetServices (bool includeItems = false, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), TimeSpan refreshDelay = default(TimeSpan));

		/// <summary>
		/// Marked obsolete; the attribute message names GetItemsAndFiltersForService as the
		/// replacement.
		/// </summary>
		[Obsolete("Use GetItemsAndFiltersForService instead.")]
		IObservable<IEnumerable<Item>> GetItemsForService (string serviceId, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken));

		/// <summary>
		/// additionnalHeaders is optional and null by default.
		/// </summary>
		IObservable<Item> GetItem (string itemId, string serviceId, Dictionary<string,string> additionnalHeaders = null, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken));

		/// <summary>
		/// Looks up an item by a flash id paired with a TechnologyType value such as QRCode or NFC.
		/// </summary>
		IObservable<Item> GetItemWithFlashIdAndTechnology (string flashId, TechnologyType technology, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken));

		/// <summary>
		/// Each emitted tuple holds items, filters, a bool and download progress, in that order;
		/// useDiffIfPossible is true by default.
		/// </summary>
		IObservable<Tuple<IEnumerable<Item>, IEnumerable<Filter>, bool, CVWebClientDownloadProgressInformation>> GetItemsAndFiltersForService (string serviceId, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), TimeSpan refreshDelay = default(TimeSpan), bool useDiffIfPossible = true);

		/// <summary>
		/// inBackground defaults to false here, as it does in the other resource, form and upload
		/// calls.
		/// </summary>
		IObservable<CVWebClientProgressInformation> GetAllItemsResources (TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), bool inBackground = false);

		IObservable<CVWebClientProgressInformation> GetItemsResourcesForService (string serviceId, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), bool inBackground = false);

		IObservable<IEnumerable<string>> GetUrlsToPreload (TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken));

		/// <summary>
		/// Reports float values instead of CVWebClientProgressInformation and takes no timeout;
		/// onlyServicesIds defaults to null.
		/// </summary>
		IObservable<float> LoadAllData (string[] onlyServicesIds = null, 
		                                CancellationToken ct = default(CancellationToken));

		IObservable<bool> LoadAppResources (TimeSpan timeout = default(TimeSpan), 
                                                CancellationToken ct = default(CancellationToken), 
                                                bool inBackground = false);

		/// <summary>
		/// LoadAppResources above yields a bool, while this zip variant yields progress
		/// information.
		/// </summary>
		IObservable<CVWebClientProgressInformation> LoadAppResourcesZip (TimeSpan timeout = default(TimeSpan), 
		                                                        CancellationToken ct = default(CancellationToken), 
		                                                        bool inBackground = false);

		/// <summary>
		/// ct comes before timeout here, the reverse of the service and item calls, so positional
		/// arguments must follow this order.
		/// </summary>
		IObservable<FormResponse> GetFormWithId (string formId,
															 CancellationToken ct = default(CancellationToken),
															 TimeSpan timeout = default(TimeSpan));


		IObservable<CVWebClientProgressInformation> SendResponseToForm (string formId,
																 string responseZipPath,
																 CancellationToken ct = default(CancellationToken),
																  TimeSpan timeout = default(TimeSpan),
																  bool inBackground = false);

		/// <summary>
		/// Sends the file at picturePath, with the same ct-then-timeout order as the form calls.
		/// </summary>
		IObservable<CVWebClientProgressInformation> SendPictureToLikeFactory (string picturePath, 
		                                                                      CancellationToken ct = default(CancellationToken), 
		                                                                      TimeSpan timeout = default(TimeSpan), bool inBackground = false);
	}
}
