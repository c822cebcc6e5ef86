// Stand-in for Android.Views.View (Android host): a widget of a screen. Keeps its context, id, visibility, tag,
// parent, layout params, background, padding, alpha/scale/position, animation, enabled/clickable state and its
// click and touch handlers; attached to a window when its root is an activity's decor view. The device taps a
// view with PerformClick and touches it with DispatchTouchEvent. Until a parent places it (Layout), its size comes
// from the layout params: exact pixels, the parent's size for match_parent (the screen's at the root), 0 for
// wrap_content (the device measures no content).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
	public partial class View : Java.Lang.Object
	{
		public const int NoId = -1;

		public interface IOnClickListener
		{
			void OnClick (View v);
		}

		public interface IOnTouchListener
		{
			bool OnTouch (View v, MotionEvent e);
		}

		IOnClickListener _clickListener;
		EventHandler _click;
		IOnTouchListener _touchListener;
		ViewStates _visibility;
		bool _attached, _clickable;

		public View (Context context)
		{
			Context = context;
			Id = NoId;
			Alpha = ScaleX = ScaleY = 1f;
			Enabled = true;
		}

		public View (Context context, IAttributeSet attrs) : this (context)
		{
			var attributes = attrs as XmlAttributeSet;
			if (attributes == null)
				return;
			// Of the XML attributes only id, visibility, tag and clickable are read; Android also
			// applies padding, background, alpha, enabled, focusable and more.
			var id = attributes.GetResourceId ("id", "id");
			if (id != 0)
				Id = id;
			switch (attributes.Get ("visibility")) {
			case "gone": _visibility = ViewStates.Gone; break;
			case "invisible": _visibility = ViewStates.Invisible; break;
			}
			if (attributes.Get ("tag") != null)
				Tag = attributes.Get ("tag");
			if (attributes.Get ("clickable") != null)
				_clickable = attributes.Get ("clickable") == "true";
		}

		public View (Context context, IAttributeSet attrs, int defStyle) : this (context, attrs)
		{
		}

		protected View (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
			Id = NoId;
			Alpha = ScaleX = ScaleY = 1f;
			Enabled = true;
		}

		public Context Context { get; private set; }

		public Resources Resources {
			get { return Context.Resources; }
		}

		public virtual int Id { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public IViewParent Parent { get; internal set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public virtual ViewStates Visibility {
			get { return _visibility; }
			set { _visibility = value; }
		}

		public bool IsAttachedToWindow {
			get { return _attached; }
		}

		#region State

		public virtual bool Enabled { get; set; }
		public bool Focusable { get; set; }
		public bool FocusableInTouchMode { get; set; }
		public virtual bool Selected { get; set; }

		public bool Clickable {
			get { return _clickable; }
			set { _clickable = value; }
		}

		public float Alpha { get; set; }
		public float ScaleX { get; set; }
		public float ScaleY { get; set; }
		public float Rotation { get; set; }
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }

		/// <summary>
		/// Android's getX is Left plus TranslationX; here Left is ignored, so GetX and SetX read
		/// and write TranslationX alone.
		/// </summary>
		public float GetX ()
		{
			return TranslationX;
		}

		public void SetX (float x)
		{
			TranslationX = x;
		}

		public float GetY ()
		{
			return TranslationY;
		}

		public void SetY (float y)
		{
			TranslationY = y;
		}

		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }

		public virtual void SetPadding (int left, int top, int right, int bottom)
		{
			PaddingLeft = left;
			PaddingTop = top;
			PaddingRight = right;
			PaddingBottom = bottom;
		}

		public bool HorizontalScrollBarEnabled { get; set; }

		public int MinimumHeight { get; private set; }

		public void SetMinimumHeight (int minHeight)
		{
			MinimumHeight = minHeight;
		}

		public LayerType LayerType { get; private set; }

		public virtual void SetLayerType (LayerType layerType, Paint paint)
		{
			LayerType = layerType;
		}

		#endregion

		#region Background

		public Drawable Background { get; set; }
		public int BackgroundResource { get; private set; }

		public virtual void SetBackgroundColor (Color color)
		{
			Background = new ColorDrawable (color);
		}

		public virtual void SetBackgroundDrawable (Drawable d)
		{
			Background = d;
		}

		public virtual void SetBackgroundResource (int resid)
		{
			BackgroundResource = resid;
			Background = resid == 0 ? null : Resources.GetDrawable (resid);
		}

		public virtual void DrawableHotspotChanged (float x, float y)
		{
		}

		#endregion

		#region Size and drawing

		bool _laidOut;

		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }

		// Places the view in its parent; from then on its size is the one given.
		public void Layout (int l, int t, int r, int b)
		{
			int oldWidth = Width, oldHeight = Height;
			Left = l;
			Top = t;
			Right = r;
			Bottom = b;
			_laidOut = true;
			if (oldWidth != Width || oldHeight != Height)
				OnSizeChanged (Width, Height, oldWidth, oldHeight);
		}

		public int Width {
			// Android reports 0 until the first layout pass; here an unplaced view reports the
			// size Size works out from its layout params.
			get { return _laidOut ? Right - Left : Size (true); }
		}

		public int Height {
			get { return _laidOut ? Bottom - Top : Size (false); }
		}

		int Size (bool width)
		{
			var size = LayoutParameters == null ? ViewGroup.LayoutParams.MatchParent : width ? LayoutParameters.Width : LayoutParameters.Height;
			if (size >= 0)
				return size;
			if (size == ViewGroup.LayoutParams.WrapContent)
				return 0;
			var parent = Parent as View;
			if (parent != null)
				return width ? parent.Width : parent.Height;
			var metrics = Context.Resources.DisplayMetrics;
			return width ? metrics.WidthPixels : metrics.HeightPixels;
		}

		protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
		}

		protected virtual void OnSizeChanged (int w, int h, int oldw, int oldh)
		{
		}

		protected virtual void OnDraw (Canvas canvas)
		{
		}

		public virtual void Draw (Canvas canvas)
		{
			if (Background != null) {
				// The background is sized to the canvas here; Android sizes it to the view's own
				// bounds, Right minus Left by Bottom minus Top.
				Background.SetBounds (0, 0, canvas.Width, canvas.Height);
				Background.Draw (canvas);
			}
			OnDraw (canvas);
		}

		/// <summary>
		/// Android schedules a redraw; here nothing happens.
		/// </summary>
		public virtual void Invalidate ()
		{
		}

		public virtual void RequestLayout ()
		{
		}

		#endregion

		#region Attachment

		protected virtual void OnAttachedToWindow ()
		{
		}

		protected virtual void OnDetachedFromWindow ()
		{
		}

		internal virtual void DispatchAttachedToWindow ()
		{
			if (_attached)
				return;
			_attached = true;
			OnAttachedToWindow ();
		}

		internal virtual void DispatchDetachedFromWindow ()
		{
			if (!_attached)
				return;
			_attached = false;
			ClearAnimation ();
			OnDetachedFromWindow ();
		}

		#endregion

		#region Finding views

		// Inflates a layout resource into root (attached), as Android's View.inflate.
		public static View Inflate (Context context, int resource, ViewGroup root)
		{
			return LayoutInflater.From (context).Inflate (resource, root);
		}

		public View FindViewById (int id)
		{
			return id == NoId ? null : FindViewTraversal (id);
		}

		public T FindViewById<T> (int id) where T : View
		{
			return (T)FindViewById (id);
		}

		internal virtual View FindViewTraversal (int id)
		{
			return Id == id ? this : null;
		}

		#endregion

		#region Clicks and touches

		public event EventHandler Click {
			add {
				_clickListener = null;
				_click += value;
				_clickable = true;
			}
			remove { _click -= value; }
		}

		public void SetOnClickListener (IOnClickListener l)
		{
			_click = null;
			_clickListener = l;
			if (l != null)
				_clickable = true;
		}

		public bool HasOnClickListeners {
			get { return _clickListener != null || _click != null; }
		}

		// A tap: like Android, a disabled view ignores it, and a view with no click handler gives false.
		public virtual bool PerformClick ()
		{
			if (!Enabled)
				return false;
			if (_clickListener != null) {
				_clickListener.OnClick (this);
				return true;
			}
			if (_click != null) {
				_click (this, EventArgs.Empty);
				return true;
			}
			return false;
		}

		public void SetOnTouchListener (IOnTouchListener l)
		{
			_touchListener = l;
		}

		public virtual bool DispatchTouchEvent (MotionEvent e)
		{
			if (Enabled && _touchListener != null && _touchListener.OnTouch (this, e))
				return true;
			return OnTouchEvent (e);
		}

		public virtual bool OnTouchEvent (MotionEvent e)
		{
			if (!_clickable)
				return false;
			if (e.Action == MotionEventActions.Up)
				PerformClick ();
			return true;
		}

		#endregion

		#region Animation and posting

		public Animation Animation { get; private set; }

		public void StartAnimation (Animation animation)
		{
			Animation = animation;
			animation.Start (this);
		}

		public void ClearAnimation ()
		{
			if (Animation != null)
				Animation.Cancel ();
			Animation = null;
		}

		ViewPropertyAnimator _animator;

		public ViewPropertyAnimator Animate ()
		{
			return _animator ?? (_animator = new ViewPropertyAnimator (this));
		}

		// Runs the action on the main thread, later (at once when there is no main thread).
		public bool Post (Action action)
		{
			// Android keeps actions posted before the view is attached until it is attached; here
			// they go to the main looper, or run, at once.
			var looper = Looper.MainLooper;
			if (looper == null)
				action ();
			else
				looper.Post (action);
			return true;
		}

		#endregion
	}
}
