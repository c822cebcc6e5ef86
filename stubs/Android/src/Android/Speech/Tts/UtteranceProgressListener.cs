// Stand-in for Android.Speech.Tts.UtteranceProgressListener (Android host): told when an utterance starts,
// ends or fails.
namespace Android.Speech.Tts
{
	public abstract class UtteranceProgressListener : Java.Lang.Object
	{
		public abstract void OnStart (string utteranceId);
		public abstract void OnDone (string utteranceId);
		public abstract void OnError (string utteranceId);
	}
}
