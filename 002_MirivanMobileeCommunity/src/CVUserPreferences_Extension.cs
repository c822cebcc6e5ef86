/*
 * Adds typed getters and setters to CVUserPreferences for a fixed set of preference keys.
 * Durations and dates are stored as tick counts in long values. Each getter supplies a default for
 * when its key is absent. A one-shot skip flag lets the next "went to background" report be
 * ignored.
 */
using System;


using Mirivan.Mobile.Toolkit;


namespace Mirivan.Mobile.eCommunity
{
    public static class CVUserPreferences_Extension
    {
        private const string RefreshDelayKey = "com.cv.refresh_delay";
        private const string PreferredLanguageKey = "com.cv.preferred_language";
        private const string CircuitLastUpdateTimeDelayKey = "com.cv.circuit_last_update_time";
        private const string AppInBackgroundKey = "com.cv.app_in_background";
        private const string SkipNextAppInBackgroundKey = "com.cv.skip_next_app_in_background";
        private const string AppHasLowMemoryKey = "com.cv.app_has_low_memory";


        public static void SetPreferredLanguage(this CVUserPreferences self, string language)
        {
            self.SetValueForKey(PreferredLanguageKey, language);
        }

        public static string GetPreferredLanguage(this CVUserPreferences self)
        {
            return self.GetStringForKey(PreferredLanguageKey, i18nNet.i18n.PreferredLanguage);
        }

        public static void SetRefreshDelay(this CVUserPreferences self, TimeSpan delay)
        {
            self.SetValueForKey(RefreshDelayKey, delay.Ticks);
        }

        public static TimeSpan GetRefreshDelay(this CVUserPreferences self)
        {
            // -1 marks an absent value, because a stored zero-tick delay is valid.
            var delay = self.GetLongForKey(RefreshDelayKey, -1);

            if (delay != -1)
            {
                return TimeSpan.FromTicks(delay);
            }

            // Default when nothing is stored: AppResourcesBusiness and CircuitBusiness refresh at
            // most every 12 hours.
            return TimeSpan.FromHours(12);
        }

        public static void SetCircuitLastUpdateTime(this CVUserPreferences self, DateTime date)
        {
            self.SetValueForKey(CircuitLastUpdateTimeDelayKey, date.Ticks);
        }

        public static DateTime GetCircuitLastUpdateTime(this CVUserPreferences self)
        {
            // A missing value gives tick 0, which is DateTime.MinValue, so the first circuit
            // download check always passes.
            return new DateTime(self.GetLongForKey(CircuitLastUpdateTimeDelayKey, 0));
        }

        /// <summary>
        /// A true report is dropped once when the skip flag is set, and the flag is cleared at the
        /// same time. Example: with skip set, SetAppInBackground(true) leaves the stored value
        /// unchanged; a second call stores true. A false report is always stored.
        /// </summary>
        public static void SetAppInBackground(this CVUserPreferences self, bool background)
        {
            bool shouldSaveValue = true;
            if (background && self.SkipNextAppInBackground())
            {
                self.SetShouldSkipNextAppInBackground(false);
                shouldSaveValue = false;
            }

            if (shouldSaveValue)
                self.SetValueForKey(AppInBackgroundKey, background);
        }

        public static void SetAppHasLowMemory(this CVUserPreferences self, bool lowMemory)
        {
            self.SetValueForKey(AppHasLowMemoryKey, lowMemory);
        }

        public static bool AppAwakeFromBackground(this CVUserPreferences self)
        {
            // Reads the flag written by SetAppInBackground and defaults to false when it was never
            // written.
            return self.GetBoolForKey(AppInBackgroundKey, false);
        }

        public static void SetShouldSkipNextAppInBackground(this CVUserPreferences self, bool skip)
        {
            self.SetValueForKey(SkipNextAppInBackgroundKey, skip);
        }

        public static bool SkipNextAppInBackground(this CVUserPreferences self)
        {
            return self.GetBoolForKey(SkipNextAppInBackgroundKey, false);
        }

        public static bool AppHasLowMemory(this CVUserPreferences self)
        {
            return self.GetBoolForKey(AppHasLowMemoryKey, false);
        }
    }


    
}
