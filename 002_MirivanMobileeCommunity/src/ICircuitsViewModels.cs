using System;
using System.Collections.Generic;
using System.Threading;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Repository of circuit view models, kept so screens share one instance per circuit.
	/// </summary>
	public interface ICircuitsViewModels : IRepository<CircuitViewModel>
	{
		/// <summary>
		/// Default timeout and refresh delay are zero spans, so the implementation decides what a
		/// zero value means.
		/// </summary>
		IObservable<IEnumerable<CircuitViewModel>> GetAll (TimeSpan timeout = default(TimeSpan), 
		                                                   CancellationToken ct = default(CancellationToken),
		                                                   TimeSpan refreshDelay = default(TimeSpan));

		/// <summary>
		/// Gets the view model with identifier. If not existing, create one
		/// </summary>
		/// <returns>The view model with identifier.</returns>
		/// <param name="circuitId">Circuit identifier.</param>
		/// <param name="forceReload">If set to <c>true</c>, the view model will be reloaded even if it already exists.</param>
		CircuitViewModel GetViewModelWithId (string circuitId, bool forceReload = false);

		/// <summary>
		/// Returns a reactive list so bound views update as circuits are added or removed.
		/// </summary>
		ReactiveList<CircuitViewModel> GetAllCircuits ();

		/// <summary>
		/// Drops cached view models; later lookups rebuild them.
		/// </summary>
		void Clear ();
	}
}
