/*
 * Reads named string values, such as team names, logo URLs and the score, from an item's Ext
 * dictionary for calendar rows.
 */
using Mirivan.Mobile.eCommunity;
using Mirivan.Mobile.Toolkit;

namespace BrilaNex
{
	public static class ItemViewModel_Extensions
	{
		
		public static string GetUrlLogoExt(this ItemViewModel self)
		{
			return self.GetExtIfExists ("url_logo_ext");
		}

		public static string GetUrlLogoInt(this ItemViewModel self)
		{
			return self.GetExtIfExists ("url_logo_int");
		}

		public static string GetEquipeExt(this ItemViewModel self)
		{
			return self.GetExtIfExists ("equipe_ext");
		}

		public static string GetEquipeInt(this ItemViewModel self)
		{
			return self.GetExtIfExists ("equipe_int");
		}

		public static string GetScore(this ItemViewModel self)
		{
			return self.GetExtIfExists ("score_match");
		}


		/// <summary>
		/// Returns def, an empty string by default, when Ext is null or lacks the key, and
		/// otherwise the stored value's ToString.
		/// </summary>
		static string GetExtIfExists(this ItemViewModel self, string key, string def = "")
		{
			var item = self.GetItem ();
			if (item.Ext == null || !(item.Ext.ContainsKey (key)))
				return def;
			return item.Ext [key].ToString ();
		}

	}
}
