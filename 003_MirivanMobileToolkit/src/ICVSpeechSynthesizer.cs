/*
 * Contract for text-to-speech. Callers can start, pause, resume and stop speech, and can follow
 * its lifecycle through observables that pair the synthesizer with a string.
 */
using System;

namespace Mirivan.Mobile.Toolkit 
{
	/// <summary>
	/// The synthesizer is IDisposable, so its owner must dispose it when done.
	/// </summary>
	public interface ICVSpeechSynthesizer : IDisposable
	{
        void Speak(string text, string language = null);
        /// <summary>
        /// The boundary sets when the pause or stop takes effect: Immediate acts at once, and Word
        /// waits for the next word.
        /// </summary>
        bool PauseSpeaking(CVSpeechBoundary boundary = CVSpeechBoundary.Immediate);
        bool ContinueSpeaking();
        bool StopSpeaking(CVSpeechBoundary boundary = CVSpeechBoundary.Immediate);
        
        bool IsSpeaking { get; }
        IObservable<bool> IsSpeakingObs { get; }

        IObservable<Tuple<ICVSpeechSynthesizer, string>> DidCancelObs{ get; }
        IObservable<Tuple<ICVSpeechSynthesizer, string>> DidContinueObs{ get; }
        IObservable<Tuple<ICVSpeechSynthesizer, string>> DidFinishObs{ get; }
        IObservable<Tuple<ICVSpeechSynthesizer, string>> DidPauseObs{ get; }
        IObservable<Tuple<ICVSpeechSynthesizer, string>> DidStartObs{ get; }
        /// <summary>
        /// Unlike the other events, this one also carries a CVRange.
        /// </summary>
        IObservable<Tuple<ICVSpeechSynthesizer, CVRange, string>> WillSpeakObs{ get; }
	}
}
