/*
 * Keeps per-circuit download state in CVUserPreferences, under keys made of a constant prefix
 * followed by the circuit's Id. The state covers downloading and downloaded flags, total and
 * remaining resource counts, and whether to offer a download. Absent flags read as false and
 * absent counts as -1.
 */
using Android.Util;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class Circuit_Extension
	{
		public const string PREF_REMAINING_RESOURCES_TO_DOWNLOAD = "remainging_resources_to_download";
		public const string PREF_RESOURCES_COUNT = "resources_count";
		public const string PREF_IS_DOWNLOADING = "is_downloading";
		public const string PREF_IS_DOWNLOADED = "is_downloaded";
		public const string PREF_PROPOSE_DOWNLOAD = "propose_dl";

		public static bool IsDownloading(this Circuit self){
			// For example, a circuit with Id 7 reads the key "is_downloading7".
			return CVUserPreferences.Instance.GetBoolForKey (PREF_IS_DOWNLOADING+self.Id, false);
		}

		public static bool IsDownloaded(this Circuit self){
			return CVUserPreferences.Instance.GetBoolForKey (PREF_IS_DOWNLOADED+self.Id, false);
		}

		public static void SetDownloading(this Circuit self, bool downloading){
			CVUserPreferences.Instance.SetValueForKey (PREF_IS_DOWNLOADING+self.Id, downloading);
		}

		public static void SetDownloaded(this Circuit self, bool downloaded){
			CVUserPreferences.Instance.SetValueForKey (PREF_IS_DOWNLOADED+self.Id, downloaded);
		}

		public static void SetRemainingResourcesToDownload(this Circuit self, int count){
			CVUserPreferences.Instance.SetValueForKey (PREF_REMAINING_RESOURCES_TO_DOWNLOAD + self.Id, count);
		}

		public static int GetRemainingResourcesToDownload(this Circuit self){
			return CVUserPreferences.Instance.GetIntForKey (PREF_REMAINING_RESOURCES_TO_DOWNLOAD + self.Id, -1);
		}

		public static void SetResourcesCount(this Circuit self, int count){
			CVUserPreferences.Instance.SetValueForKey (PREF_RESOURCES_COUNT + self.Id, count);
		}

		public static int GetResourcesCount(this Circuit self){
			return CVUserPreferences.Instance.GetIntForKey (PREF_RESOURCES_COUNT + self.Id, -1);
		}

		public static void SetProposeDownload(this Circuit self, bool propose){
			CVUserPreferences.Instance.SetValueForKey (PREF_PROPOSE_DOWNLOAD + self.Id, propose);
		}

		public static bool ProposeDownload(this Circuit self){
			// Offers a download only when the stored flag allows it (true if never set) and
			// neither the downloaded nor the downloading flag is set.
			return CVUserPreferences.Instance.GetBoolForKey (PREF_PROPOSE_DOWNLOAD + self.Id, true) && 
				!self.IsDownloaded() && 
				!self.IsDownloading();
		}

		public static void AddLinkedResource(this Circuit self, long id){
			// The key is the resource id alone, with no prefix, and the value stored is the owning
			// circuit's Id.
			CVUserPreferences.Instance.SetValueForKey (id + "", self.Id);
		}
	}
}
