using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using System.Reactive.Subjects;
using System.Reactive.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public class CVWebImageView : ImageView
	{
		CVCache _cache;
		/// <summary>
		/// Subscription to the current cache request; disposing it stops delivery of a late result
		/// for an old URL.
		/// </summary>
		IDisposable _imageLoadingToken;
		string _imageUrl;
		ISubject<CVWebImage> _remoteImageSubj = new Subject<CVWebImage>();
		CVWebImage _remoteImage;
		CVWebImage _placeholderImage;

		#region Constructors

		public CVWebImageView (Context context, string imageUrl = null, CVCache cache = null)
			: base(context)
		{
			Setup(imageUrl, cache);
		}

		protected CVWebImageView(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			Setup();
		}

		public CVWebImageView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Setup();
		}

		public CVWebImageView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Setup();
		}
		#endregion

		protected void Setup(string imageUrl = null, CVCache cache = null)
		{
			_cache = cache ?? CVCache.SharedCache;
			ImageUrl = imageUrl;
			SetupLoadingIndicator ();
		}

		#region Loading indicator management
		private void SetupLoadingIndicator()
		{
		}
		#endregion

		#region Image Url
		public String ImageUrl
		{
			get { return _imageUrl; }
			set 
			{
				// Setting the same URL again does nothing, so the image is not reloaded.
				if (value != null) {
					if (!value.Equals (_imageUrl))
					{
						CancelImageLoading ();
						_imageUrl = value;
						LoadImage ();
					}
				} else {
					CancelImageLoading ();
					_imageUrl = null;
				}
			}
		}
		#endregion

		#region Image loading management

		/// <summary>
		/// When disposing, only the subscription is dropped. Otherwise RemoteImage is also cleared,
		/// which shows the placeholder and publishes null.
		/// </summary>
		public void CancelImageLoading(bool disposing=false)
		{
			if (_imageLoadingToken != null) {
				_imageLoadingToken.Dispose ();
				_imageLoadingToken = null;
			}

			if (!disposing) {
				RemoteImage = null;
			}		
		}

		public void SetImage(CVImage image)
		{
			if (image.Origin == CVImageOrigin.Web) {
				ImageUrl = image.Uri.ToString ();
			}
		}

		public void LoadImage()
		{
			if (ImageUrl.StartsWith ("file://") && File.Exists(ImageUrl.Replace("file://", ""))) {
				CVUIThreadDispatcher.SharedDispatcher.Invoke (() =>
				{
					RemoteImage = new CVWebImage(ImageUrl.Replace("file://", ""));
				});
				return;
			}

			// Null cache results are skipped, and a failed request is only logged, leaving
			// whatever image is shown.
			_imageLoadingToken = _cache.ResourceForUrlAsync (ImageUrl)
				.WhereNotNull ()
				.Select (result => CVWebImage.FromBytes (result.CachedData, result.CachePath))
				.Subscribe ((image) => {
					CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
						RemoteImage = image;
					});
				}, ex => {
					CVLog.Warning("[CVWebImageView] Error getting url ({0}) : {1}{2}", ImageUrl, ex.Message, ex.StackTrace);
				}, () => {
				});
		}
		#endregion

		#region Remote image management

		public CVWebImage RemoteImage
		{
			get
			{
				return _remoteImage;
			}
			set
			{
				// The view disposes the image it replaces, so an image given here must not be used
				// elsewhere afterwards.
				if (_remoteImage != null) {
					_remoteImage.Dispose ();
					_remoteImage = null;
				}
				_remoteImage = value;
				if (_remoteImage != null) {
					SetVisibleImage (_remoteImage);
				} else {
					SetVisibleImage (_placeholderImage);
				}
				_remoteImageSubj.OnNext (value);
			}
		}
		#endregion 
		
		#region Placeholder image management

		public CVWebImage PlaceholderImage
		{
			get
			{
				return _placeholderImage;
			}
			set
			{
				if (_placeholderImage != null) {
					_placeholderImage.Dispose ();
					_placeholderImage = null;
				}
				_placeholderImage = value;
				// A new placeholder becomes visible only while there is no remote image.
				if (_remoteImage == null) {
					SetVisibleImage(_placeholderImage);
				}
			}
		}

		private void SetVisibleImage(CVWebImage image)
		{
			SetImageDrawable(image);
		}
		#endregion 

		#region Observables 

		public IObservable<CVWebImage> RemoteImageObs
		{
			get { return _remoteImageSubj; }
		}
		#endregion

		public override void RequestLayout ()
		{
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			if (disposing) {
				CancelImageLoading (disposing);
			}
		}

	}
}
