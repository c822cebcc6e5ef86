/*
 * Wipes the app's local data. It deletes every record of the listed model types and the cache,
 * resources and temporary directories. It then reports the deletion to analytics, resets the
 * stored update and preload timestamps, and clears the in-memory circuit view models.
 */
using System;
using System.IO;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class AppCleaner
	{
		public static void DeleteAllResourcesAndCache ()
		{
            ActiveModel<Settings>.DeleteAll();
            ActiveModel<Service>.DeleteAll();
			ActiveModel<Circuit>.DeleteAll();
			ActiveModel<Step>.DeleteAll();
			ActiveModel<Item>.DeleteAll();
            ActiveModel<AppResources>.DeleteAll();
            ActiveModel<Form>.DeleteAll();
            ActiveModel<GameAction>.DeleteAll();

			// Each directory is checked first because Directory.Delete throws when the path does
			// not exist; passing true removes its contents recursively.
			if (Directory.Exists (MobileDirectory.AppCacheDirectory)) {
				Directory.Delete (MobileDirectory.AppCacheDirectory, true);
			}

			if (Directory.Exists (MobileDirectory.AppResourcesDirectory)) {
				Directory.Delete (MobileDirectory.AppResourcesDirectory, true);
			}

			if (Directory.Exists (MobileDirectory.AppTemporaryDirectory)) {
				Directory.Delete (MobileDirectory.AppTemporaryDirectory, true);
			}

			var analytics = DI.GetService<IAnalyticsClient>();
			analytics.SendEvent(AnalyticsEvents.Events.DeleteData);

			// Both timestamps go back to their zero values: default(DateTime) and 0.
			CVUserPreferences.Instance.SetCircuitLastUpdateTime (default(DateTime));
			CVUserPreferences.Instance.SetValueForKey (UrlsPreloadViewModel.PreferencesLastPreloadDateKey, 0L);

			var circuitsViewModels = DI.GetService<ICircuitsViewModels> ();
			circuitsViewModels.Clear ();
		}
	}
}
