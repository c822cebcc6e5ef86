/*
 * Lists the post card overlay images: PNG files matching the overlay pattern at the top level of
 * the app resources directory, each loaded through the image cache.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class Overlays
	{
		const string OverlaysNameFormat = "post_card_overlay_*.png";
		public static IEnumerable<CVImage> All()
		{
			return Directory.GetFiles(MobileDirectory.AppResourcesDirectory, OverlaysNameFormat, SearchOption.TopDirectoryOnly).Select(path => CVImage.FromCache(path));
		}
	}
}
