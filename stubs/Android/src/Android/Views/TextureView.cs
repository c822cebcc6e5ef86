// Stand-in for Android.Views.TextureView (Android host): a view showing a stream of images (a camera preview).
// Attached to the window it is laid out (a side of size 0 takes its nearest ancestor's, else the screen's),
// makes its SurfaceTexture and tells its listener it is available; detached, destroyed.
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
	public class TextureView : View
	{
		public interface ISurfaceTextureListener
		{
			void OnSurfaceTextureAvailable (SurfaceTexture surface, int width, int height);
			bool OnSurfaceTextureDestroyed (SurfaceTexture surface);
			void OnSurfaceTextureSizeChanged (SurfaceTexture surface, int width, int height);
			void OnSurfaceTextureUpdated (SurfaceTexture surface);
		}

		public TextureView (Context context) : base (context)
		{
		}

		public ISurfaceTextureListener SurfaceTextureListener { get; set; }
		public SurfaceTexture SurfaceTexture { get; private set; }

		public bool IsAvailable {
			get { return SurfaceTexture != null; }
		}

		// The current image, copied into the bitmap; the device shows no preview image, so it stays as it is.
		public Bitmap GetBitmap (Bitmap bitmap)
		{
			return bitmap;
		}

		internal override void DispatchAttachedToWindow ()
		{
			base.DispatchAttachedToWindow ();
			if (SurfaceTexture != null)
				return;
			SurfaceTexture = new SurfaceTexture (0);
			int width = Width, height = Height;
			for (var view = Parent as View; view != null && (width == 0 || height == 0); view = view.Parent as View) {
				width = width == 0 ? view.Width : width;
				height = height == 0 ? view.Height : height;
			}
			var metrics = Context.Resources.DisplayMetrics;
			Layout (0, 0, width == 0 ? metrics.WidthPixels : width, height == 0 ? metrics.HeightPixels : height);
			if (SurfaceTextureListener != null)
				SurfaceTextureListener.OnSurfaceTextureAvailable (SurfaceTexture, Width, Height);
		}

		internal override void DispatchDetachedFromWindow ()
		{
			if (SurfaceTexture != null) {
				var surface = SurfaceTexture;
				SurfaceTexture = null;
				if (SurfaceTextureListener != null)
					SurfaceTextureListener.OnSurfaceTextureDestroyed (surface);
			}
			base.DispatchDetachedFromWindow ();
		}
	}
}
