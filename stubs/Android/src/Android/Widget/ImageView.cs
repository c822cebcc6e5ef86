// Stand-in for Android.Widget.ImageView (Android host): a view showing a drawable; keeps the drawable.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class ImageView : View
	{
		public ImageView (Context context) : base (context)
		{
		}

		public ImageView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public ImageView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
		}

		protected ImageView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public Drawable Drawable { get; private set; }

		public virtual void SetImageDrawable (Drawable drawable)
		{
			Drawable = drawable;
		}
	}
}
