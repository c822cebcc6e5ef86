// Stand-in for Xamarin.Insights (Xamarin Insights crash and usage reporting): keeps the API key it was
// started with; it sends no reports.
using Android.Content;

namespace Xamarin
{
	public static class Insights
	{
		public static string ApiKey { get; private set; }

		public static void Initialize (string apiKey, Context appContext)
		{
			ApiKey = apiKey;
		}
	}
}
