/*
 * Draws one background dot per ViewPager page and slides a smaller foreground dot across them as
 * the pager scrolls. Setting PageCount or calling SetColors rebuilds the dots through
 * RefreshLayout. AttachViewPager hooks PageScrolled, which passes Anim an overall progress running
 * from 0 on the first page to 1 on the last. The last scroll event is kept so that a rebuild puts
 * the moving dot back at the pager's position. If RefreshLayout runs before a count above one is
 * set, the view is hidden.
 */
using Android.Support.V4.View;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Util;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class PagerIndicator : RelativeLayout
	{
		ViewPager _pager;
		ZoomOutPageTransformer _transformer;
		/// <summary>
		/// Progress per page, equal to 1/(PageCount-1); with 5 pages it is 0.25, so page 2 maps to
		/// 0.5.
		/// </summary>
		float _pageDelta;
		int _pageCount;
		Context _context;
		LinearLayout _linearlayout;
		ImageView _currentImageView;
		int _currentImageWidth;

		CVColor _backgroundColor;
		CVColor _foregroundColor;

		public int PageCount
		{
			get
			{
				return _pageCount;
			}
			set
			{
				// Counts of one or less and repeated values are ignored, which keeps the delta
				// from dividing by zero and avoids needless rebuilds.
				if (value > 1 && _pageCount != value)
				{
					_pageCount = value;
					_pageDelta = 1f / (_pageCount - 1);
					RefreshLayout ();
				}
			}
		}

		public PagerIndicator (Context context) : base (context)
		{
			Initialize (context);
		}

		public PagerIndicator (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize (context);

		}
        
		public PagerIndicator (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Initialize (context);
		}

		private void Initialize (Context context)
		{
			_context = context;
			_currentImageView = new ImageView (_context);
			_transformer = new ZoomOutPageTransformer ();
			_linearlayout = new LinearLayout (_context);
			_linearlayout.LayoutParameters = new RelativeLayout.LayoutParams (RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.MatchParent);
			_linearlayout.Orientation = Orientation.Horizontal;
			// The moving dot is added after the dot row, so it is drawn on top of it.
			this.AddView (_linearlayout);
			this.AddView (_currentImageView);
		}

		Android.Support.V4.View.ViewPager.PageScrolledEventArgs _lastScrolledEventArgs;

		private void RefreshLayout ()
		{
			if (PageCount > 1)
			{
				this.Visibility = ViewStates.Visible;

				// Colors fall back to defaults only when unset, so SetColors takes effect whether
				// it is called before or after PageCount.
				_foregroundColor = _foregroundColor ?? CVColor.DarkGreyColor;
				_backgroundColor = _backgroundColor ?? CVColor.WhiteColor;

				ImageView dot = null;
				var bubbleSize = BubbleSize ();
				var bubbleMargin = BubbleMargin ();

				// The moving dot is half a bubble wide; for example, 36 px bubbles give an 18 px
				// dot.
				_currentImageWidth = bubbleSize / 2;

				_linearlayout.RemoveAllViews ();

				// One drawable and one LayoutParams instance are shared by every background dot.
				ShapeDrawable drawable = new ShapeDrawable (new OvalShape ());
				drawable.Paint.Color = _backgroundColor.ToAndroidColor();
				drawable.Paint.SetStyle (Paint.Style.FillAndStroke);
				drawable.Paint.StrokeWidth = 1;
				drawable.SetIntrinsicHeight (bubbleSize);
				drawable.SetIntrinsicWidth (bubbleSize);

				LinearLayout.LayoutParams dotParams = new LinearLayout.LayoutParams (LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent);
				dotParams.Weight = 1;
				dotParams.SetMargins (bubbleMargin, bubbleMargin, bubbleMargin, bubbleMargin);
				for (var i = 0; i < PageCount; i++)
				{
					dot = new ImageView (_context);
					
					dot.LayoutParameters = dotParams;
					dot.SetImageDrawable (drawable);
					_linearlayout.AddView (dot);
				}
				_linearlayout.Invalidate ();

				ShapeDrawable drawableCurrentImage = new ShapeDrawable (new OvalShape ());
				drawableCurrentImage.Paint.Color = _foregroundColor.ToAndroidColor();
				drawableCurrentImage.Paint.SetStyle (Paint.Style.FillAndStroke);
				drawableCurrentImage.SetBounds (0, 0, bubbleSize, bubbleSize);
				drawableCurrentImage.SetIntrinsicHeight (bubbleSize);
				drawableCurrentImage.SetIntrinsicWidth (bubbleSize);
				_currentImageView.SetImageDrawable (drawableCurrentImage);
				RelativeLayout.LayoutParams relParams = new LayoutParams (_currentImageWidth, _currentImageWidth);
				relParams.AddRule (LayoutRules.CenterVertical, RelativeLayout.True);
				_currentImageView.LayoutParameters = relParams;
				_currentImageView.SetAdjustViewBounds (true);

				// After a rebuild the last scroll event is replayed; before any scroll, the moving
				// dot is placed on the first page.
				if (_lastScrolledEventArgs != null)
				{
					_pager_PageScrolled (_pager, _lastScrolledEventArgs);
				}
				else
				{
					Anim (0);
				}
			}
			else
			{
				this.Visibility = ViewStates.Gone;
			}
		}

		private int BubbleSize ()
		{
			// Converts 18 dp to pixels; for example, density 2 gives 36 px, and BubbleMargin then
			// gives 6 px.
			return (int)TypedValue.ApplyDimension (Android.Util.ComplexUnitType.Dip, 18, Context.Resources.DisplayMetrics);
		}

		private int BubbleMargin ()
		{
			return (BubbleSize() / 6);
		}

		public void SetColors (CVColor foregroundColor, CVColor backgroundColor)
		{
			_foregroundColor = foregroundColor;
			_backgroundColor = backgroundColor;
			RefreshLayout ();
		}

		public void AttachViewPager (ViewPager pager)
		{
			_pager = pager;
			_pager.PageScrolled += _pager_PageScrolled;
		}

		void _pager_PageScrolled (object sender, Android.Support.V4.View.ViewPager.PageScrolledEventArgs e)
		{
			_lastScrolledEventArgs = e;
			// For example, with 5 pages, position 2 and offset 0.4, the progress is 0.25 * 2.4 =
			// 0.6.
			var absoluteProgress = _pageDelta * (e.Position + e.PositionOffset);
			Anim (absoluteProgress);
		}

		void Anim (float absoluteProgress)
		{
			if (_currentImageView != null && PageCount > 1)
			{
				// Each slot is a bubble plus a margin on both sides; with 5 pages, 36 px bubbles
				// and 6 px margins, each slot is 48 px and the total is 240 px.
				int totalWidth = PageCount * (BubbleSize() + BubbleMargin() * 2);
				float pos_x = 0;
				// The position is the first slot's centre minus half the moving dot, plus the
				// first-to-last centre distance times progress: 24 - 9 + 192 * p, which gives 15
				// at p = 0 and 207 at p = 1; the first two terms use integer division.
				pos_x = totalWidth / PageCount / 2 - _currentImageWidth / 2 + (totalWidth - totalWidth / PageCount) * absoluteProgress;

				_currentImageView.SetX(pos_x);

				// Dividing by the delta gives position plus offset, for example 2.3; keeping the
				// fraction and folding values above 0.5 (0.7 becomes 0.3) yields 0 on a page,
				// rising to 0.5 midway between pages.
				var transformProgress = absoluteProgress / _pageDelta;
				transformProgress -= (int)transformProgress;
				if (transformProgress > 0.5)
				{
					transformProgress = 1 - transformProgress;
				}
				_transformer.TransformPage (_currentImageView, transformProgress);
				Invalidate ();

			}
		}
	}

}
