// Stand-in for Android.Speech.Tts.QueueMode (Android host): whether an utterance replaces or follows the queue.
namespace Android.Speech.Tts
{
	public enum QueueMode
	{
		Flush = 0,
		Add = 1
	}
}
