/*
 * Stores app-wide settings as a single "settings" row with the ID "Default", which holds when
 * services were last imported.
 */
using System;
using ActiveRecord.Mobile;
using SQLite;

namespace Mirivan.Mobile.eCommunity{
	[Table("settings")]
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	public class Settings : ActiveModel<Settings>{
		[PrimaryKey]
		public string Id { get; set; }

		public DateTime ServicesImportedAt { get; set; }

		private static string DEFAULT_SETTINGS_ID = "Default";

		public Settings ()
		{
		}

		public static Settings FindOrCreateDefaultSettings()
		{
			// If no row exists, one is created and saved immediately, so later calls find it
			// rather than creating it again.
			var settingsObj = Find (DEFAULT_SETTINGS_ID);

			if (settingsObj == null)
			{
				settingsObj = new Settings ();
				settingsObj.Id = DEFAULT_SETTINGS_ID;
				settingsObj.Save();
			}

			return settingsObj;
		}
	}
}
