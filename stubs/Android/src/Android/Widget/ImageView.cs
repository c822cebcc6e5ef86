// Stand-in for Android.Widget.ImageView (Android host): a view showing a drawable; keeps the drawable, the
// resource id or bitmap it came from, the scale type, bounds adjustment and colour filter.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class ImageView : View
	{
		public sealed class ScaleType : Java.Lang.Object
		{
			public static readonly ScaleType Matrix = new ScaleType ("MATRIX");
			public static readonly ScaleType FitXy = new ScaleType ("FIT_XY");
			public static readonly ScaleType FitCenter = new ScaleType ("FIT_CENTER");
			public static readonly ScaleType Center = new ScaleType ("CENTER");
			public static readonly ScaleType CenterCrop = new ScaleType ("CENTER_CROP");
			public static readonly ScaleType CenterInside = new ScaleType ("CENTER_INSIDE");

			readonly string _name;

			ScaleType (string name)
			{
				_name = name;
			}

			public override string ToString ()
			{
				return _name;
			}
		}

		ScaleType _scaleType = ScaleType.FitCenter;

		public ImageView (Context context) : base (context)
		{
		}

		public ImageView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			// Only src is read here; Android's ImageView also reads attributes such as scaleType
			// and adjustViewBounds.
			var attributes = attrs as XmlAttributeSet;
			var src = attributes == null ? 0 : attributes.GetResourceId ("src", "drawable");
			if (src != 0)
				SetImageResource (src);
		}

		public ImageView (Context context, IAttributeSet attrs, int defStyle) : this (context, attrs)
		{
		}

		protected ImageView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public Drawable Drawable { get; private set; }
		public int ImageResource { get; private set; }
		public Bitmap ImageBitmap { get; private set; }
		public bool AdjustViewBounds { get; private set; }
		public Color? ColorFilter { get; private set; }

		public virtual void SetImageDrawable (Drawable drawable)
		{
			Drawable = drawable;
			ImageResource = 0;
			ImageBitmap = null;
		}

		public virtual void SetImageResource (int resId)
		{
			// As Android's ImageView: an unknown resource is logged and shows nothing.
			try {
				SetImageDrawable (resId == 0 ? null : Resources.GetDrawable (resId));
				ImageResource = resId;
			} catch (Android.Content.Res.Resources.NotFoundException) {
				Android.Util.Log.Debug ("ImageView", "Unable to find resource: {0}", resId);
				SetImageDrawable (null);
			}
		}

		public virtual void SetImageBitmap (Bitmap bm)
		{
			SetImageDrawable (bm == null ? null : new BitmapDrawable (Resources, bm));
			ImageBitmap = bm;
		}

		public ScaleType GetScaleType ()
		{
			return _scaleType;
		}

		public void SetScaleType (ScaleType scaleType)
		{
			// Accepts null, where Android throws NullPointerException.
			_scaleType = scaleType;
		}

		public void SetAdjustViewBounds (bool adjustViewBounds)
		{
			AdjustViewBounds = adjustViewBounds;
		}

		public void SetColorFilter (Color color, PorterDuff.Mode mode)
		{
			// The mode is dropped; Android applies the colour through a PorterDuffColorFilter with
			// that mode.
			ColorFilter = color;
		}
	}
}
