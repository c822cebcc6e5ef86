/*
 * Replaces the local circuit data with the server's copy, throttled by the refresh delay, while
 * carrying over progress that exists only on the device. Before the tables are cleared, it takes a
 * snapshot of unlocked step ids, seen and correctly answered game action ids, cached circuit ids
 * and each circuit's current step. That snapshot is written back onto the downloaded objects
 * before insertion. Each table is replaced only when the response carries that list. The
 * last-update time is recorded only after a successful response, so a failed status makes the next
 * call try again.
 */
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Mirivan.Mobile.eCommunity
{
    public static class CircuitBusiness
    {
        public class Customize
        {
            /// <summary>
            /// Optional hook run on the deserialized response before anything is stored, so it can
            /// change circuits, steps or other lists first.
            /// </summary>
            public static Action<CircuitResponse> CustomizeCircuitsAfterDownload;
        }

        /// <summary>
        /// Runs only when the app is set to load circuits on the splash screen. A download failure
        /// is swallowed when circuits are already stored and rethrown when none are.
        /// </summary>
        public async static Task DownloadCircuitsIfNeedeed()
        {
            if (CVAppSettings.App.ShouldLoadCircuitsOnSplashscreen)
            {
                bool hasCircuits = ActiveRecord.Mobile.ActiveModel<Circuit>.Count() > 0;
                try
                {
                    await DownloadCircuits();
                }
                catch(Exception)
                {
                    if (!hasCircuits) {
                        throw;
                    }
                }
            }
        }

        public async static Task DownloadCircuits()
        {
			var refreshDelay = CVUserPreferences.Instance.GetRefreshDelay();
			var now = DateTime.Now;
            var lastUpdateTime = CVUserPreferences.Instance.GetCircuitLastUpdateTime();

            // Strictly greater than the delay; the default last-update time is DateTime.MinValue,
            // so a first run always downloads.
            if (now - lastUpdateTime > refreshDelay)
            {
				var circuits = default(List<Circuit>);
                var response = await CircuitClient.DownloadCircuits();

                // These snapshots are taken before the tables are cleared below, because the
                // downloaded objects don't carry the device's progress flags.
                var unlockedStepsIds = ActiveRecord.Mobile.ActiveModel<Step>.Where(step => step.Locked == false).Select(step => step.Id).ToArray();
                var seenGameActionsIds = ActiveRecord.Mobile.ActiveModel<GameAction>.Where(action => action.Seen == true).Select(action => action.Id).ToArray();
                var answeredCorrectlyGameActionsIds = ActiveRecord.Mobile.ActiveModel<GameAction>.Where(action => action.AnsweredCorrectly == true).Select(action => action.Id).ToArray();
                var circuitCachedIds = ActiveRecord.Mobile.ActiveModel<Circuit>.Where(circuit => circuit.Cached == true).Select(circuit => circuit.Id).ToArray();

                System.Collections.Generic.Dictionary<string,string> currentStepForCircuit = new System.Collections.Generic.Dictionary<string,string>();

                // Dictionary.Add throws on a duplicate key, so this step needs unique stored
                // circuit ids.
                ActiveRecord.Mobile.ActiveModel<Circuit>.All().ToList().ForEach(c => {
                    currentStepForCircuit.Add(c.Id, c.CurrentStepId);
                });

                if (response.IsSuccessStatusCode)
				{
                    var circuitResponse = JsonConvert.DeserializeObject<CircuitResponse>(response.ContentAsString());
                    CircuitBusiness.Customize.CustomizeCircuitsAfterDownload?.Invoke(circuitResponse);
					circuits = circuitResponse.Circuits;
					var steps = circuitResponse.Steps;
					var gameActions = circuitResponse.Actions;
					var markers = circuitResponse.Markers;
					var locations = circuitResponse.Locations;
					var encyclopediaFolders = circuitResponse.Folders;

					if (circuits != null)
					{
						ActiveRecord.Mobile.ActiveModel<Circuit>.DeleteAll();
                        circuits.ForEach(c => {
                            // Circuits new on the server get no current step and are marked as not
                            // cached.
                            c.CurrentStepId = currentStepForCircuit.ContainsKey(c.Id) ? currentStepForCircuit[c.Id] : null;
                            c.Cached = circuitCachedIds.Contains(c.Id);
                            // -1 resets the Android download ids for every inserted circuit,
                            // whether or not it existed before.
                            c.AndroidTilesDownloadId = -1;
                            c.AndroidZipDownloadId = -1;
                        });
                        ActiveRecord.Mobile.ActiveModel<Circuit>.InsertAll(circuits);
					}

					if (steps != null)
					{
						(circuits ?? ActiveRecord.Mobile.ActiveModel<Circuit>.All().ToList()).Where(c => c.LockSteps).ForEach(c => {

							steps.Where(s => s.CircuitId == c.Id).ForEach(s => {
								if (markers != null && locations != null)
								{
									// A step has markers when the first location listing it has at
									// least one marker with that location's id. HasMarkers is left
									// untouched when markers or locations are missing from the
									// response.
									var stepLocation = locations.FirstOrDefault(loc => loc.StepsIds.Contains(s.Id));

									if (stepLocation != null && markers.Any(marker => marker.LocationId == stepLocation.Id))
									{
										s.HasMarkers = true;
									}
									else
									{
										s.HasMarkers = false;
									}
								}

								// In lock-step circuits every step except Guidance starts locked;
								// other circuits keep the server's Locked value.
								s.Locked = (s.Type != StepType.Guidance);
							});
						});

						// Runs after the locking pass so steps the user had already unlocked stay
						// unlocked, whichever circuit they belong to.
						steps.Where(step => unlockedStepsIds.Contains(step.Id)).ForEach(step => {
							step.Locked = false;
						});

						ActiveRecord.Mobile.ActiveModel<Step>.DeleteAll();
						ActiveRecord.Mobile.ActiveModel<Step>.InsertAll(steps);
					}

					if (gameActions != null)
					{
						gameActions.Where(action => seenGameActionsIds.Contains(action.Id)).ForEach(action => {
							action.Seen = true;
						});

                        gameActions.Where(action => answeredCorrectlyGameActionsIds.Contains(action.Id)).ForEach(action => {
                            action.AnsweredCorrectly = true;
                        });

						// Game actions are not cleared with DeleteAll as the other tables are;
						// they go through GameAction.DeleteWhereNotLinkedToItem before insertion.
						GameAction.DeleteWhereNotLinkedToItem();
						ActiveRecord.Mobile.ActiveModel<GameAction>.InsertAll(gameActions);
					}

					if (markers != null)
					{
						ActiveRecord.Mobile.ActiveModel<Marker>.DeleteAll();
						ActiveRecord.Mobile.ActiveModel<Marker>.InsertAll(markers);
					}

					if (locations != null)
					{
						ActiveRecord.Mobile.ActiveModel<Location>.DeleteAll();
						ActiveRecord.Mobile.ActiveModel<Location>.InsertAll(locations);
					}

					if (encyclopediaFolders != null)
					{
						ActiveRecord.Mobile.ActiveModel<EncyclopediaFolder>.DeleteAll();
						ActiveRecord.Mobile.ActiveModel<EncyclopediaFolder>.InsertAll(encyclopediaFolders);
					}

					CVUserPreferences.Instance.SetCircuitLastUpdateTime(DateTime.Now);
				}
			}
        }
    }
}
