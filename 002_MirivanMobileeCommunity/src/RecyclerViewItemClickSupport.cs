/*
 * Adds item-click reporting to a RecyclerView through an extension method. An item touch listener
 * watches each Down event, finds the child view under it, records that child's adapter position
 * and attaches a shared TouchListener to the view. When that view later sees an Up, the listener
 * reports the recorded index to the IOnItemClickListener. Neither listener consumes events, so
 * scrolling and the row's own handling continue as usual.
 */
using System;

using Android.Support.V7.Widget;
using Android.Views;
using Android.Runtime;

namespace Mirivan.Mobile.eCommunity
{
    public static class RecyclerViewItemClickSupport
    {


		public static void AddOnItemClickListener(this RecyclerView view, IOnItemClickListener listener){
			AddSupportInRecyclerView(view, listener);
		}

		public static void AddSupportInRecyclerView(RecyclerView recyclerview, IOnItemClickListener listener){
			recyclerview.AddOnItemTouchListener(new RecyclerViewItemTouchListener(recyclerview, listener));
		}

		private class RecyclerViewItemTouchListener : Java.Lang.Object, RecyclerView.IOnItemTouchListener
		{
			RecyclerView _recyclerview;
			IOnItemClickListener _listener;

			TouchListener _touchListener;

			public RecyclerViewItemTouchListener(RecyclerView recyclerview, IOnItemClickListener listener){
				_recyclerview = recyclerview;
				_listener = listener;
				_touchListener = new TouchListener(_listener);
			}

			public bool OnInterceptTouchEvent(RecyclerView rv, MotionEvent e){
				if (e != null && rv != null && _recyclerview != null && _listener != null && _touchListener != null) {
					var action = e.Action;
					// Only Down is inspected. The one TouchListener instance is reused for every
					// child, and its CurrentViewIndex is overwritten with each new touch.
					if (action == MotionEventActions.Down) {
						var view = _recyclerview.FindChildViewUnder (e.GetX (), e.GetY ());
						if (view != null) {
							var childPosition = _recyclerview.GetChildPosition (view);
							_touchListener.CurrentViewIndex = childPosition;
							view.SetOnTouchListener (_touchListener);
						}
					}
				}
				return false;
			}
			public void OnTouchEvent(RecyclerView rv, MotionEvent e){}
			public void OnRequestDisallowInterceptTouchEvent (bool disallowIntercept){}
		}

		private class TouchListener : Java.Lang.Object, View.IOnTouchListener
		{
			IOnItemClickListener _listener;

			public int CurrentViewIndex{
				get;
				set;
			}

			public TouchListener(IOnItemClickListener listener){
				_listener = listener;
			}

			public bool OnTouch(View v, MotionEvent e)
			{
				var action = e.Action;
				// An Up reports the index recorded at the matching Down. Returning false leaves
				// the event for the view's other handling.
				if (action == MotionEventActions.Up) {
					ElementClicked(e);					
				}
				return false;
			}

			void ElementClicked(MotionEvent e){
				_listener.OnItemClickAtIndex(CurrentViewIndex);
			}
		}

		public interface IOnItemClickListener
		{
			void OnItemClickAtIndex(int index);
		}

    }
}
