/*
 * Contract for an audio player that exposes each piece of its state twice: once as a property to
 * read now, and once as an observable to subscribe to for changes.
 */
using System;

namespace Mirivan.Mobile.Toolkit 
{
    public interface ICVAudioPlayer
    {
        string AudioFileUrl { get; set; }
        TimeSpan CurrentTime { get; set; }
        IObservable<TimeSpan> CurrentTimeObs { get; }
        TimeSpan Duration { get; }
        IObservable<TimeSpan> DurationObs { get; }
        float Volume { get; set; }
        IObservable<float> VolumeObs { get; }
        bool IsPlaying { get; }
        IObservable<bool> IsPlayingObs { get; }
        
        void Play();
        void Pause();
        void Stop();
        
        /// <summary>
        /// Speaker output follows the same property-plus-observable pattern, with separate on, off
        /// and toggle calls.
        /// </summary>
        bool SpeakersAreOn { get; }
        IObservable<bool> SpeakersAreOnObs { get; }
        void TurnOnSpeaker();
        void TurnOffSpeaker();
        void ToggleSpeaker();
    }
}
