/*
 * Records a step scan with its circuit and technology, and exposes an observable of scan info for
 * each circuit.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
	public interface IScannedStepService
	{
		void SetScannedStep (string stepId, string circuitId, TechnologyType technoType);

		IObservable<ScannedStepInfo> GetScannedStepInfoObsForCircuit (string circuitId);
	}
}
