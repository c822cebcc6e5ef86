/*
 * Disc cache for Universal Image Loader that passes its directory and file name generator straight
 * to UnlimitedDiscCache and overrides Get only to delegate to the base.
 */
using Android.Widget;

using Mirivan.Mobile.Toolkit;

using Java.IO;

using Com.Nostra13.Universalimageloader.Cache.Disc;
using Com.Nostra13.Universalimageloader.Cache.Disc.Naming;
using Com.Nostra13.Universalimageloader.Cache.Disc.Impl;

namespace Mirivan.Mobile.eCommunity
{
	class CustomDiscCache : UnlimitedDiscCache {

		public CustomDiscCache (File file, IFileNameGenerator generator) : base (file, generator) {

		}

		public override File Get (string p0)
		{
			return base.Get (p0);
		}

	}

}
