/*
 * Universal Image Loader file name generator that forwards every URL to CVCache's shared naming
 * function, so disc-cached images share CVCache's naming scheme. It derives from Java.Lang.Object
 * so it can be handed to the Java library.
 */
using System;

using Android.Content.Res;
using Android.Content;
using Android.App;
using Android.OS;
using Android.Graphics;
using Android.Views.Animations;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using i18nNet;

using Java.IO;

using Com.Nostra13.Universalimageloader.Cache.Disc.Naming;

namespace Mirivan.Mobile.eCommunity
{

	internal class FileNameGenerator : Java.Lang.Object, IFileNameGenerator
	{

		public string Generate (string url)
		{

			return CVCache.SharedCache.NameGeneratorFunction (url);

		}

	}

}
