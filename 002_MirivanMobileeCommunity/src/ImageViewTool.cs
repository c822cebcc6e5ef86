/*
 * Helpers that load images into ImageViews through Universal Image Loader, preferring a local file
 * to the network. A URL is first looked up in the shared cache, and the loader fetches it only
 * when no cached file exists. CVImage values are dispatched by origin to the URL, file or
 * embedded-drawable path, with an optional tint.
 */
using System.IO;

using Android.Views;
using Android.Widget;

using Com.Nostra13.Universalimageloader.Core;

using Mirivan.Mobile.Toolkit;
using System;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace Mirivan.Mobile.eCommunity
{
	public static class ImageViewTool
	{
		/// <summary>
		/// Default options: a placeholder for empty URIs, disk and memory caching, EXIF orientation
		/// honoured, and RGB565 bitmaps using half the memory of ARGB8888.
		/// </summary>
		static DisplayImageOptions Options()
		{
			return new DisplayImageOptions.Builder()
				.ShowImageForEmptyUri(AResource.Drawable.Placeholder)
				.CacheOnDisc(true)
				.CacheInMemory(true)
				.ConsiderExifParams(true)
				.BitmapConfig(Bitmap.Config.Rgb565)
				.Build();
		}

		public static bool SetImageFromFile(string filePath, ImageView imageview, DisplayImageOptions opts = null)
		{
			// Returns whether the file exists. If it does not, nothing is shown, which lets
			// callers fall back to the network.
			bool fileExist = File.Exists(filePath);
			if (fileExist)
			{
				DisplayImageOptions options = opts ?? Options();
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
					{
						if(!filePath.StartsWith("file://"))
							filePath = "file://"+filePath;
						ImageLoader.Instance.DisplayImage(filePath, imageview, options);
					});
			}
			return fileExist;
		}

		public static void SetImageWithAbsoluteUrl(string url, ImageView imageview, DisplayImageOptions opts = null)
		{
			if (url != null)
			{
				var filePath = CVCache.SharedCache.CachePathForUrl(url);
				var isSet = SetImageFromFile(filePath, imageview);
				if (!isSet)
				{
					DisplayImageOptions options = opts ?? Options();
					ImageLoader.Instance.DisplayImage(url, imageview, options);
				}
			}
		}

		public static void SetImageCVImage(CVImage image, ImageView imageview, DisplayImageOptions opts = null)
		{
			if (image == null || imageview == null)
				return;

			if (image.Origin == CVImageOrigin.Remote)
			{
				SetImageWithUrl(image.Uri.ToString(), imageview, opts);
			}
			else if (image.Origin == CVImageOrigin.Local)
			{
				SetImageFromFile(image.CachePath, imageview, opts);
			}
			else if (image.Origin == CVImageOrigin.Embedded)
			{
				imageview.SetImageDrawable(image.ToDrawable(image.TintColor != null));
			}
			// Embedded images get the tint flag through ToDrawable, so the color filter is applied
			// only to images of other origins.
			if (image.TintColor != null && image.Origin != CVImageOrigin.Embedded)
			{
				imageview.SetColorFilter(image.TintColor.ToAndroidColor(), PorterDuff.Mode.SrcAtop);
			}
		}

		public static void SetImageWithUrl(string url, ImageView imageview, DisplayImageOptions opts = null)
		{
			var cachePath = CVCache.SharedCache.CachePath;
			if (url == null)
			{
				imageview.Visibility = ViewStates.Gone;
			}
			else
			{
				imageview.Visibility = ViewStates.Visible;
				if (url.StartsWith("file://"))
				{
					SetImageFromFile(url.Replace("file://", ""), imageview, opts);
					return;
				}
				else if (!url.StartsWith("http"))
				{
					url = CVAppSettings.Urls.Tour + url;
				}

				bool setFromFile = SetImageFromFile(CVCache.SharedCache.CachePathForUrl(url), imageview, opts);
				if (!setFromFile)
				{
					DisplayImageOptions options = opts ?? Options();
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => { ImageLoader.Instance.DisplayImage(url, imageview, options); });
				}
			}
		}

	}
}
