/*
 * Publishes scanned-step events through a plain subject, so only subscribers present at the time
 * of a scan receive it. SetScannedStep emits the event and may play the scan sound;
 * GetScannedStepInfoObsForCircuit filters the stream by circuit id.
 */
using System;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using System.Reactive.Subjects;

namespace Mirivan.Mobile.eCommunity
{
	public class ScannedStepService : IScannedStepService
	{
		private ISubject<ScannedStepInfo> _scannedStepSubject;

		public ScannedStepService()
		{
			SetupScannedStepObs();
		}

		public IObservable<ScannedStepInfo> ScannedStepInfoObs
		{
			get {
				return _scannedStepSubject;
			}
		}

		private void SetupScannedStepObs()
		{
			// A plain Subject replays nothing: a subscription made after SetScannedStep misses
			// that event.
			_scannedStepSubject = new Subject<ScannedStepInfo>();
		}

		public IObservable<ScannedStepInfo> GetScannedStepInfoObsForCircuit(string circuitId)
		{
			return ScannedStepInfoObs.Where(info => info.CircuitId == circuitId);
		}

		public void SetScannedStep(string stepId, string circuitId, TechnologyType technoType)
		{
			ScannedStepInfo info = new ScannedStepInfo()
			{ 
				StepId = stepId,
				CircuitId = circuitId,
				TechnologyType = technoType
			};

			// Subscribers are notified before the optional sound; a missing sound player only logs
			// a warning.
			_scannedStepSubject.OnNext(info);

			if(CVAppSettings.App.ShouldPlaySoundOnFlash)
			{
				var soundPlayer = DI.GetService<ICVSoundPlayer>();
				if(soundPlayer != null)
					soundPlayer.PlaySound(EnDurResources.Sounds.ScanSoundIdentifier);
				else
					CVLog.Warning("No ICVSoundPlayer in the DI");
			}
		}
	}

	public class ScannedStepInfo
	{
		public string StepId { get; set; }
		public string CircuitId { get; set; }
		public TechnologyType TechnologyType { get; set; }
	}
}
