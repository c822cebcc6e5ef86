/*
 * Tour client contract combining the tag, circuit and header members with incident reports and
 * circuit downloads of resources, tiles and KML. Most calls return observables, with inBackground
 * false and a token that never cancels by default.
 */
using System;
using System.Threading;
using SharpKml.Base;
using SharpKml.Engine;
using Mirivan.Mobile.Toolkit;
using System.Net.Http.Headers;

namespace Mirivan.Mobile.eCommunity
{
	public interface ITourClient : IRFIDClient, IGamesClient, IHttpConfigurableHeaders
	{
		IObservable<CVWebClientProgressInformation> ReportIncident (Incident incident, bool inBackground = false, CancellationToken ct = default(CancellationToken));

		IObservable<CVWebClientProgressInformation> DownloadResourcesForCircuit (string circuitId, bool inBackground = false, CancellationToken ct = default(CancellationToken));

		/// <summary>
		/// Returns void, so a caller gets no progress or error to observe.
		/// </summary>
		void DownloadResourcesForCircuitInBackground (string circuitId);

		IObservable<CVWebClientProgressInformation> DownloadTilesForCircuit (string circuitId, bool inBackground = false, CancellationToken ct = default(CancellationToken));

		IObservable<Tuple<KmlFile, CVWebClientProgressInformation>> DownloadKmlForCircuit (string circuitId, bool inBackground=false, CancellationToken ct= default(CancellationToken));

		/// <summary>
		/// Builds a sharing URL string for a step id synchronously.
		/// </summary>
		string SharingUrlForStep (string stepId);

		/// <summary>
		/// This LoadAllData takes only a token and reports float values.
		/// </summary>
		IObservable<float> LoadAllData (CancellationToken ct= default(CancellationToken));
	}
}
