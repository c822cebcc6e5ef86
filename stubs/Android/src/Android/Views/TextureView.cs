// Stand-in for Android.Views.TextureView (Android host): a view showing a stream of images (a camera preview).
// Attached to the window it makes its SurfaceTexture and tells its listener it is available; detached, destroyed.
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
