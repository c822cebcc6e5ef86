// Stand-in for Xamarin.Insights (Xamarin Insights crash and usage reporting): keeps the API key and the
// context it was started with; it sends no reports.
using Android.Content;

namespace Xamarin
{
	public static class Insights
	{
		public static string ApiKey { get; private set; }
		public static Context Context { get; private set; }

		public static bool IsInitialized {
			get { return ApiKey != null; }
		}

		public static void Initialize (string apiKey, Context appContext)
		{
			ApiKey = apiKey;
			Context = appContext;
		}
	}
}
