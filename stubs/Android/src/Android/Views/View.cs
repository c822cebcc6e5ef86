// Stand-in for Android.Views.View (Android host): a widget of a screen; keeps its context and background.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public class View : Java.Lang.Object
	{
		Color _backgroundColor;

		public View (Context context)
		{
			Context = context;
		}

		public View (Context context, IAttributeSet attrs) : this (context)
		{
		}

		public View (Context context, IAttributeSet attrs, int defStyle) : this (context)
		{
		}

		protected View (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public Context Context { get; private set; }

		public virtual void SetBackgroundColor (Color color)
		{
			_backgroundColor = color;
		}

		public virtual void RequestLayout ()
		{
		}
	}
}
