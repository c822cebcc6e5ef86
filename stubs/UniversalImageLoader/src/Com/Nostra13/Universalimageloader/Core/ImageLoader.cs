// Stand-in for Com.Nostra13.Universalimageloader.Core.ImageLoader (Universal Image Loader): shows images
// in ImageViews and remembers which URI each view shows. No network here: a "file://" URI or a URI whose
// file is in the disc cache is decoded and shown (and kept in the memory cache when the options say so);
// an empty URI shows the options' empty-URI image, any other URI their failure image.
using System;
using System.Runtime.CompilerServices;
using Android.Graphics;
using Android.Widget;

namespace Com.Nostra13.Universalimageloader.Core
{
	public class ImageLoader : Java.Lang.Object
	{
		static readonly ImageLoader _instance = new ImageLoader ();
		readonly ConditionalWeakTable<ImageView, string> _uris = new ConditionalWeakTable<ImageView, string> ();
		ImageLoaderConfiguration _configuration;

		ImageLoader ()
		{
		}

		public static ImageLoader Instance {
			get { return _instance; }
		}

		public void Init (ImageLoaderConfiguration configuration)
		{
			if (_configuration == null)
				_configuration = configuration;
		}

		public string GetLoadingUriForView (ImageView imageView)
		{
			string uri;
			return _uris.TryGetValue (imageView, out uri) ? uri : null;
		}

		public void DisplayImage (string uri, ImageView imageView, DisplayImageOptions options)
		{
			if (_configuration == null)
				throw new InvalidOperationException ("ImageLoader must be init with configuration before using");
			_uris.AddOrUpdate (imageView, uri);
			if (string.IsNullOrEmpty (uri)) {
				imageView.SetImageResource (options.ImageForEmptyUri);
				return;
			}
			var bitmap = options.IsCacheInMemory && _configuration.MemoryCache != null ? _configuration.MemoryCache.Get (uri) : null;
			if (bitmap == null) {
				string path = null;
				if (uri.StartsWith ("file://", StringComparison.Ordinal))
					path = uri.Substring ("file://".Length);
				else if (_configuration.DiscCache != null)
					path = _configuration.DiscCache.Get (uri).AbsolutePath;
				bitmap = path == null ? null : BitmapFactory.DecodeFile (path);
				if (bitmap != null && options.IsCacheInMemory && _configuration.MemoryCache != null)
					_configuration.MemoryCache.Put (uri, bitmap);
			}
			if (bitmap != null)
				imageView.SetImageBitmap (bitmap);
			else
				imageView.SetImageResource (options.ImageOnFail);
		}

		public void ClearMemoryCache ()
		{
			if (_configuration != null && _configuration.MemoryCache != null)
				_configuration.MemoryCache.Clear ();
		}
	}
}
