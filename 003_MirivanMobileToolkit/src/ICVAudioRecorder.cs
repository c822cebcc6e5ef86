using System;

namespace Mirivan.Mobile.Toolkit 
{
    public interface ICVAudioRecorder
    {		
        IObservable<CVAudioMeters> MetersUpdatedObs { get; }
	    IObservable<TimeSpan> CurrentTimeChangedObs { get; }

        /// <summary>
        /// Indicates that the recording finished due to a time or an explicit stop.
        /// </summary>
        /// <value>Path to the file for the finished recording (or null is the 
        /// recording was cancelled).</value>
        IObservable<string> FinishedObs { get; }

        IObservable<CVHumanException> ErrorObs { get; }

		/// <summary>
		/// Appears to pace the MetersUpdatedObs and CurrentTimeChangedObs emissions.
		/// </summary>
		double UpdateFrequency { get; set; }
        bool IsRecording { get; }

        /// <summary>
        /// Starts the recording. 
        /// </summary>
        /// <param name="forDuration">Maximumm amount of audio to record. A value &lt;= 0 implies an unlimited
        /// amount of time. When the elapsed time of the recording meets or exceeds this value,
        /// the recording is automatically stopped and FinishedObs is signalled. The default is not to have a limit.</param>
        void StartRecording(TimeSpan forDuration = new TimeSpan());
		void StopRecording();
    }
}
