/*
 * Keeps one shared reactive list of circuit view models in step with the tour client. GetAll
 * fetches circuits and, on any error, falls back to the first 20 stored circuits from
 * Circuit.All(0, 20). Each circuit is mapped through GetViewModelWithId and passed through the
 * optional static filter. Then, under _lock, the reactive list's contents and the latest snapshot
 * are replaced together. Nothing is fetched until the observable returned by GetAll is subscribed.
 */
using System;
using ReactiveUI;
using System.Collections.Generic;
using System.Linq;
using Mirivan.Mobile.Toolkit;
using System.Reactive.Linq;
using ActiveRecord.Mobile;

namespace Mirivan.Mobile.eCommunity.Domain.Circuits
{
	public class CircuitsViewModels: ICircuitsViewModels, IRepository<CircuitViewModel>
    {
		/// <summary>
		/// Guards _latestViewModels and _circuits between the Do step in GetAll and lookups in
		/// GetViewModelWithId.
		/// </summary>
		object _lock = new object();
        readonly ITourClient _client;
		IReadOnlyList<CircuitViewModel> _latestViewModels;
		ReactiveList<CircuitViewModel> _circuits;

		public class Customize
		{
			/// <summary>
			/// Static, so one predicate applies to every instance; null keeps every view model.
			/// </summary>
			public static Func<CircuitViewModel,bool> FilterPredicate;
		}

		public CircuitsViewModels (ITourClient client)
		{
			_client = client.ThrowIfNull("client");
			_circuits = new ReactiveList<CircuitViewModel>();
		}

		/// <summary>
		/// Always the same list instance; each GetAll emission clears it and refills it, so bound
		/// views see a reset and then an add.
		/// </summary>
		public ReactiveList<CircuitViewModel> GetAllCircuits(){
			return _circuits;
		}

        public IObservable<IEnumerable<CircuitViewModel>> GetAll(TimeSpan timeout = default(TimeSpan), System.Threading.CancellationToken ct = default(System.Threading.CancellationToken), TimeSpan refreshDelay = default(TimeSpan))
        {
            return _client.GetCircuits(timeout, ct, refreshDelay)
                          .Catch<IEnumerable<Circuit>, Exception>(_ =>
                          {
                              // Catch exceptions, pass DB result.
                              return Observable.Return(Circuit.All(0, 20).ToList());
                          })

                          // Convert to viewmodels.
                          .Select(circuits => circuits
                              .Select(c => GetViewModelWithId(c.Id))
							  .Where(c=> Customize.FilterPredicate == null || Customize.FilterPredicate(c))
                              .ToList()
                          )

                          // Set values & notify.
                          .Do(vms =>
                          {
                              lock (_lock)
                              {
								  _circuits.Clear();
								  _circuits.AddRange( vms);
								  // Stored so the next mapping can reuse these instances through
								  // GetViewModelWithId instead of building new ones.
								  _latestViewModels = vms;
                              }
                          });
        }

		public CircuitViewModel GetViewModelWithId(string circuitId, bool forceReload = false)
        {
            CircuitViewModel vm = null;

            lock (_lock)
            {
                // forceReload skips the snapshot, so a fresh view model is built from the stored
                // record.
                if (_latestViewModels != null && !forceReload)
                    vm = _latestViewModels.FirstOrDefault(v => v.GetCircuit().Id == circuitId);
            }

            // When the local store holds no circuits at all, the result stays null.
            if (vm == null && Circuit.Count() > 0)
                vm = new CircuitViewModel(Circuit.Find(circuitId));

            return vm;
        }

		public void Clear(){
			_latestViewModels = null;
			_circuits.Clear();
		}
    }
}
