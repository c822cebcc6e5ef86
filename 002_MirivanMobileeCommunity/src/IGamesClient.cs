using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Security.Policy;
using Newtonsoft.Json;
using System.Net.Http;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Game client for circuits.
	/// </summary>
	public interface IGamesClient
	{
		/// <summary>
		/// Setting the base address is deprecated; do not rely on it.
		/// </summary>
		[Obsolete("Will be remove soon.")]
		string BaseAddress { get; set; }

		/// <summary>
		/// Gets the circuits as an observable.
		/// </summary>
		/// <returns>The circuits observable.</returns>
		/// <param name="timeout">Request timeout.</param>
		/// <param name="ct">Request cancellation token.</param>
		/// <param name="refreshDelay">Duration after wich the request will be send to the web server.</param>
		IObservable<IEnumerable<Circuit>> GetCircuits (TimeSpan timeout = default (TimeSpan), 
		                                               CancellationToken ct = default (CancellationToken),
		                                               TimeSpan refreshDelay = default(TimeSpan));

		/// <summary>
		/// Gets a circuit by its id.
		/// </summary>
		/// <returns>The circuit observable.</returns>
		/// <param name="circuitId">A circuit id.</param>
		/// <param name="timeout">Request timeout.</param>
		/// <param name="ct">Request cancellation token.</param>
		/// <param name="refreshDelay">Duration after wich the request will be send to the web server.</param>
		IObservable<Circuit> GetById (string circuitId, 
		                              TimeSpan timeout = default (TimeSpan), 
		                              CancellationToken ct = default (CancellationToken), 
		                              TimeSpan refreshDelay = default(TimeSpan));
	}
}
