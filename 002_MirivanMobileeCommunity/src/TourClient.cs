/*
 * Talks to the tour backend over HTTP and mirrors its data into the local ActiveRecord store. That
 * data covers circuits with their steps, game actions, markers, locations and encyclopedia
 * folders, and tags with their actions, markers and locations. Fetch methods wrap blocking HTTP
 * work in deferred observables that run on the ReactiveUI task pool and are shared through
 * Publish().RefCount(). Resource and tile archives are downloaded through one shared web client,
 * unzipped into a temporary folder and moved into the cache or tiles directory.
 * DownloadResourcesForCircuitInBackground instead queues them with the Android download manager
 * and records the job ids on the circuit. Requests sent through the network client get their
 * headers from SetupHeaders.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using System.Reactive;
using System.Reactive.Linq;
using System.Collections.Generic;
using System.Linq;
using Mirivan.Mobile.Toolkit;
using System.IO;
using System.Diagnostics;
using System.Threading;
using ReactiveUI;
using ActiveRecord.Mobile;
using i18nNet;
using Android.App;
using Android.Content;
using SharpKml.Engine;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// A single instance serves the tour, RFID and games client interfaces, so all of them share
	/// one base address, timeout and header set.
	/// </summary>
	public class TourClient : ITourClient, IRFIDClient, IGamesClient, IHttpConfigurableHeaders
	{
		/// <summary>
		/// Used whenever a caller passes a zero TimeSpan as its timeout; the constructor sets it to
		/// 12 seconds.
		/// </summary>
		public TimeSpan Timeout { get; set; }
		public string BaseAddress { get; set; }
		/// <summary>
		/// Copied onto every network-client request by SetupHeaders, onto the web client before
		/// each archive download, and onto both Android download requests.
		/// </summary>
		public Dictionary<string, string> DefaultHeaders { get; protected set; }
		public string AcceptLanguage { get; set; }

        const string ApiVersion = "v3";
        const string ApiPath = "/api/v3";
        const string TagsResource = "/api/v3/totems";
        const string CircuitsResource = "/api/v3/circuits";
        const string IncidentsResource = "/api/v3/incidents";
        const string StepSharingResource = "/web/steps/";
        const string CircuitsTiles = "/Data/Tiles/";

        /// <summary>
        /// One instance is reused by every upload and download, and its status text and extra
        /// headers are written on it before each archive download.
        /// </summary>
        CVWebClient _webClient;
        NetworkClient _net;

        /// <summary>
        /// AcceptLanguage starts as the current thread's UI culture name, for example "fr-FR", and
        /// can be replaced later.
        /// </summary>
        public TourClient (string baseAddress)
		{
			BaseAddress = baseAddress;
			_net = new NetworkClient ();
			Timeout = TimeSpan.FromSeconds (12);
			DefaultHeaders = new Dictionary<string, string> ();
			AcceptLanguage = Thread.CurrentThread.CurrentUICulture.Name;
            _webClient = new CVWebClient();
		}

        public IObservable<CVWebClientProgressInformation> ReportIncident(Incident incident, bool inBackground = false, CancellationToken ct = default(CancellationToken))
        {
            // Observable.FromAsync starts the zip task once per subscription, so each subscriber
            // zips and uploads the incident separately. The cancellation token reaches only the
            // upload step.
            var uri = new Uri(BaseAddress + IncidentsResource + "/report");

            CVLog.Debug("POST {0}", uri);

            // Return an Observable of CVWebClientProgressInformation
            return 
                Observable.FromAsync(() => incident.Zip()) // Compress our incident as a Zip file in an observable...
                .CVLogIt()                  // log its result !
                .SelectMany((zipFile) =>    // Pretty complicated line, let me explain : 
                {
                    // When our incident is zipped .. 
                    // we create an Observable of upload progress
                    return _webClient.UploadFile(uri, zipFile, ct, "POST", inBackground);
                },
                (zipFile, progress) => new {ZipFile = zipFile, Progress = progress })
                // Takes all objects emitted from UploadProgress
                // and stores the path of the temporary zip file 
                // and the upload progress information together
                .Do(x => {
                    // When upload has finished, deletes temporary file created
                    if(x.Progress.IsFinish)
                        File.Delete(x.ZipFile);
                })
                // We dropped the zip file path and pass only 
                // the upload progress information
                .Select(x => x.Progress); 

        }

        public IObservable <CVWebClientProgressInformation> DownloadResourcesForCircuit(string circuitId, bool inBackground = false, CancellationToken ct = default(CancellationToken))
        {
            // A null id throws right away, before any observable exists; the lookup and URL
            // building also run eagerly at call time.
            Assert.ThrowIfNull(circuitId, "circuitId");

            // Find out circuit based on the Id
            // We will need it later to get its title
            // and to update it's state when download is finished
            var circuit = Circuit.Find(circuitId);
            var title = circuit.Title;

            // Build up resources download URL
            var uri = new Uri(string.Format("{0}{1}/{2}/resources_zip", BaseAddress, CircuitsResource, circuitId));

            // Let's go !
            CVLog.Debug("Downloading : {0}", uri);

            // The cached flag changes only on a terminal event: an error stores false and
            // completion stores true. Disposing the subscription early leaves the stored value
            // unchanged.
            return DownloadAndUnzipResources(
                uri,
                "circuit_resources_loading_description".Translate(),
                "all_data_successfully_loaded".Translate(),
                "circuit_resources_unzipping_description".Translate(),
                TimeSpan.FromSeconds(4),
                ct,
                inBackground
            )
            .Do(_ => {}, ex => {
                // We first mark the circuit as not cached
                circuit.Cached = false;
                // Then save it
                circuit.Save();
            }, () => {
                // We first mark the circuit as cached
                circuit.Cached = true;
                // Then save it
                circuit.Save();
            });
        }

        /// <summary>
        /// Queues downloads through the Android download manager and returns at once. Results are
        /// tracked only through the job ids saved on the circuit, which the next DownloadCircuits
        /// fetch resets to -1.
        /// </summary>
        public void DownloadResourcesForCircuitInBackground(string circuitId)
        {
            var circuit = Circuit.Find(circuitId);

            // Only the parent folder of the resources zip is created here; the download manager
            // writes straight to these file URIs.
            var resourcesZipPath = Circuit.GetResourcesDownloadZipPath(circuitId);
            var tilesZipPath = Circuit.GetTilesDownloadZipPath(circuitId);
            Directory.CreateDirectory(Path.GetDirectoryName(resourcesZipPath));

            // Build up resources download URL
            var uri = new Uri(string.Format("{0}{1}/{2}/resources_zip", BaseAddress, CircuitsResource, circuitId));

            // Relies on AndroidContext.SharedContext being set before this call, since both the
            // service lookup and the notification title go through it.
            var downloadManager = (DownloadManager)AndroidContext.SharedContext.GetSystemService(Context.DownloadService);

            var request = new DownloadManager.Request(Android.Net.Uri.Parse(uri.ToString()));
            request.SetVisibleInDownloadsUi(false);

            // The resources job shows a notification when it completes, while the tiles job
            // further down is hidden.
            request.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);

            request.SetTitle(AndroidContext.SharedContext.GetString(Resource.String.app_name));
            request.SetDescription(circuit.Title);
            // This header uses the i18n preferred language rather than the AcceptLanguage property
            // used by the other requests, and the tiles request gets no Accept-Language at all.
            request.AddRequestHeader("Accept-Language", i18nNet.i18n.PreferredLanguage);
            request.SetAllowedNetworkTypes(DownloadNetwork.Wifi | DownloadNetwork.Mobile);
            request.SetDestinationUri(Android.Net.Uri.Parse("file://" + resourcesZipPath));

            foreach(var header in DefaultHeaders)
                request.AddRequestHeader(header.Key, header.Value);

            // Enqueue returns the download manager's job id, which is kept on the circuit so the
            // finished file can be matched to it later.
            var dlResourcesTask = downloadManager.Enqueue(request);

            circuit.AndroidZipDownloadId = dlResourcesTask;

            // Only circuits flagged with tiles get a second job, fetched from BaseAddress +
            // "/Data/Tiles/" + id + ".zip".
            if(circuit.HasTiles)
            {
                var dlTilesUri = new Uri(string.Format("{0}{1}{2}", BaseAddress, CircuitsTiles, circuitId + ".zip"));
                var dlTilesRequest = new DownloadManager.Request(Android.Net.Uri.Parse(dlTilesUri.ToString()));

                dlTilesRequest.SetVisibleInDownloadsUi(false);

                dlTilesRequest.SetNotificationVisibility(DownloadVisibility.Hidden);
                dlTilesRequest.SetAllowedNetworkTypes(DownloadNetwork.Wifi | DownloadNetwork.Mobile);

                dlTilesRequest.SetDestinationUri(Android.Net.Uri.Parse("file://" + tilesZipPath));

                foreach(var header in DefaultHeaders)
                    dlTilesRequest.AddRequestHeader(header.Key, header.Value);

                var dlTilesTask = downloadManager.Enqueue(dlTilesRequest);

                circuit.AndroidTilesDownloadId = dlTilesTask;
            }

            // Saving persists both job ids, so they outlive this process.
            circuit.Save();

            // The view model is optional; if the service or the view model is missing, only the
            // database record reflects the queued download.
            var circuitVM = DI.GetService<ICircuitsViewModels>()?.GetViewModelWithId(circuit.Id);
            if (circuitVM != null)
                circuitVM.IsDownloadingResources = true;
        }

        public IObservable<CVWebClientProgressInformation> DownloadTilesForCircuit(string circuitId, bool inBackground = false, CancellationToken ct = default(CancellationToken))
        {
            Assert.ThrowIfNull(circuitId, "circuitId");
            // Throws if the circuit is unknown to the local store, even though the title is not
            // used afterwards.
            var title = Circuit.Find(circuitId).Title;

            // Build up resources download URL
            var uri = new Uri(string.Format("{0}{1}{2}", BaseAddress, CircuitsTiles, circuitId + ".zip"));

            // Let's go !
            CVLog.Debug("Downloading : {0}", uri);

            // The last argument sends the unzipped tiles to the circuit's tiles directory instead
            // of the shared cache folder. For circuit id "42" the archive is BaseAddress +
            // "/Data/Tiles/42.zip".
            return DownloadAndUnzipResources(
                uri,
                "circuit_tiles_loading_description".Translate(),
                "all_tiles_successfully_loaded".Translate(),
                "circuit_tiles_unzipping_description".Translate(),
                TimeSpan.FromSeconds(4),
                ct,
                inBackground,
                Circuit.GetTilesDirectory(circuitId)
            )
            .Do(_ => {}, ex => { return; }, () => { return; });

        }

        /// <summary>
        /// Builds the URL by plain concatenation, so stepId "7" yields BaseAddress +
        /// "/web/steps/7".
        /// </summary>
        public string SharingUrlForStep(string stepId)
        {
            Assert.ThrowIfNull(stepId, "stepId");
            return string.Format("{0}{1}{2}", BaseAddress, StepSharingResource, stepId);
        }

        /// <summary>
        /// Each download progress item becomes a tuple whose KmlFile is null until the success
        /// item, when the file is parsed.
        /// </summary>
        public IObservable<Tuple<KmlFile, CVWebClientProgressInformation>> DownloadKmlForCircuit(string circuitId, bool inBackground = false, CancellationToken ct = default(CancellationToken))
        {
            var circuit = Circuit.Find(circuitId);
            var kmlUri = new Uri(circuit.KmlUrl);

            // The file is saved under the cache path derived from the KML URL, so repeated
            // downloads of the same circuit overwrite one file.
            var kmlFilePath = CVCache.SharedCache.CachePathForUrl(circuit.KmlUrl);

            return _webClient
                .DownloadFile(kmlUri, kmlFilePath, ct, "GET", inBackground)
                .Select((progress) => 
                {
                    var kml = default(KmlFile);

                    // A successful item is parsed from the path reported by the progress item; an
                    // item that finished with an error removes the file and ends the stream with
                    // that error.
                    if(progress.IsSuccess)
                    {
                        using(var f = new FileStream(progress.DownloadedFilePath, FileMode.Open))
                        {
                            try {
                                // A parse failure deletes the downloaded file so a bad copy is not
                                // kept in the cache, then raises a human-readable error, which the
                                // Select turns into OnError.
                                kml = KmlFile.Load(f);
                            } catch (Exception ex) {
                                File.Delete(progress.DownloadedFilePath);
                                throw new CVHumanException(ex) {
                                    LocalizedDescription = ErrorMessages.KmlFileLoadErrorKey.Translate()
                                };
                            }
                        }
                    } else if(progress.IsFinish && progress.Error != null) {
                        // The Exists check is needed because a download that fails early may never
                        // have created the file.
                        if(File.Exists(kmlFilePath))
                            File.Delete(kmlFilePath);

                        throw progress.Error;
                    }

                    // The cast gives every emitted tuple the same base progress type, whether the
                    // item came from a download or not.
                    return Tuple.Create(kml, (CVWebClientProgressInformation)progress);
                });
        }

        /// <summary>
        /// Emits cumulative progress. Each underlying fetch emits a single value mapped to 0.5, and
        /// Scan adds them up, so subscribers see 0.5 after the circuits and 1.0 after the tags.
        /// </summary>
        public IObservable<float> LoadAllData(CancellationToken ct = default(CancellationToken))
        {
            return Observable.Create<float>((obs) => {
                // The negative refresh delay skips the local cache check in DownloadCircuits.
                var circuitsLoad =
                    GetCircuits(ct: ct, refreshDelay : TimeSpan.FromSeconds(-1))
                    .Select(_ => 0.5f);
                // Passing a null category makes GetTags replace all stored tags, markers and
                // locations.
                var tagsLoad =
                    GetTags(null, ct: ct, includeCircuitTotems: false)
                    .Select(_ => 0.5f);

                // Concat subscribes to the tags fetch only after the circuits fetch completes, so
                // the two requests run one after the other; an error in the first stops the
                // second.
                return Observable.Concat<float>(circuitsLoad, tagsLoad)
                    .Scan(0f, (acc, cur) => acc + cur)
                    .Subscribe(obs);
            })
            .Publish()
            .RefCount();
        }

        public IObservable<IEnumerable<Circuit>> GetCircuits(TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), TimeSpan refreshDelay = default(TimeSpan))
        {
            return DownloadCircuits(null, timeout, ct, refreshDelay);
        }

        /// <summary>
        /// Emits the first circuit of the result. ElementAt(0) throws if the sequence is empty or
        /// null, and that exception reaches the subscriber as an error.
        /// </summary>
        public IObservable<Circuit> GetById(string circuitId, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), TimeSpan refreshDelay = default(TimeSpan))
        {
            return DownloadCircuits(circuitId, timeout, ct, refreshDelay)
                .Select((circuits) => circuits.ElementAt(0));
        }

        /// <summary>
        /// A null circuitId fetches and replaces the whole data set, while a given id fetches and
        /// replaces only that circuit's rows.
        /// </summary>
        IObservable<IEnumerable<Circuit>> DownloadCircuits(string circuitId = null, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), TimeSpan refreshDelay = default(TimeSpan))
        {
            // The closure writes the resolved timeout and refresh delay back into the captured
            // parameters, so later runs of the same observable reuse those resolved values.
            Func<IEnumerable<Circuit>> work = () => {
                if(timeout == default(TimeSpan))
                    timeout = Timeout;

                ct.ThrowIfCancellationRequested();

                if (refreshDelay == default(TimeSpan)) 
                    refreshDelay = CVUserPreferences.Instance.GetRefreshDelay ();
                
                // For example, with a 10 minute delay and a last update 4 minutes ago, 4 is less
                // than 10, so stored circuits are returned without a request.
                var now = DateTime.Now;
                var cicuitLastUpdateTime = CVUserPreferences.Instance.GetCircuitLastUpdateTime();

                // Inside the refresh window no request is made and the local circuits are
                // returned, unless the requested circuit is not stored yet. LoadAllData passes -1 s, which makes this test always false and forces
                // a network fetch. A zero delay means "use the user preference" instead.
                if (now - cicuitLastUpdateTime < refreshDelay) {
                    var local = circuitId != null ? Circuit.Where(c => c.Id == circuitId).ToList() : Circuit.All().ToList();
                    if (circuitId == null || local.Count > 0)
                        return local;
                }

                // The path is set on the builder, so BaseAddress supplies only scheme, host and
                // port; any path it carries is replaced.
                var uriBuilder = new UriBuilder(BaseAddress);
                uriBuilder.Path = CircuitsResource;

                if(circuitId != null)
                    uriBuilder.Path = uriBuilder.Path + "/" + circuitId;

                // When the setting is on, beta circuits are requested with the query
                // include_beta=true.
                if (CVAppSettings.Circuit.IncludeBeta) {
                    uriBuilder.Query  = "include_beta=true";
                }

                var circuits = default(List<Circuit>);


                // Blocking on .Result is acceptable here because this work already runs on the
                // task pool scheduler.
                var httpResponse = _net.GetAsync (uriBuilder.ToString() , ct, (req) => {
                    SetupHeaders (req);
                }, timeout).Result;

                ct.ThrowIfCancellationRequested();

                // Local user progress is captured before any rows are deleted, so unlocked steps,
                // seen or correctly answered actions, cached circuits and current steps can be
                // reapplied to the fresh server data.
                var unlockedStepsIds = Step.Where(step => step.Locked == false).Select(step => step.Id).ToArray();
                var seenGameActionsIds = GameAction.Where(action => action.Seen == true).Select(action => action.Id).ToArray();
                var answeredCorrectlyGameActionsIds = GameAction.Where(action => action.AnsweredCorrectly == true).Select(action => action.Id).ToArray();
                var circuitCachedIds = Circuit.Where(circuit => circuit.Cached == true).Select(circuit => circuit.Id).ToArray();

                var currentStepForCircuit = new Dictionary<string, string>();
                Circuit.All().ToList().ForEach(c => {
                    currentStepForCircuit.Add(c.Id, c.CurrentStepId);
                });

                // On a non-success status nothing is deleted or saved, no error is raised, and the
                // method returns null.
                if (httpResponse.IsSuccessStatusCode) {

                    var contentText = httpResponse.Content.ReadAsStringAsync ().Result;

                    ct.ThrowIfCancellationRequested();

                    // Each section of the response is handled on its own below; a null section
                    // leaves the matching stored rows unchanged.
                    var responseContent = JsonConvert.DeserializeObject<CircuitResponse> (contentText);

                    circuits = responseContent.Circuits;
                    var steps = responseContent.Steps;
                    var actions = responseContent.Actions;
                    var markers = responseContent.Markers;
                    var locations = responseContent.Locations;
                    var folders = responseContent.Folders;

                  

                    ct.ThrowIfCancellationRequested();

                    // Save tags
                    if (circuits != null) {
                        // Circuits are replaced wholesale, or only the requested one when a single
                        // circuit was fetched. The current step and the cached flag
                        // come from the snapshot above. Android download ids reset to -1 because
                        // any pending download manager job belonged to the old rows.
                        if (circuitId == null)
                            Circuit.DeleteAll();
                        else
                            Circuit.DeleteWhere(c => c.Id == circuitId);
                        // Circuits not present locally before the fetch get a null current step
                        // and Cached false.
                        circuits.ForEach(c => {
                            c.CurrentStepId = currentStepForCircuit.ContainsKey(c.Id) ? currentStepForCircuit[c.Id] : null;
                            c.Cached = circuitCachedIds.Contains(c.Id);
                            c.AndroidTilesDownloadId = -1;
                            c.AndroidZipDownloadId = -1;

                        });
                        Circuit.InsertAll(circuits);
                    }

                    // Steps are locked only in circuits whose LockSteps flag is set.
                    if (steps != null) {
                        circuits.Where(c => c.LockSteps).ForEach(c => {
                            steps.Where(s => s.CircuitId == c.Id).ForEach(s => {
                                if (markers != null && locations != null) {
                                    var stepLocation = locations.FirstOrDefault(loc => loc.StepsIds.Contains(s.Id));
                                    if (stepLocation != null && markers.Any(marker => marker.LocationId == stepLocation.Id))
                                        s.HasMarkers = true;
                                    else
                                    {
                                        s.HasMarkers = false;
                                    }
                                        
                                }
                                // In those circuits every step except guidance steps starts
                                // locked, and HasMarkers is true when the step's location has at
                                // least one marker. HasMarkers is recomputed only when both
                                // markers and locations were returned.
                                s.Locked = s.Type != StepType.Guidance;
                            });     
                        });
                        // Steps the user had already unlocked stay unlocked after the refresh,
                        // whatever the server sent.
                        steps.Where(step => unlockedStepsIds.Contains(step.Id))
                             .ForEach(step => step.Locked = false);
                        if (circuitId == null)
                            Step.DeleteAll();
                        else
                            Step.DeleteWhere(s => s.CircuitId == circuitId);
                        Step.InsertAll(steps);
                    }

                    // Seen and correctly answered flags are only ever set back to true here, never
                    // cleared.
                    if (actions != null) {
                        actions.Where(action => seenGameActionsIds.Contains(action.Id))
                            .ForEach(action => action.Seen = true);
                        actions.Where(action => answeredCorrectlyGameActionsIds.Contains(action.Id))
                            .ForEach(action => action.AnsweredCorrectly = true);
                        // For a full refresh only actions not linked to an item are deleted; for
                        // one circuit the incoming action ids are deleted before reinsertion, so
                        // no duplicates are left.
                        if (circuitId == null)
                            GameAction.DeleteWhereNotLinkedToItem();
                        else {
                            var ids = actions.Select(a => a.Id).ToList();
                            GameAction.DeleteWhere(a => ids.Contains(a.Id));
                        }
                        GameAction.InsertAll(actions);
                    }

                    // Markers and locations follow the same pattern: replace everything on a full
                    // refresh, otherwise delete only the incoming ids before inserting them.
                    if (markers != null) {
                        if (circuitId == null)
                            Marker.DeleteAll();
                        else {
                            var ids = markers.Select(m => m.Id).ToList();
                            Marker.DeleteWhere(m => ids.Contains(m.Id));
                        }
                        Marker.InsertAll(markers);
                    }

                    if (locations != null) {
                        if (circuitId == null)
                            Location.DeleteAll();
                        else {
                            var ids = locations.Select(l => l.Id).ToList();
                            Location.DeleteWhere(l => ids.Contains(l.Id));
                        }
                        Location.InsertAll(locations);
                    }

                    // Folders of a single circuit are matched by circuit id rather than by the
                    // incoming folder ids.
                    if (folders != null) {
                        if (circuitId == null)
                            EncyclopediaFolder.DeleteAll();
                        else
                            EncyclopediaFolder.DeleteWhere(f => f.CircuitId == circuitId);
                        EncyclopediaFolder.InsertAll(folders);
                    }

                     // The timestamp moves forward only after a successful response, which opens a
                     // new refresh window.
                     CVUserPreferences.Instance.SetCircuitLastUpdateTime(DateTime.Now);
                }

                return circuits;
            };

            // Defer postpones Observable.Start until the first subscription, and RefCount lets
            // concurrent subscribers share that run. A new subscription after completion runs the
            // work again.
            return Observable.Defer(() => Observable.Start(work, RxApp.TaskpoolScheduler))
                .Publish()
                .RefCount();
        }
        #region Tags

        /// <summary>
        /// A null category is treated as a full refresh that clears tags, markers, locations and
        /// unlinked actions before inserting; with a category nothing is deleted first.
        /// </summary>
        public IObservable<List<Tag>> GetTags(string category = null, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default (CancellationToken), bool includeCircuitTotems = false)
        {
	
            var work = new Func<List<Tag>> (() => {

                if (timeout == default(TimeSpan)) {
                    timeout = Timeout;
                }

                ct.ThrowIfCancellationRequested ();

                var uriBuilder = new UriBuilder (BaseAddress);
                var tags = default(List<Tag>);

                uriBuilder.Path = TagsResource;

                // For example, category "food" with includeCircuitTotems gives the query
                // category=food&include_circuit_totems=true, and no options give an empty query.
                var queryComponents = new List<string>();

                if(category != null)
                    queryComponents.Add("category=" + category);

                if(includeCircuitTotems)
                    queryComponents.Add("include_circuit_totems=true");

                uriBuilder.Query = string.Join("&", queryComponents);

                CVLog.Debug("[Tour] Start loading tags.");

                // Execute the request

                var watch = new Stopwatch();
                watch.Start();

                // Async web call
                var httpResponse = _net.GetAsync (uriBuilder.ToString () , ct, (req) => {
                    SetupHeaders (req);
                }, timeout).Result;

                CVLog.Debug("[Tour] Did receive HTTP response. ({0}ms)", watch.ElapsedMilliseconds);
                watch.Restart();

                ct.ThrowIfCancellationRequested();

                if (httpResponse.IsSuccessStatusCode) {

                    CVLog.Debug("[Tour] Start reading response stream.");

                    var contentText = httpResponse.Content.ReadAsStringAsync ().Result;

                    CVLog.Debug("[Tour] Did read response stream. ({0}ms)", watch.ElapsedMilliseconds);
                    watch.Restart();

                    ct.ThrowIfCancellationRequested();

                    CVLog.Debug("[Tour] Start parsing JSON.");
                    var responseContent = JsonConvert.DeserializeObject<TagsResponse> (contentText);

                    tags = responseContent.Tags;
                    List<GameAction> actions = responseContent.Actions; 
                    var markers = responseContent.Markers;
                    var locations = responseContent.Locations;
                    CVLog.Debug("[Tour] Did parse {0} tags and {2} actions. ({1}ms)", tags.Count, watch.ElapsedMilliseconds, actions.Count);

                    ct.ThrowIfCancellationRequested();

                    CVLog.Debug("[Tour] Computing list of favourited tags...");
                    // Favourite flags exist only locally, so they are read from the stored tags
                    // before any deletion and copied onto matching incoming tags.
                    var favouritedTagIDs = Tag.FavouritedTags().Select(t => t.Id).ToArray();
                    tags.Where(t => favouritedTagIDs.Contains(t.Id)).ForEach(t => t.Favourited = true);

                    // Clean up old tags
                    CVLog.Debug("[Tour] Start deleting old tags.");
                    watch.Restart();

                    if(category == null)
                    {
                        Tag.DeleteAll();
                        GameAction.DeleteWhereNotLinkedToItem();
                        Marker.DeleteAll();
                        Location.DeleteAll();
                    }

                    CVLog.Debug("[Tour] Did delete old tags. ({0}ms)", watch.ElapsedMilliseconds);

                    // Save tags
                    watch.Restart();
                    CVLog.Debug("[Tour] Start saving {0} tags.", tags.Count);

                    // An insert failure is logged and swallowed, so the subscriber still receives
                    // the parsed tags even if some were not saved.
                    try 
                    {
                        if (tags != null)
                            Tag.InsertAll(tags);

                        if (actions != null)
                            GameAction.InsertAll(responseContent.Actions);

                        if (markers != null)
                            Marker.InsertAll(markers);

                        if (locations != null)
                            Location.InsertAll(locations);
                        
                    } catch (Exception ex) {
                        CVLog.Critical(ex);
                        CVLog.Critical(ex.Message);
                    }

                    CVLog.Debug("[Tour] Did save {0} tags. ({1}ms)", tags.Count, watch.ElapsedMilliseconds);

                } else {
                    // On a non-success status this throws HttpRequestException, which reaches the
                    // subscriber as OnError.
                    httpResponse.EnsureSuccessStatusCode ();
                }

                watch.Stop();

                return tags;
			});

            return Observable.Defer (() => Observable.Start (work, RxApp.TaskpoolScheduler))
            .Publish ()
            .RefCount ();
		}

        /// <summary>
        /// Fetches one tag by physical id and technology type. For id 1234 and a type whose numeric
        /// value is 2, the path is /api/v3/totems/1234 with query type=2.
        /// </summary>
        public IObservable<Tag> GetTag (int physicalId, TechnologyType type, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default (CancellationToken))
		{
            var work = new Func<Tag> (() => {

                if (timeout == default(TimeSpan)) {
                    timeout = Timeout;
                }

                ct.ThrowIfCancellationRequested ();

                var uriBuilder = new UriBuilder (BaseAddress);
                var tag = default(Tag);

                uriBuilder.Path = "/api/v3/totems/" + physicalId;
                uriBuilder.Query = "type=" + (int) type;    

                var httpResponse = _net.GetAsync (uriBuilder.ToString () , ct, (req) => {
                    SetupHeaders (req);
                }, timeout).Result;

                ct.ThrowIfCancellationRequested();

                if (httpResponse.IsSuccessStatusCode) {

                    var contentText = httpResponse.Content.ReadAsStringAsync ().Result;

                    ct.ThrowIfCancellationRequested();

                    var responseContent = JsonConvert.DeserializeObject<TagResponse> (contentText);

                    tag = responseContent.Tag;

                    // The tag's stored row, its actions and markers whose location id equals the
                    // tag id are removed before the fresh copies are saved.
                    Tag.DeleteWhere(t => t.Id == tag.Id);
                    GameAction.DeleteWhere(a => a.TotemId == tag.Id);
                    Marker.DeleteWhere(m => m.LocationId == tag.Id);

                    ct.ThrowIfCancellationRequested();

                    // The tag is saved on its own, while its actions and markers are bulk inserted
                    // only when the response includes them.
                    if (tag != null)
                        tag.Save();

                    if (responseContent.Actions != null)
                        GameAction.InsertAll(responseContent.Actions);

                    if (responseContent.Markers != null)
                        Marker.InsertAll(responseContent.Markers);
                    
                } else {
                    httpResponse.EnsureSuccessStatusCode ();
                }

                return tag;
            });

            // Shared and deferred in the same way as the other fetches, so each new connection
            // sends a new request.
            return Observable.Defer (() => Observable.Start (work, RxApp.TaskpoolScheduler))
            .Publish ()
            .RefCount ();
		}

        #endregion

        /// <summary>
        /// Called from the network client's request callback before each GET is sent.
        /// </summary>
        void SetupHeaders (HttpRequestMessage req)
		{
            // AcceptLanguage
            req.Headers.AcceptLanguage.Clear();
            if (!string.IsNullOrWhiteSpace (AcceptLanguage))
            {
                req.Headers.AcceptLanguage.ParseAdd(AcceptLanguage);
            }

            // Adds a header whose name and value are both the current device platform string.
            req.Headers.Add(DeviceType.CurrentDevicePlateform, DeviceType.CurrentDevicePlateform);

            // Default headers go through TryAddWithoutValidation on both request and content
            // headers; it returns false instead of throwing when a header does not belong to that
            // collection.
            foreach (var kvPair in DefaultHeaders) {
                if(req.Headers != null)
                    req.Headers.TryAddWithoutValidation(kvPair.Key.ToString(), kvPair.Value.ToString());
                if(req.Content != null && req.Content.Headers != null)
                    req.Content.Headers.TryAddWithoutValidation(kvPair.Key.ToString(), kvPair.Value.ToString());
            }
		}

        /// <summary>
        /// Downloads an archive to a unique temporary zip, then expands it and moves its contents
        /// into destDir, or into the shared cache folder when destDir is null. Download and unzip
        /// progress are reported as one stream of progress items.
        /// </summary>
        IObservable<CVWebClientProgressInformation> DownloadAndUnzipResources(Uri uri, string loadingStatus, string successStatus, string unzipStatus, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), bool inBackground = false, string destDir = null)
        {
            if(timeout == default(TimeSpan))
                timeout = Timeout;

            // Build up zip file path
            var zipPath = Path.Combine(MobileDirectory.AppTemporaryDirectory, Guid.NewGuid().ToString() + ".zip");
            // The GUID file name keeps concurrent downloads from sharing a zip path or an unzip
            // folder.
            var zipDirPath = Path.GetDirectoryName(zipPath);

            if(!Directory.Exists(zipDirPath))
                Directory.CreateDirectory(zipDirPath);

            // These settings live on the shared web client and are overwritten by the next archive
            // download.
            _webClient.DownloadProgressStatusText = loadingStatus;
            _webClient.SetAdditionnalHttpHeaders(DefaultHeaders);

            // Device type and Accept-Language are passed in a second call after the default
            // headers.
            var headers = new Dictionary<string,string>();
            headers.Add("X-Device-Type", DeviceType.CurrentDeviceType);
            headers.Add("Accept-Language", AcceptLanguage);

            _webClient.SetAdditionnalHttpHeaders(headers);

            // Items that arrive before the download finishes pass through unchanged; the finishing
            // item is replaced by the whole unzip sequence.
            return _webClient
                .DownloadFile(uri, zipPath, ct, "GET", false)
                // When file has been dowloaded, unzip it !
                .SelectMany((CVWebClientDownloadProgressInformation dlProgress) => {

                    // Download is not finish yet
                    if(dlProgress.IsFinish == false)
                        return Observable.Return(dlProgress);

                    // Build up unzip destination directory
                    var unzipDirPath = Path.Combine(zipDirPath, Path.GetFileNameWithoutExtension(zipPath));

                    // If directory already exists
                    if(Directory.Exists(unzipDirPath))
                        Directory.Delete(unzipDirPath, true);

                    // The unzip folder sits next to the zip, named after it without the extension.
                    return CVZipHelper
                        .UnzipAsync(zipPath, unzipDirPath, ct) // Expand downloaded file
                        .Select((unzipProgress) => {

                            if(unzipProgress.IsFinish)
                            {
                                // Contents are moved only after unzipping finishes, so a failed
                                // unzip never touches the destination.
                                var dest = destDir ?? CVCache.SharedCache.CachePath;

                                CVLog.Debug("Move "+unzipDirPath+" to "+dest); 

                                // Runs inside the Select, so a move failure reaches the subscriber
                                // as an error and triggers the cleanup below.
                                CopyDirectoryRecursively(unzipDirPath, dest);

                                return new CVWebClientDownloadProgressInformation {
                                    IsFinish = true,
                                    StatusLocalizedDescription = successStatus,
                                };

                            }
                            else
                            {
                                // Unzip progress is reported in files rather than bytes, so 3 of
                                // 10 files unzipped shows as 3 of 10 written.
                                return new CVWebClientDownloadProgressInformation {
                                    IsFinish = false,
                                    StatusLocalizedDescription = unzipStatus,
                                    TotalBytesWritten = unzipProgress.UnzippedFiles,
                                    TotalBytesExpectedToWrite = unzipProgress.NumberOfFiles
                                };
                            }
                        })
                        // Update te progress information finish property
                        .StartWith(new [] {
                            new CVWebClientDownloadProgressInformation {
                                // Emitted right away so the status switches to unzipping before
                                // the first file is expanded.
                                IsFinish = false,
                                StatusLocalizedDescription = unzipStatus,
                            }
                        })
                        .Do((_) => {}, (ex) => { 
                            // Clean up
                            File.Delete(zipPath);
                            // Both terminal paths remove the temporary zip and the unzip folder,
                            // which is empty after a successful move.
                            Directory.Delete(unzipDirPath, true); 
                        }, () => {
                            // Clean up
                            File.Delete(zipPath); 
                            Directory.Delete(unzipDirPath, true); 
                        });
                });
        }

        /// <summary>
        /// Moves rather than copies: every file leaves the source tree, and source folders are left
        /// empty for the caller to delete.
        /// </summary>
        void CopyDirectoryRecursively(string src, string dest)
        {
            Directory.GetFiles(src).ForEach((path) => {
                var destPath = Path.Combine(dest, Path.GetFileName(path));
                // File.Move fails if the target exists, so an existing file is deleted first,
                // which means newer archive contents always win.
                if(File.Exists(destPath))
                    File.Delete(destPath);
                if (!Directory.Exists(Path.GetDirectoryName(destPath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(destPath));
                // The destination folder is created on demand, so subfolders appear only when they
                // hold at least one file.
                File.Move(path, destPath);
            });
            // Recurses into each subfolder, keeping its name under the destination so the
            // archive's layout is reproduced.
            foreach (string directory in Directory.GetDirectories(src))
            {
                string dirName = new System.IO.DirectoryInfo(directory).Name;
                CopyDirectoryRecursively(directory, Path.Combine(dest, dirName));
            }
        }

    }
}
