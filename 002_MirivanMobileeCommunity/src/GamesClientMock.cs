/*
 * Test double for IGamesClient that builds a fixed set of circuits on the task-pool scheduler and
 * writes them to the local store. Two flags make GetCircuits fail or return nothing, and every
 * result is delayed by Latency. GetById always throws NotSupportedException.
 */
using System;
using System.Linq;
using Mirivan.Mobile.Toolkit;
using System.Threading;
using System.Reactive.Linq;
using System.Collections.Generic;
using ReactiveUI;
using ActiveRecord.Mobile;

namespace Mirivan.Mobile.eCommunity
{
    public class GamesClientMock : IGamesClient
    {
        public GamesClientMock()
        {        
        }

        /// <summary>
        /// Stored but never read by this mock.
        /// </summary>
        public string BaseAddress { get; set; }

        /// <summary>
        /// Starts at zero, so results arrive with no added delay until a test sets it.
        /// </summary>
        public TimeSpan Latency { get; set; }
        public void ResetLatency ()
        {
            Latency = TimeSpan.FromSeconds(0);            
        }

        public bool GetCircuitShouldFail { get; set; }

        public bool GetCircuitShouldReturnEmpty { get; set; }

        public IObservable<IEnumerable<Circuit>> GetCircuits(TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), TimeSpan refreshDelay = default(TimeSpan))
        {
            return Observable
                .Start(() => {
                // Failure is checked first, so with both flags set the observable errors instead
                // of returning empty.
                if (GetCircuitShouldFail) throw new Exception("Should fail !");

                // The empty case returns before anything is deleted, leaving stored circuits
                // intact.
                if (GetCircuitShouldReturnEmpty) return Enumerable.Empty<Circuit>();

                // Only Circuit rows are cleared here. Step and GameAction rows are saved without a
                // prior delete.
                ActiveModel<Circuit>.DeleteAll();
                var response = Enumerable
                    .Range ( 0, 10 )
                    .Select ( id => new Circuit { Id = id.ToString (), KmlUrl = "/Data/Circuits/Kmls/1.kml" } )
                    .ToList ();
                response.ForEach( s => s.Save() );

                // Ids 0 to 9: circuit n gets step n, and step n gets action n.
                Enumerable
                    .Range ( 0, 10 )
                    .Select ( id => new Step { Id = id.ToString (), CircuitId = id.ToString () } )
                    .ToList ().ForEach( s => s.Save() );

                Enumerable
                    .Range ( 0, 10 )
                    .Select ( id => new GameAction { Id = id.ToString (), StepId = id.ToString () } )
                    .ToList ().ForEach( s => s.Save() );

                return response as IEnumerable<Circuit>;
                }, RxApp.TaskpoolScheduler)
                .Delay(Latency, RxApp.TaskpoolScheduler);
        }

        public IObservable<Circuit> GetById(string circuitId, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken), TimeSpan refreshDelay = default(TimeSpan))
        {
            throw new NotSupportedException();
        }
    }

}
