// Stand-in for Android.Speech.Tts.OperationResult (Android host): the outcome of a speech engine call.
namespace Android.Speech.Tts
{
	public enum OperationResult
	{
		Error = -1,
		Success = 0
	}
}
