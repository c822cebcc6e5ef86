// Stand-in for Android.Provider.CalendarContract (Android host): the calendar app's events URI.
namespace Android.Provider
{
	public static class CalendarContract
	{
		public static class Events
		{
			public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse ("content://com.android.calendar/events");
		}
	}
}
