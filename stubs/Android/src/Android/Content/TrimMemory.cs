// Stand-in for Android.Content.TrimMemory (Android host): how hard the system asks the app to free memory.
namespace Android.Content
{
	public enum TrimMemory
	{
		Complete = 80,
		Moderate = 60,
		Background = 40,
		UiHidden = 20,
		RunningCritical = 15,
		RunningLow = 10,
		RunningModerate = 5
	}
}
