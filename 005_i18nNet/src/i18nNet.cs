/*
 * Maps string keys to translations loaded from a JSON file chosen by language, using Android
 * assets when no file is found on disk. Changing the preferred language or the working directory
 * reloads the shared Translations table, which LocalizedString and the Translate extension then
 * read.
 */
using Android.Content;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace i18nNet
{
	public static class i18n
	{
		public static Context Context;

		public static readonly string DEFAULT = "default";
		public static readonly string EXT = ".i18n";

		private static string _preferredLanguage;
		public static string PreferredLanguage
		{
			get {
				// The first read assigns through the setter, so it also loads the translations.
				if (_preferredLanguage == null) {
					PreferredLanguage = Java.Util.Locale.Default.Language;
				}

				return _preferredLanguage;
			}

			set {
				var oldPrefLanguage = _preferredLanguage;
				_preferredLanguage = value;
				// Only a changed value reloads; assigning the same language keeps the current
				// table.
				if (_preferredLanguage != oldPrefLanguage) {
					ReloadTranslations ();
				}
			}
		}

		private static string _workingDirectory;
		public static string WorkingDirectory {
			get { return _workingDirectory; }
			set {
				_workingDirectory = value;
				// This reloads every time, even when the path is unchanged.
				ReloadTranslations ();
			}
		}

		public static Dictionary<string,string> Translations = new Dictionary<string,string>() { };

		public static void ReloadTranslations()
		{
			Loadi18nFile(out Translations, _preferredLanguage);
		}

		public static string LocalizedString(string key)
		{
			string ret = key;
			// Reading PreferredLanguage here triggers the first load; a missing key returns the
			// key itself.
			if (key != null && PreferredLanguage != null && Translations.ContainsKey(key)) {
				ret = Translations [key];
			}

			return ret;
		}

		/// <summary>
		/// For "fr" the order tried is WorkingDirectory/fr.i18n, WorkingDirectory/default.i18n,
		/// asset i18n/fr.i18n, then asset i18n/default.i18n, else an empty dictionary.
		/// </summary>
		private static void Loadi18nFile(out Dictionary<string,string> dic, string language)
		{
			string dictJSONText = null;
			string wantedFile = language + EXT;

			if (WorkingDirectory != null) {
				string wantedPath = Path.Combine (WorkingDirectory, wantedFile);

				if (!File.Exists (wantedPath)) {
					wantedPath = Path.Combine (WorkingDirectory, DEFAULT + EXT);
				}

				if (File.Exists(wantedPath)) {
					dictJSONText = File.ReadAllText (wantedPath);
				}
			}

			if (dictJSONText == null) {
				bool hasFile = false;
				// Context must be assigned before a load reaches this point.
				foreach (var item in Context.Assets.List ("i18n")) {
					if (item == wantedFile) {
						hasFile = true;
						break;
					}
				}

				if (!hasFile) {
					wantedFile = DEFAULT + EXT;
				}

				var path = Path.Combine ("i18n", wantedFile);

				// The list is scanned again to confirm that the default asset exists.
				foreach (var item in Context.Assets.List ("i18n")) {
					if (item == wantedFile) {
						hasFile = true;
						break;
					}
				}

				if (hasFile) {
					using (var sr = new StreamReader(Context.Assets.Open (path))) {
						dictJSONText = sr.ReadToEnd ();
					}
				}

			}

			if (dictJSONText != null) {
				// The file must be a flat JSON object with string values.
				dic = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>> (dictJSONText);
			} else {
				dic = new Dictionary<string, string> ();
			}
		}
	}

	public static class String_i18n_Extension
	{
		public static string Translate(this string self)
		{
			return i18n.LocalizedString (self);
		}
	}
}
