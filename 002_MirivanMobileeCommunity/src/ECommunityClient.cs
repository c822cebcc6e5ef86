/*
 * Reads services, items, filters and actions from an HTTP API under /api/v1 and mirrors them into
 * a local ActiveRecord-style store. It also downloads and extracts zip resources and uploads
 * files. Most calls wrap blocking HTTP work in a lambda that runs on RxApp.TaskpoolScheduler when
 * first subscribed, and concurrent subscribers share that run through Publish().RefCount().
 * Freshness is decided by comparing local timestamps with a refresh delay from user preferences.
 * Once data is stale, diff endpoints are called with a since_date taken from the server's own
 * clock. BaseAddress, the timeouts, AcceptLanguage and DefaultHeaders are read by every request.
 * LoadAllData chains GetServices with one item fetch per service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Newtonsoft.Json;
using ReactiveUI;
using ActiveRecord.Mobile;
using i18nNet;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class ECommunityClient : IECommunityClient, IHttpConfigurableHeaders
	{
		const string VERSION = "v1";
		/// <summary>
		/// Prefix for every resource path built in this class; FormsResource and
		/// LikeFactoryResource are derived from it at compile time.
		/// </summary>
		const string API_PATH = "/api/v1";
		const string FormsResource = API_PATH + "/forms";
		const string LikeFactoryResource = API_PATH + "/like_factory";

		/// <summary>
		/// Carries the JSON GET requests; every call passes SetupHeaders, or a callback that runs
		/// it, plus a timeout.
		/// </summary>
		NetworkClient _net;

		/// <summary>
		/// One shared instance serves zip downloads and file uploads. Its headers are instance
		/// state set through SetAdditionnalHttpHeaders, so they stay in place until the next call
		/// sets them again.
		/// </summary>
		CVWebClient _webClient;

		/// <summary>
		/// Accept-Language starts as the current UI culture name, e.g. "fr-FR". Both timeouts start
		/// at 45 s. Methods that receive a zero TimeSpan fall back to these values.
		/// </summary>
		public ECommunityClient (string baseAddress)
		{
			BaseAddress = baseAddress;
			_net = new NetworkClient ();
			DefaultHeaders = new Dictionary<string, string> ();
			AcceptLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
			Timeout = TimeSpan.FromSeconds (45);
			LiveDataTimeout = TimeSpan.FromSeconds (45);
			_webClient = new CVWebClient ();
		}

		/// <summary>
		/// Each method builds a UriBuilder from this value and then overwrites its Path, so only
		/// the scheme, host, port and any query that is not replaced carry through.
		/// </summary>
		public string BaseAddress { get; set; }

		/// <summary>
		/// SetupHeaders adds these to every JSON request, and they are copied into the web client's
		/// headers for zip downloads. Because that copy uses Dictionary.Add after X-Device-Type and
		/// Accept-Language, a key equal to either of those throws ArgumentException.
		/// </summary>
		public Dictionary<string, string> DefaultHeaders {
			get;
			protected set;
		}

		public string AcceptLanguage { get; set; }

		public TimeSpan Timeout { get; set; }
		/// <summary>
		/// Used only by GetItemsAndFiltersForService, for services with LiveDataEnabled when the
		/// caller passes no timeout.
		/// </summary>
		public TimeSpan LiveDataTimeout { get; set; }

		#region IECommunityClient implementation

		/// <summary>
		/// Emits one list of services. If the last import is younger than refreshDelay, the list
		/// comes straight from the local store. Otherwise the full list or a diff is downloaded and
		/// merged first, and the list is then re-read from the store. A zero refreshDelay or
		/// timeout means "use the default".
		/// </summary>
		public IObservable<List<Service>> GetServices (
			bool includeItems = false,
			TimeSpan timeout = new TimeSpan (),
			CancellationToken ct = new CancellationToken (),
			TimeSpan refreshDelay = new TimeSpan ())
		{
			// The lambda blocks on Task.Result, so it is handed to BuildObservableFromWork to run
			// on the task pool instead of the caller's thread.
			Func<List<Service>> work = () => {
				ct.ThrowIfCancellationRequested ();
				Settings settings = Settings.FindOrCreateDefaultSettings ();

				// Zero stands for "not supplied", so a caller cannot ask for a zero delay; the
				// user preference is used instead.
				if (refreshDelay == new TimeSpan ()) {
					refreshDelay = CVUserPreferences.Instance.GetRefreshDelay ();
				}
				var now = DateTime.Now;

				// Example: imported at 10:00, delay of 15 min, now 10:10; 10 min is less than 15,
				// so the stored rows are returned with no request. A never-set ServicesImportedAt
				// gives a huge difference, so a fetch always happens.
				if (now - settings.ServicesImportedAt < refreshDelay) {
					var services = ActiveModel<Service>.All ().ToList ();
					SetFavouritesEnabled (services);
					return services;
				}

				if (timeout == new TimeSpan ()) {
					timeout = Timeout;
				}

				// A default DateTime means nothing was ever imported, which selects the full
				// /services download. Any other value selects /services_diff.
				var alreadyExists = settings.ServicesImportedAt != new DateTime ();

				List<Service> serviceList = null;
				List<Item> items = null;
				List<GameAction> actions = null;
				List<Filter> filters = null;

				var uri = new UriBuilder (BaseAddress);

				if (alreadyExists) {
					uri.Path = API_PATH + "/services_diff";
					// ServicesImportedAt is written from the server's ServerDate, so since_date is
					// measured on the server clock rather than the device clock.
					uri.Query = "since_date=" + settings.ServicesImportedAt.ToUnixTimestamp ();

					if (includeItems) {
						uri.Query += "&include_items=true";
					}
				} else {
					uri.Path = API_PATH + "/services";

					if (includeItems) {
						uri.Query = "include_items=true";
					}
				}

				// Blocks until the response arrives; cancellation is checked right after, because
				// the wait itself may outlast the token.
				var req = _net.GetAsync (uri.ToString (), ct, SetupHeaders, timeout);
				var res = req.Result;
				ct.ThrowIfCancellationRequested ();

				if (res.IsSuccessStatusCode) {
					var respsone = res.Content.ReadAsStringAsync ().Result;
					ct.ThrowIfCancellationRequested ();
					List<string> serviceIdSToPreload = new List<string>();
					if (alreadyExists) {
						// The diff is applied in this order: deletions, then created entries, then
						// updated entries, then service download stamps, and finally the new
						// import date.
						var diffResponse = JsonConvert.DeserializeObject<ServicesDiffResponse> (respsone);
						if (diffResponse.Deleted != null) {
							if (diffResponse.Deleted.ServicesIds != null) {
								var deletedServices = diffResponse.Deleted.ServicesIds;
								// Removes the service rows only; items, filters and actions named
								// in the diff are removed by the next call.
								ActiveModel<Service>.DeleteWhere (s => deletedServices.Contains (s.Id));
							}
							var itemsIdsToDelete = diffResponse.Deleted.ItemsIds;
							var filtersIdsToDelete = diffResponse.Deleted.FiltersIds;
							var actionsIdsToDelete = diffResponse.Deleted.ActionsIds;

							RemoveItemsFiltersActionsInDataBase(itemsIdsToDelete, filtersIdsToDelete, actionsIdsToDelete);
						}

						if (diffResponse.Created != null) {
							if (diffResponse.Created.Services != null) {
								ActiveModel<Service>.InsertOrReplaceAll (diffResponse.Created.Services);
							}
							if (diffResponse.Created.Items != null) {
								// Services are inserted above before this point, so the Find below
								// also sees services created in this same diff. New items then
								// take the ItemsLocked value of their service.
								var serviceIdSOfModifiedItems = diffResponse.Created.Items.Select (x => x.ServiceId).Distinct ();
								serviceIdSToPreload.AddRange (serviceIdSOfModifiedItems);
								foreach (var serviceId in serviceIdSOfModifiedItems) {
									var service = ActiveModel<Service>.Find (serviceId);
									if (service != null) {
										diffResponse.Created.Items.Where (x => x.ServiceId == serviceId)
											.ForEach (item => item.Locked = service.ItemsLocked);
									}
								}
							}
							// Any of these lists may be null;
							// UpdateOrCreateItemsFiltersActionsInDataBase skips null lists, so
							// missing diff sections leave their tables unchanged.
							var createdItems = diffResponse.Created.Items;
							var createdFilters = diffResponse.Created.Filters;
							var createdActions = diffResponse.Created.Actions;
							UpdateOrCreateItemsFiltersActionsInDataBase(createdItems, createdFilters, createdActions);
						}

						if (diffResponse.Updated != null) {
							if (diffResponse.Updated.Services != null) {
								ActiveModel<Service>.InsertOrReplaceAll (diffResponse.Updated.Services);
							}
							if (diffResponse.Updated.Items != null) {
								// Snapshot of the local favourite and unlock flags across all
								// services, taken before the server copies replace the rows, so
								// the replacement does not reset them.
								var favouritedItemIDs = ActiveModel<Item>.Where (item => item.Favourited).Select (item => item.Id).ToArray ();
								var unlockedItemIDs = ActiveModel<Item>.Where (item => item.Locked == false).Select (item => item.Id).ToArray ();

								diffResponse.Updated.Items.Where (item => unlockedItemIDs.Contains (item.Id))
									.ForEach (item => item.Locked = false);

								diffResponse.Updated.Items.Where (item => favouritedItemIDs.Contains (item.Id))
									.ForEach (item => item.Favourited = true);

								// These services get fresh download stamps below. That makes a
								// following GetItemsAndFiltersForService within the refresh delay
								// read the merged rows instead of fetching again.
								var serviceIdSOfModifiedItems = diffResponse.Updated.Items.Select (x => x.ServiceId).Distinct ();
								serviceIdSToPreload.AddRange (serviceIdSOfModifiedItems);
							}
							var updatedItems = diffResponse.Updated.Items;
							var updatedFilters = diffResponse.Updated.Filters;
							var updatedActions = diffResponse.Updated.Actions;
							UpdateOrCreateItemsFiltersActionsInDataBase(updatedItems, updatedFilters, updatedActions);
						}

						if (serviceIdSToPreload != null) {
							var downloadedAtLoc = DateTime.Now;
							// The same server date and local time are written to every touched
							// service.
							var downloadedAtServer = diffResponse.ServerDate;

							foreach (var serviceId in serviceIdSToPreload) {
								var s = ActiveModel<Service>.Find (serviceId);
								if (s != null) {
									CVLog.Debug ("Loading items for service " + s.ServiceId);
									s.ItemsDownloadedAtServer = downloadedAtServer;
									s.ItemsDownloadedAt = downloadedAtLoc;
									s.Save ();
								}
							}
						}

						// The next call to GetServices asks for changes since this server time.
						settings.ServicesImportedAt = diffResponse.ServerDate.AsUnixTimestamp ();
					} else {
						// Full import: every list from the response is written, and item locks are
						// taken from their parent in the downloaded service list.
						var createResponse = JsonConvert.DeserializeObject<ServicesResponse> (respsone);
						serviceList = createResponse.Services;
						items = createResponse.Items;
						actions = createResponse.Actions;
						filters = createResponse.Filters;
						ct.ThrowIfCancellationRequested ();

						settings.ServicesImportedAt = createResponse.ServerDate.AsUnixTimestamp ();

						if (serviceList != null) {
							ActiveModel<Service>.InsertOrReplaceAll (serviceList);
						}

						if (items != null) {
							foreach (var item in items) {
								// The parent is looked up by item.Parent.Id in the freshly
								// downloaded list, not in the store.
								var parent = serviceList.Where (x => x.Id == item.Parent.Id).FirstOrDefault ();
								if (parent != null) {
									item.Locked = parent.ItemsLocked;
								}
							}
							// The distinct service ids are passed on so that SetItemsInDataBase
							// stamps each of those services with the download times.
							var serviceIdS = items.Select (x => x.ServiceId).Distinct ().ToList ();

							SetItemsInDataBase (items, filters, actions, serviceIdS, createResponse.ServerDate);
						}
					}
					// Settings are saved only once the whole merge has run. An exception earlier
					// leaves the stored import date as it was, so the next call repeats the same
					// request.
					settings.Save ();
					// Both paths return the list re-read from the store, so the result reflects
					// the merged state and not just the response body.
					serviceList = ActiveModel<Service>.All ().ToList ();

				} else {
					// Throws HttpRequestException for a non-success status; the subscriber
					// receives it through OnError.
					res.EnsureSuccessStatusCode ();
				}

				SetFavouritesEnabled (serviceList);

				return serviceList;

			};
			return BuildObservableFromWork (work);
		}

		void SetFavouritesEnabled (IEnumerable<Service> services)
		{
			CVAppSettings.App.FavouritesEnabled = services.Any (s => s != null && s.ActionUrl != null && s.ActionUrl.StartsWith ("ecommunity://favourites"));
		}

		/// <summary>
		/// Emits a sequence of progress tuples. Item1 and Item2 stay empty until the last tuple.
		/// Item3 says whether stored items changed, and Item4 carries a status text, with IsFinish
		/// true only on the last tuple. The service must already be stored locally, for example by
		/// GetServices.
		/// </summary>
		public IObservable<Tuple<IEnumerable<Item>, IEnumerable<Filter>, bool, CVWebClientDownloadProgressInformation>> GetItemsAndFiltersForService (
			string serviceId,
			TimeSpan timeout = new TimeSpan (),
			CancellationToken ct = new CancellationToken (),
			TimeSpan refreshDelay = new TimeSpan (),
			bool useDiffIfPossible = true)
		{
			return Observable.Create<Tuple<IEnumerable<Item>, IEnumerable<Filter>, bool, CVWebClientDownloadProgressInformation>> (observer => {
				// The observer is driven from inside the task-pool work. Exceptions thrown there,
				// including HTTP and cancellation errors, reach the observer through the OnError
				// handler on the Start subscription.
				return Observable.Start (() => {
					CVLog.Debug ("Get items for service : {0}", serviceId);
					ct.ThrowIfCancellationRequested ();

					var service = ActiveModel<Service>.Find (serviceId);
					CVWebClientDownloadProgressInformation currentProgress = null;
					var wasInvalidated = false;

					if (refreshDelay == new TimeSpan ()) {
						refreshDelay = CVUserPreferences.Instance.GetRefreshDelay ();
					}
					var now = DateTime.Now;

					// Fresh data: a "preparing" tuple is emitted, then the stored items and
					// filters with IsFinish set, and Item3 stays false.
					if (now - service.ItemsDownloadedAt < refreshDelay) {
						currentProgress = new CVWebClientDownloadProgressInformation {
							StatusLocalizedDescription = "items_preparing_description".Translate ()
						};
						observer.OnNext (Tuple.Create (Enumerable.Empty<Item> (), Enumerable.Empty<Filter> (), wasInvalidated, currentProgress));

						currentProgress = new CVWebClientDownloadProgressInformation {
							IsFinish = true
						};

						var result = Tuple.Create<IEnumerable<Item>, IEnumerable<Filter>, bool, CVWebClientDownloadProgressInformation> (service.Items.ToList (), service.Filters.ToList (), wasInvalidated, currentProgress);
						observer.OnNext (result);
						observer.OnCompleted ();
						return Disposable.Empty;
					}

					// ItemsDownloadedAtServer holds a server Unix timestamp. A value of 0 means
					// the items were never downloaded, and useDiffIfPossible set to false forces a
					// full download.
					var shouldUseDiff = service.ItemsDownloadedAtServer > 0 && useDiffIfPossible;

					IEnumerable<Item> items = null;
					IEnumerable<Filter> filters = null;

					var uri = new UriBuilder (BaseAddress);

					if (shouldUseDiff) {
						uri.Path = API_PATH + "/services/" + serviceId + "/items_diff";
						uri.Query = "since_date=" + service.ItemsDownloadedAtServer;
					} else {
						uri.Path = API_PATH + "/services/" + serviceId + "/items";
					}

					// With no timeout given, live-data services use LiveDataTimeout and all others
					// use Timeout.
					if (timeout == new TimeSpan ()) {
						if (service.LiveDataEnabled) {
							timeout = LiveDataTimeout;
						} else {
							timeout = Timeout;
						}
					}

					currentProgress = new CVWebClientDownloadProgressInformation {
						StatusLocalizedDescription = "items_loading_description".Translate ()
					};
					// Status tuples carry empty sequences, so subscribers can show the text
					// without touching data.
					observer.OnNext (Tuple.Create (Enumerable.Empty<Item> (), Enumerable.Empty<Filter> (), wasInvalidated, currentProgress));

					var req = _net.GetAsync (uri.ToString (), ct, SetupHeaders, timeout);
					var res = req.Result;

					currentProgress = new CVWebClientDownloadProgressInformation {
						StatusLocalizedDescription = "items_parsing_description".Translate ()
					};
					observer.OnNext (Tuple.Create (Enumerable.Empty<Item> (), Enumerable.Empty<Filter> (), wasInvalidated, currentProgress));

					ct.ThrowIfCancellationRequested ();

					if (res.IsSuccessStatusCode) {
						var sw = new System.Diagnostics.Stopwatch ();
						sw.Start ();
						var resPonseContentString = res.Content.ReadAsStringAsync ().Result;
						CVLog.Debug ("Content read in {0}ms", sw.ElapsedMilliseconds);
						sw.Stop ();
						sw = null;
						ct.ThrowIfCancellationRequested ();

						// Per-service snapshot of local favourite and unlock flags, taken before
						// any row of this service is replaced.
						var favouritedItemIDs = ActiveModel<Item> .Where (item => item.ServiceId == serviceId && item.Favourited).Select (item => item.Id).ToArray ();
						var unlockedItemIDs = ActiveModel<Item>.Where (item => item.ServiceId == serviceId && item.Locked == false).Select (item => item.Id).ToArray ();

						if (shouldUseDiff) {
							// With NullValueHandling.Ignore, JSON nulls leave properties at their
							// defaults instead of overwriting them.
							var diffResponse = JsonConvert.DeserializeObject<ItemsDiffResponse> (resPonseContentString, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
							// Only created or updated items count as a change. A diff that only
							// deletes leaves this false, and DeleteAll alone does too.
							wasInvalidated = (diffResponse.Created != null && diffResponse.Created.Items != null) || (diffResponse.Updated != null && diffResponse.Updated.Items != null);

							// DeleteAll clears the service's actions first, using ids read before
							// the items go, then its items with their schedules, then its filters.
							// Created entries are still applied afterwards by the block outside
							// this branch.
							if (diffResponse.DeleteAll) {
								var itemsIdsToDelete = ActiveModel<Item>.Where (item => item.ServiceId == serviceId).Select (item => item.Id).ToList ();
								ActiveModel<GameAction>.DeleteWhere (action => itemsIdsToDelete.Contains (action.ItemId));
								Item.DeleteWhereWithSchedules (item => item.ServiceId == serviceId);
								ActiveModel<Filter>.DeleteWhere (filter => filter.ServiceId == serviceId);
							} else {
								if (diffResponse.Deleted != null) {
									var itemsIdsToDelete = diffResponse.Deleted.ItemsIds;
									var filtersIdsToDelete = diffResponse.Deleted.FiltersIds;
									var actionsIdsToDelete = diffResponse.Deleted.ActionsIds;

									RemoveItemsFiltersActionsInDataBase (itemsIdsToDelete, filtersIdsToDelete, actionsIdsToDelete);
								}
								if (diffResponse.Updated != null) {
									if (diffResponse.Updated.Items != null) {
										// Every updated item first takes the service's lock state,
										// then the local snapshot is restored. Example: the
										// service has ItemsLocked true and item A was unlocked
										// locally, so A stays unlocked while an unknown item B
										// becomes locked.
										diffResponse.Updated.Items.ForEach (item => item.Locked = service.ItemsLocked);

										diffResponse.Updated.Items.Where (item => unlockedItemIDs.Contains (item.Id))
											.ForEach (item => item.Locked = false);

										diffResponse.Updated.Items.Where (item => favouritedItemIDs.Contains (item.Id))
											.ForEach (item => item.Favourited = true);

										Item.InsertOrReplaceAll (diffResponse.Updated.Items.Where (i => i.Id != null));
									}
									var updatedItems = diffResponse.Updated.Items;
									var updatedFilters = diffResponse.Updated.Filters;
									var updatedActions = diffResponse.Updated.Actions;
									UpdateOrCreateItemsFiltersActionsInDataBase (updatedItems, updatedFilters, updatedActions);
								}
							}
							if (diffResponse.Created != null) {
								if (diffResponse.Created.Items != null) {
									// Created items take only the service's lock state; there are
									// no local flags to restore for them.
									diffResponse.Created.Items.ForEach (item => item.Locked = service.ItemsLocked);
								}
								var createdItems = diffResponse.Created.Items;
								var createdFilters = diffResponse.Created.Filters;
								var createdActions = diffResponse.Created.Actions;
								UpdateOrCreateItemsFiltersActionsInDataBase (createdItems, createdFilters, createdActions);
							}

							// Fetch items & filters to return
							items = ActiveModel<Item>.Where (i => i.ServiceId == service.Id).ToList ().ToArray ();
							filters = ActiveModel<Filter>.Where (f => f.ServiceId == service.Id).ToList ().ToArray ();

							service.ItemsDownloadedAtServer = diffResponse.ServerDate;
							service.ItemsDownloadedAt = DateTime.Now;

							diffResponse = null;
						} else {
							// Full download: items without an Id are dropped, then the lock and
							// favourite flags are set the same way as for diff updates.
							var response = JsonConvert.DeserializeObject<ItemsResponse> (resPonseContentString, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

							items = response.Items.Where (i => i.Id != null).ToList ();
							items.ForEach (item => item.Locked = service.ItemsLocked);

							items.Where (item => unlockedItemIDs.Contains (item.Id))
								.ForEach (item => item.Locked = false);

							items.Where (item => favouritedItemIDs.Contains (item.Id))
								.ForEach (item => item.Favourited = true);

							filters = response.Filters;
							// A full download always counts as a change.
							wasInvalidated = true;

							ct.ThrowIfCancellationRequested ();
							// Every existing row of the service is removed before the insert, so
							// items missing from the response disappear. Action ids are collected
							// before the items are deleted.
							var itemsIdsToDelete = ActiveModel<Item>.Where (item => item.ServiceId == serviceId).Select (item => item.Id).ToList ();
							ActiveModel<GameAction>.DeleteWhere (action => itemsIdsToDelete.Contains (action.ItemId));
							Item.DeleteWhereWithSchedules (item => item.ServiceId == serviceId);
							ActiveModel<Filter>.DeleteWhere (filter => filter.ServiceId == serviceId);

							List<GameAction> actions = null;
							actions = response.Actions;

							var downloadedAtLoc = response.ServerDate;
							// No service ids are passed, so no stamps are written here; the two
							// lines below set them on the service object, which is saved
							// afterwards.
							SetItemsInDataBase (items.ToList (), filters.ToList (), actions, null, downloadedAtLoc);

							service.ItemsDownloadedAtServer = response.ServerDate;
							service.ItemsDownloadedAt = DateTime.Now;

							response = null;
						}

						// The timestamps are saved only after the data was written. If anything
						// fails before this point, the next call repeats the same request.
						service.Save ();
					} else {
						res.EnsureSuccessStatusCode ();
					}
					currentProgress = new CVWebClientDownloadProgressInformation {
						StatusLocalizedDescription = "all_data_successfully_loaded".Translate (),
						IsFinish = true
					};
					// Final tuple with IsFinish set; on a non-success status the code never
					// reaches this point because EnsureSuccessStatusCode throws.
					observer.OnNext (Tuple.Create (items, filters, wasInvalidated, currentProgress));
					return Disposable.Empty;
				}, RxApp.TaskpoolScheduler).Subscribe (_ => {}, ex => observer.OnError (ex), () => observer.OnCompleted ());
			}).Publish ().RefCount ();

		}

		[Obsolete ("Use GetItemsAndFiltersForService instead.")]
		public IObservable<IEnumerable<Item>> GetItemsForService (
			string serviceId,
			TimeSpan timeout = new TimeSpan (),
			CancellationToken ct = new CancellationToken ())
		{
			// Item1 is taken from every tuple, so subscribers also receive the empty sequences of
			// the status tuples before the final items.
			return GetItemsAndFiltersForService (serviceId, timeout, ct).Select (tuple => tuple.Item1);
		}

		/// <summary>
		/// Inserts or replaces each list that is not null; null lists are skipped, so absent diff
		/// sections leave their tables unchanged.
		/// </summary>
		public void UpdateOrCreateItemsFiltersActionsInDataBase (
			List<Item> items,
			List<Filter> filters,
			List<GameAction> actions)
		{
			if (items != null) {
				Item.InsertOrReplaceAll (items);
			}
			if (filters != null) {
				ActiveModel<Filter>.InsertOrReplaceAll (filters);
			}
			if (actions != null) {
				ActiveModel<GameAction>.InsertOrReplaceAll (actions);
			}
		}

		/// <summary>
		/// Writes the three lists the same way, then stamps each listed service that still exists:
		/// ItemsDownloadedAtServer gets serverDate and ItemsDownloadedAt gets the local time.
		/// Missing services are skipped.
		/// </summary>
		public void SetItemsInDataBase (
			List<Item> items,
			List<Filter> filters,
			List<GameAction> actions,
			List<String> servicesId,
			Int64 serverDate) {

			if (items != null) {
				Item.InsertOrReplaceAll(items);
			}
			if (filters != null) {
				ActiveModel<Filter>.InsertOrReplaceAll(filters);
			}
			if (actions != null) {
				ActiveModel<GameAction>.InsertOrReplaceAll(actions);
			}
			if (servicesId != null) {
				var downloadedAtLoc = DateTime.Now;
				var downloadedAtServer = serverDate;

				foreach (var service_id in servicesId) {
					var s = ActiveModel<Service>.Find (service_id);
					if (s != null) {
						CVLog.Debug ("Loading items for service " + s.ServiceId);
						s.ItemsDownloadedAtServer = downloadedAtServer;
						s.ItemsDownloadedAt = downloadedAtLoc;
						s.Save ();
					}
				}
			}
		}

		/// <summary>
		/// Null lists are skipped. Items are removed together with their schedules. Actions are
		/// removed only by their own ids, not by the item they belong to.
		/// </summary>
		public void RemoveItemsFiltersActionsInDataBase (List<string> deletedItems, List<string> deletedFilters, List<string> deletedActions)
		{
			if (deletedItems != null) {
				Item.DeleteWhereWithSchedules (i => deletedItems.Contains (i.Id));
			}
			if(deletedFilters != null) {
				ActiveModel<Filter>.DeleteWhere(filter => deletedFilters.Contains(filter.Id));
			}
			if(deletedActions != null) {
				ActiveModel<GameAction>.DeleteWhere(action => deletedActions.Contains(action.Id));
			}
		}

		/// <summary>
		/// The URL is built when this method is called, while the request runs on subscription.
		/// Extra headers are added after SetupHeaders without validation.
		/// </summary>
		public IObservable<Item> GetItem (
			string itemId,
			string serviceId,
			Dictionary<string, string> additionnalHeaders = null,
			TimeSpan timeout = new TimeSpan (),
			CancellationToken ct = new CancellationToken ())
		{
			var uri = new UriBuilder (BaseAddress);
			uri.Path = API_PATH + "/services/" + serviceId + "/items/" + itemId;

			return DownloadItem (uri.Uri, timeout, ct, additionnalHeaders: additionnalHeaders);
		}

		public IObservable<Item> GetItemWithFlashIdAndTechnology (
			string flashId,
			TechnologyType technology,
			TimeSpan timeout = new TimeSpan (),
			CancellationToken ct = new CancellationToken ())
		{
			var uri = new UriBuilder (BaseAddress);
			uri.Path = API_PATH + "/items";
			// The technology is sent as its integer value.
			uri.Query = String.Format ("flash_id={0}&technology={1}", flashId, (int)technology, true);

			// unlock: true makes DownloadItem store the item with Locked set to false, whatever
			// the service says.
			return DownloadItem (uri.Uri, timeout, ct, unlock: true);
		}

		public IObservable<CVWebClientProgressInformation> GetAllItemsResources (
			TimeSpan timeout = new TimeSpan (),
			CancellationToken ct = new CancellationToken (),
			Boolean inBackground = false)
		{
			var uri = new UriBuilder (BaseAddress);
			uri.Path = API_PATH + "/services_zip";
			CVLog.Debug (uri);
			// The archive is extracted into the shared cache path, since no destination directory
			// is passed.
			return DownloadAndUnzipResources (uri.Uri,
				"items_resources_loading_description".Translate (),
				"all_data_successfully_loaded".Translate (),
				"items_resources_unzipping_description".Translate (),
				timeout,
				ct, inBackground);
		}

		public IObservable<CVWebClientProgressInformation> GetItemsResourcesForService (
			String serviceId,
			TimeSpan timeout = new TimeSpan (),
			CancellationToken ct = new CancellationToken (),
			Boolean inBackground = false)
		{
			var service = ActiveModel<Service>.Find (serviceId);
			// An unset ItemsResourcesDownloadedAt selects the full items_zip. Otherwise
			// items_diff_zip is requested, with since_date taken from the item data's server
			// timestamp.
			bool itemsResourcesAlreadyExist = service.ItemsResourcesDownloadedAt != new DateTime ();
			var uri = new UriBuilder (BaseAddress);
			if (itemsResourcesAlreadyExist) {
				uri.Path = API_PATH + "/services/" + serviceId + "/items_diff_zip";
				uri.Query = "since_date=" + service.ItemsDownloadedAtServer;
			} else {
				uri.Path = API_PATH + "/services/" + serviceId + "/items_zip";
			}

			return DownloadAndUnzipResources (uri.Uri,
				"items_resources_loading_description".Translate (),
				"all_data_successfully_loaded".Translate (),
				"items_resources_unzipping_description".Translate (),
				timeout,
				ct,
				inBackground);
		}

		public IObservable<IEnumerable<String>> GetUrlsToPreload (
			TimeSpan timeout = new TimeSpan (),
			CancellationToken ct = new CancellationToken ())
		{
			// Returns the URL list parsed from /urls; a non-success status throws and reaches the
			// subscriber as OnError.
			Func<IEnumerable<String>> work = () => {
				if (timeout == new TimeSpan ()) {
					timeout = Timeout;
				}
				ct.ThrowIfCancellationRequested ();
				IEnumerable<String> urls = Enumerable.Empty<String> ();
				var uri = new UriBuilder (BaseAddress);
				uri.Path = API_PATH + "/urls";
				var req = _net.GetAsync (uri.ToString (), ct, request => SetupHeaders (request), timeout);
				var res = req.Result;
				ct.ThrowIfCancellationRequested ();
				if (res.IsSuccessStatusCode) {
					var respsone = res.Content.ReadAsStringAsync ().Result;
					ct.ThrowIfCancellationRequested ();
					urls = JsonConvert.DeserializeObject<List<String>> (respsone);
					ct.ThrowIfCancellationRequested ();
				} else {
					res.EnsureSuccessStatusCode ();
				}
				return urls;
			};
			return Observable.Defer (() => {
				return Observable.Start (work, RxApp.TaskpoolScheduler);
			}).Publish ().RefCount ();
		}

		/// <summary>
		/// Emits cumulative progress from 0 to 1. Services are processed one after another through
		/// Concat, and each finished one adds 1/n. Example with 4 services: 0.25, 0.5, 0.75, 1.0,
		/// then 1.0 once more on completion. A failed service is logged and adds nothing, so the
		/// progress jumps to 1.0 at completion.
		/// </summary>
		public IObservable<float> LoadAllData (string[] onlyServicesIds = null, CancellationToken ct = new CancellationToken ())
		{
			return Observable.Create<float> (obs => {
				var timeout = this.Timeout;

				return this.GetServices (true, timeout, ct)
					.SelectMany (list => {
						// Only the ids in onlyServicesIds are kept when it is given. With no ids
						// left, Concat completes at once and only the final 1.0 is emitted.
						var servicesIds = Service.ServicesWhichMayHaveItems ()
							.Select (service => service.Id)
							.Where ( serviceId => onlyServicesIds == null || onlyServicesIds.Contains (serviceId))
							.ToList ();
						var numOfServiceWhichMayHaveItems = servicesIds.Count;
						var progressObservables = servicesIds
							.Select (serviceId => {
								return
									this.GetItemsAndFiltersForService (serviceId, timeout, ct)
										.Where (tuple => tuple.Item4.IsFinish) // Only take complete items
										.Select(tuple => tuple.Item1) // As we want to map items with a 1/numOfDLItems ponderation
										.Catch((Exception ex) => { CVLog.Warning (ex); return Observable.Empty<IEnumerable<Item>>(); }) // Log and discard errors, only progress is reported
										.Select (__ => 1.0f / numOfServiceWhichMayHaveItems);  //Return the ponderation
							});
						return progressObservables.Concat ().Scan ((acc, current) => acc + current);
					})
					.Subscribe (
						progress => obs.OnNext (progress),
						ex => obs.OnError (ex),
						() => { obs.OnNext (1.0f); obs.OnCompleted (); }
					);
			}).Publish ().RefCount ();
		}

		/// <summary>
		/// Emits true when new resources were parsed and stored. It emits false when the stored
		/// copy is younger than the refresh delay or the server answers 204 No Content.
		/// </summary>
		public IObservable<bool> LoadAppResources (TimeSpan timeout = new TimeSpan (),
		                                          CancellationToken ct = new CancellationToken (),
		                                          Boolean inBackground = false)
		{
			return Observable.Create<bool> (observer => {
				return Observable.Start (() => {
					var appResources = AppResources.GetCurrentResources ();
					var modifiedAt = appResources == null ? new DateTime () : appResources.UpdatedAt;
					var modifiedAtUnix = modifiedAt.ToUnixTimestamp ();

					var refreshDelay = CVUserPreferences.Instance.GetRefreshDelay ();
					var now = DateTime.Now;

					if (now - modifiedAt < refreshDelay) {
						observer.OnNext (false);
						observer.OnCompleted ();
						return Disposable.Empty;
					}

					var uri = new UriBuilder (BaseAddress);
					uri.Path = API_PATH + "/app/resources";
					if (modifiedAtUnix > 0) {
						// The stored server date is preferred for since_date; the local UpdatedAt
						// time is used only when no server date was saved. No query at all is sent
						// when the stored time does not convert to a positive timestamp.
						long sinceDate = appResources.ServerDate ?? modifiedAtUnix;
						uri.Query = "since_date=" + sinceDate;
					}

					if (timeout == new TimeSpan ()) {
						timeout = Timeout;
					}
					var req = _net.GetAsync (uri.ToString (), ct, request => SetupHeaders (request), timeout);
					var res = req.Result;
					res.EnsureSuccessStatusCode ();
					// 204 means nothing changed. The current row is stamped with the local time
					// and written back as the only row, which restarts the refresh delay.
					if (res.StatusCode == System.Net.HttpStatusCode.NoContent) {
						AppResources ar = AppResources.GetCurrentResources ();
						ar.UpdatedAt = DateTime.Now;
						ActiveModel<AppResources>.DeleteAll();
						ar.Save ();
						observer.OnNext (false);
						observer.OnCompleted ();
					} else {
						var respsone = res.Content.ReadAsStringAsync ().Result;
						CVAppResourcesUtil.CreateAppResourcesFromJson (respsone);
						// Analytics keys are read from the resources, so this must run after they
						// are stored.
						CVAppSettings.SetupAnalyticsAndInsightsKeysFromAppResources ();
						observer.OnNext (true);
						observer.OnCompleted ();
					}
					return Disposable.Empty;
				}, RxApp.TaskpoolScheduler).Subscribe (_ => {}, ex => { observer.OnError ( ex ); }, () => { observer.OnCompleted (); });
			}).Publish ().RefCount ();
		}

		public IObservable<CVWebClientProgressInformation> LoadAppResourcesZip (TimeSpan timeout = new TimeSpan (),
		                                                                        CancellationToken ct = new CancellationToken (),
		                                                                        Boolean inBackground = false)
		{
			var uri = new UriBuilder (BaseAddress);
			uri.Path = API_PATH + "/app/resources_zip";

			// Same flow as the item zips, except that files go into the app resources directory
			// instead of the cache.
			return DownloadAndUnzipResources (uri.Uri,
				"items_resources_loading_description".Translate (),
				"all_data_successfully_loaded".Translate (),
				"items_resources_unzipping_description".Translate (),
				timeout,
				ct,
				inBackground,
				MobileDirectory.AppResourcesDirectory);
		}
		#endregion

		#region Forms

		/// <summary>
		/// Emits the parsed form. Any exception while sending the request, including timeout and
		/// cancellation, is replaced by CVHumanException.NoInternetException, while a non-success
		/// status still throws HttpRequestException.
		/// </summary>
		public IObservable<FormResponse> GetFormWithId (
			string formId,
			CancellationToken ct = new CancellationToken (),
			TimeSpan timeout = new TimeSpan ())
		{
			Func<FormResponse> work = () => {
				ct.ThrowIfCancellationRequested ();

				if (timeout == new TimeSpan ()) {
					timeout = Timeout;
				}

				var uri = new UriBuilder (BaseAddress);
				uri.Path = FormsResourceWithFormId (formId);

				HttpResponseMessage response;

				try {
					response = _net.GetAsync (uri.ToString (), ct, SetupHeaders, timeout).Result;
				} catch (Exception) {
					throw CVHumanException.NoInternetException ();
				}

				FormResponse formResponse = null;

				if (response.IsSuccessStatusCode) {
					var responseString = response.Content.ReadAsStringAsync ().Result;
					ct.ThrowIfCancellationRequested ();
					formResponse = JsonConvert.DeserializeObject<FormResponse> (responseString);
				} else {
					response.EnsureSuccessStatusCode ();
				}

				return formResponse;
			};

			return BuildObservableFromWork (work);
		}

		public IObservable<CVWebClientProgressInformation> SendResponseToForm (
			string formId,
			string responseZipPath,
			CancellationToken ct = new CancellationToken (),
			TimeSpan timeout = new TimeSpan (),
			bool inBackground = false)
		{
			var uri = new UriBuilder (BaseAddress);
			uri.Path = FormsResourceWithFormId (formId) + "/send_response";

			CVLog.Debug ("POST {0}", uri.Uri);

			// The upload goes through the shared web client, so it carries whatever headers were
			// last set on that client.
			return _webClient.UploadFile (uri.Uri, responseZipPath, ct, "POST", inBackground);
		}

		public IObservable<CVWebClientProgressInformation> SendPictureToLikeFactory (
			string picturePath,
			CancellationToken ct = new CancellationToken (),
			TimeSpan timeout = new TimeSpan (),
			bool inBackground = false)
		{
			var uri = new UriBuilder (BaseAddress);
			uri.Path = LikeFactoryResource;

			CVLog.Debug ("POST {0} {1} {2}", uri.Uri, picturePath, File.Exists(picturePath));

			// Only DefaultHeaders are set here; X-Device-Type and Accept-Language are not added
			// for this upload.
			_webClient.SetAdditionnalHttpHeaders (this.DefaultHeaders);
			return _webClient.UploadFile (uri.Uri, picturePath, new CancellationToken (), "POST", inBackground);
		}

		#endregion

		#region Private helpers

		string FormsResourceWithFormId (string formId)
		{
			// Example: formId "42" gives "/api/v1/forms/42".
			return String.Format ("{0}/{1}", FormsResource, formId);
		}

		/// <summary>
		/// Downloads to a temporary zip and forwards the download progress. It then extracts into a
		/// sibling folder named after the zip and reports file counts through the byte fields. When
		/// extraction finishes, the tree is moved into destDir or the cache path and existing files
		/// there are overwritten. The temporary zip and folder are deleted when the unzip stage
		/// completes or fails.
		/// </summary>
		IObservable<CVWebClientProgressInformation> DownloadAndUnzipResources (
			Uri uri,
			string loadingStatus,
			string successStatus,
			string unzipStatus,
			TimeSpan timeout = new TimeSpan (),
			CancellationToken ct = new CancellationToken (),
			Boolean inBackground = false,
			String destDir = null)
		{

			if (timeout == new TimeSpan ()) {
				timeout = Timeout;
			}

			// The in-memory cache is cleared before files on disk are replaced.
			CVCache.SharedCache.ClearInMemoryCache ();

			// A GUID file name keeps concurrent downloads from writing to the same path.
			var zipPath = Path.Combine (MobileDirectory.AppTemporaryDirectory, Guid.NewGuid ().ToString () + ".zip");
			var zipDirPath = Path.GetDirectoryName (zipPath);

			if (!Directory.Exists (zipDirPath)) {
				Directory.CreateDirectory (zipDirPath);
			}

			_webClient.DownloadProgressStatusText = loadingStatus;

			var deviceTypeHeaderDic = new Dictionary<string, string> ();
			deviceTypeHeaderDic.Add ("X-Device-Type", DeviceType.CurrentDeviceType);
			deviceTypeHeaderDic.Add ("Accept-Language", this.AcceptLanguage);

			// Default headers come after the two fixed ones; a duplicate key makes Dictionary.Add
			// throw.
			DefaultHeaders.ForEach ((KeyValuePair<string, string> kvp) => {
				deviceTypeHeaderDic.Add (kvp.Key, kvp.Value);
			});			

			_webClient.SetAdditionnalHttpHeaders (deviceTypeHeaderDic);


			return _webClient.DownloadFile (uri,
				zipPath,
				ct, "GET", false)

				.SelectMany (dlProgress => {
					// Progress that is not final passes through unchanged. The final download
					// event is not forwarded; the unzip stage starts with its own status in its
					// place.
					if (!dlProgress.IsFinish) {
						return Observable.Return (dlProgress);
					} else {
						// Extract the zip!
						var unzipDirPath = Path.Combine (zipDirPath, Path.GetFileNameWithoutExtension (zipPath));
						// Leftovers from an earlier run under the same name are removed before
						// extracting.
						if (Directory.Exists (unzipDirPath)) {
							Directory.Delete (unzipDirPath, true);
						}

						return CVZipHelper.UnzipAsync (zipPath, unzipDirPath, ct)
							.Select (unzipProgress => {
								if (unzipProgress.IsFinish) {
									var destPath = destDir ?? CVCache.SharedCache.CachePath;
									Directory.CreateDirectory(destPath);
									// Create directories
									foreach (string dirPath in Directory.GetDirectories (unzipDirPath, "*",SearchOption.AllDirectories)) {
										// The unzip folder prefix is swapped for the destination,
										// e.g. <tmp>/<guid>/img becomes <dest>/img.
										string destDirPath = dirPath.Replace (unzipDirPath, destPath);
										if (!Directory.Exists (destDirPath)) {
											Directory.CreateDirectory (destDirPath);
										}
									}
									// Move files
									foreach (string filePath in Directory.GetFiles (unzipDirPath, "*.*",SearchOption.AllDirectories)) {
										string destFilePath = filePath.Replace (unzipDirPath, destPath);
										// File.Move fails when the target exists, so an existing
										// file is deleted first.
										if (File.Exists (destFilePath)) {
											File.Delete (destFilePath);
										}
										if (!Directory.Exists(Path.GetDirectoryName(destFilePath))) {
											Directory.CreateDirectory (Path.GetDirectoryName(destFilePath));
										}
										File.Move (filePath, destFilePath);
									}

									// Display success message
									return new CVWebClientDownloadProgressInformation {
										IsFinish = true,
										StatusLocalizedDescription = successStatus
									};
								} else {
									return new CVWebClientDownloadProgressInformation {
										IsFinish = false,
										StatusLocalizedDescription = unzipStatus,
										TotalBytesWritten = unzipProgress.UnzippedFiles,
										TotalBytesExpectedToWrite = unzipProgress.NumberOfFiles
									};
								}
							})
							.StartWith(new CVWebClientDownloadProgressInformation {
								IsFinish = false,
								StatusLocalizedDescription = unzipStatus,
							})
							.Do (_ => { },
								ex => {    // Cleanup zip on error or complete
									// Runs only when the unzip stage fails; a failure during
									// download never reaches this block.
									File.Delete (zipPath);
									Directory.Delete (unzipDirPath, true);
								},
								() => {
									File.Delete (zipPath);
									Directory.Delete (unzipDirPath, true);
								});
					}
				});
		}

		IObservable<Item> DownloadItem (
			Uri uri,
			TimeSpan timeout,
			CancellationToken ct,
			Boolean unlock = false,
			Dictionary<string, string> additionnalHeaders = null)
		{
			// Fetches a single item and stores it. Its lock is false when unlock is set; otherwise
			// it takes the service's ItemsLocked, or false if the service is not stored. Any
			// actions in the response are saved one by one.
			Func<Item> work = () => {
				ct.ThrowIfCancellationRequested ();
				Item item = null;

				if (timeout == new TimeSpan ()) {
					timeout = Timeout;
				}

				var req = _net.GetAsync (uri.ToString (),
					ct,
					request => {
						SetupHeaders (request);
						if (additionnalHeaders != null) {
							foreach (var header in additionnalHeaders) {
								request.Headers.TryAddWithoutValidation (header.Key, header.Value);
							}
						}
					},
					timeout);

				var res = req.Result;
				ct.ThrowIfCancellationRequested ();

				if (res.IsSuccessStatusCode) {
					var respsone = res.Content.ReadAsStringAsync ().Result;
					ct.ThrowIfCancellationRequested ();
					// A response without an item returns null, but its actions are still saved.
					var itemResponse = JsonConvert.DeserializeObject<ItemResponse> (respsone);

					item = itemResponse.Item;
					ct.ThrowIfCancellationRequested ();

					if (item != null) {
						var service = ActiveModel<Service>.Find (item.ServiceId);
						item.Locked = (unlock ? false : (service != null ? service.ItemsLocked : false));
						item.Save ();
					}

					if (itemResponse.Actions != null) {
						itemResponse.Actions.ForEach ((action) => {
							action.Save ();
						});
					}
				} else {
					res.EnsureSuccessStatusCode ();
				}

				return item;
			};

			return BuildObservableFromWork (work);
		}

		/// <summary>
		/// The Accept-Language list is cleared first, so the request carries only the current
		/// value, or none when it is blank. Each default header is tried on both the request
		/// headers and the content headers. TryAddWithoutValidation accepts a header only in the
		/// collection that allows it, so each header ends up in the right place.
		/// </summary>
		void SetupHeaders (HttpRequestMessage req)
		{
			req.Headers.AcceptLanguage.Clear ();

			if (!String.IsNullOrWhiteSpace (AcceptLanguage)) {
				req.Headers.AcceptLanguage.ParseAdd (AcceptLanguage);
			}
			req.Headers.TryAddWithoutValidation ("X-Device-Type", DeviceType.CurrentDeviceType);
			foreach (var kvp in DefaultHeaders) {
				if (req.Headers != null) {
					req.Headers.TryAddWithoutValidation (((Object)kvp.Key).ToString (), ((Object)kvp.Value).ToString ());
				}
				if (req.Content != null && req.Content.Headers != null) {
					req.Content.Headers.TryAddWithoutValidation (((Object)kvp.Key).ToString (), ((Object)kvp.Value).ToString ());
				}
			}
		}

		/// <summary>
		/// Defer delays the start until subscription, so calling a method without subscribing sends
		/// nothing. Publish().RefCount() shares one run among concurrent subscribers, and a later
		/// subscription after all have left starts a new run.
		/// </summary>
		IObservable<T> BuildObservableFromWork<T> (Func<T> work)
		{
			return Observable.Defer (() => {
				return Observable.Start (work, RxApp.TaskpoolScheduler);
			}).Publish ().RefCount ();
		}

		#endregion

	}
}
