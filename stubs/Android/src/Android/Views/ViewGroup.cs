// Stand-in for Android.Views.ViewGroup (Android host): a view holding child views in order. Adding a child
// sets its parent and default layout params and attaches it when the group is attached; removing detaches it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public class ViewGroup : View, IViewParent
	{
		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int FillParent = -1;
			public const int WrapContent = -2;

			public LayoutParams (int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams (int width, int height) : base (width, height)
			{
			}

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins (int left, int top, int right, int bottom)
			{
				LeftMargin = left;
				TopMargin = top;
				RightMargin = right;
				BottomMargin = bottom;
			}
		}

		readonly List<View> _children = new List<View> ();

		public ViewGroup (Context context) : base (context)
		{
		}

		public ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public ViewGroup (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
		}

		protected ViewGroup (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public int ChildCount {
			get { return _children.Count; }
		}

		public View GetChildAt (int index)
		{
			return index >= 0 && index < _children.Count ? _children [index] : null;
		}

		public int IndexOfChild (View child)
		{
			return _children.IndexOf (child);
		}

		public virtual void AddView (View child)
		{
			AddView (child, -1);
		}

		public virtual void AddView (View child, int index)
		{
			AddView (child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams ());
		}

		public virtual void AddView (View child, LayoutParams @params)
		{
			AddView (child, -1, @params);
		}

		public virtual void AddView (View child, int width, int height)
		{
			var lp = GenerateDefaultLayoutParams ();
			lp.Width = width;
			lp.Height = height;
			AddView (child, -1, lp);
		}

		// Like Android, a view has one parent: adding a view that has one throws.
		public virtual void AddView (View child, int index, LayoutParams @params)
		{
			if (child == null)
				throw new ArgumentNullException ("child");
			if (child.Parent != null)
				throw new InvalidOperationException ("The specified child already has a parent. You must call removeView() on the child's parent first.");
			// Android first passes params that fail checkLayoutParams through GenerateLayoutParams
			// (LayoutParams); here they are kept exactly as given.
			child.LayoutParameters = @params;
			child.Parent = this;
			// A negative index, or one beyond the end, appends here; Android appends for a
			// negative index but throws IndexOutOfBoundsException when the index exceeds the child
			// count.
			if (index < 0 || index > _children.Count)
				_children.Add (child);
			else
				_children.Insert (index, child);
			if (IsAttachedToWindow)
				child.DispatchAttachedToWindow ();
			OnViewAdded (child);
		}

		protected virtual void OnViewAdded (View child)
		{
		}

		public virtual void RemoveView (View view)
		{
			RemoveViewAt (_children.IndexOf (view));
		}

		public virtual void RemoveViewAt (int index)
		{
			if (index < 0 || index >= _children.Count)
				return;
			var child = _children [index];
			_children.RemoveAt (index);
			child.Parent = null;
			child.DispatchDetachedFromWindow ();
		}

		public virtual void RemoveAllViews ()
		{
			while (_children.Count > 0)
				RemoveViewAt (_children.Count - 1);
		}

		protected virtual LayoutParams GenerateDefaultLayoutParams ()
		{
			return new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);
		}

		// The layout params of a child inflated into this group, from its layout_* attributes.
		public virtual LayoutParams GenerateLayoutParams (IAttributeSet attrs)
		{
			int width, height;
			ReadSize (attrs, out width, out height);
			return new LayoutParams (width, height);
		}

		protected void ReadSize (IAttributeSet attrs, out int width, out int height)
		{
			var attributes = attrs as XmlAttributeSet;
			var metrics = Context.Resources.DisplayMetrics;
			// A missing layout_width or layout_height becomes WrapContent here; Android throws a
			// RuntimeException asking for the attribute.
			width = (attributes == null ? null : attributes.GetDimension ("layout_width", metrics)) ?? LayoutParams.WrapContent;
			height = (attributes == null ? null : attributes.GetDimension ("layout_height", metrics)) ?? LayoutParams.WrapContent;
		}

		protected void ReadMargins (IAttributeSet attrs, MarginLayoutParams lp)
		{
			var attributes = attrs as XmlAttributeSet;
			if (attributes == null)
				return;
			var metrics = Context.Resources.DisplayMetrics;
			var margin = attributes.GetDimension ("layout_margin", metrics) ?? 0;
			lp.SetMargins (attributes.GetDimension ("layout_marginLeft", metrics) ?? margin, attributes.GetDimension ("layout_marginTop", metrics) ?? margin,
				attributes.GetDimension ("layout_marginRight", metrics) ?? margin, attributes.GetDimension ("layout_marginBottom", metrics) ?? margin);
		}

		internal override void DispatchAttachedToWindow ()
		{
			base.DispatchAttachedToWindow ();
			foreach (var child in _children.ToArray ())
				child.DispatchAttachedToWindow ();
		}

		internal override void DispatchDetachedFromWindow ()
		{
			foreach (var child in _children.ToArray ())
				child.DispatchDetachedFromWindow ();
			base.DispatchDetachedFromWindow ();
		}

		internal override View FindViewTraversal (int id)
		{
			if (Id == id)
				return this;
			foreach (var child in _children) {
				var found = child.FindViewTraversal (id);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
