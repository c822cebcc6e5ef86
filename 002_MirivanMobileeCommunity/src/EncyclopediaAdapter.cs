/*
 * Shows encyclopedia folder children as RecyclerView rows. The adapter reads the sequence by
 * position for count and binding. Each nested ViewHolder sets the background color and name, then
 * keeps a live subscription to the child's Icon. That subscription is held in a
 * CompositeDisposable, which is disposed on rebind and on recycle.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Content;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using System.Reactive.Disposables;

namespace Mirivan.Mobile.eCommunity
{
    public class EncyclopediaAdapter : RecyclerView.Adapter
    {
		IEnumerable<EncyclopediaFolderChildViewModel> _children;
		Context _context;

		LayoutInflater _inflater;

        public EncyclopediaAdapter (IEnumerable<EncyclopediaFolderChildViewModel> children, Context context)
        {
			_children = children;
			_context = context;
			_inflater = LayoutInflater.From(context);
        }
		public override int ItemCount
		{
			get {
				// Count() and ElementAt enumerate the sequence on each call unless it is a
				// list-like collection.
				return _children.Count();
			}
		}

		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			var childViewModel = _children.ElementAt(position);
			var viewholder = holder as ViewHolder;

			viewholder.ConfigureWithViewModel(childViewModel);
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			// The row layout is inflated without a parent view group.
			return new ViewHolder(_inflater.Inflate(Resource.Layout.adapter_encyclopedia, null));
		}

		/// <summary>
		/// Disposing on recycle stops icon updates from an old child from reaching a row that now
		/// shows something else.
		/// </summary>
		public override void OnViewRecycled (Java.Lang.Object holder)
		{
			base.OnViewRecycled (holder);
			var viewholder = holder as ViewHolder;
			if (viewholder!= null) {
				viewholder.TearDownBindings();
			}
		}

		class ViewHolder : RecyclerView.ViewHolder
		{
			TextView _titleTextview;
			ImageView _iconImageview;
			FrameLayout _backgroundFramelayout;
			CompositeDisposable _subs;
			public ViewHolder (View itemView) : base(itemView){
				_titleTextview = ItemView.FindViewById<TextView>(Resource.Id.title_textview);
				_iconImageview = ItemView.FindViewById<ImageView>(Resource.Id.icon_imageview);
				_backgroundFramelayout = ItemView.FindViewById<FrameLayout>(Resource.Id.background_framelayout);
			}

			public void ConfigureWithViewModel(EncyclopediaFolderChildViewModel vm) {

				// Any earlier subscriptions are disposed first, so rebinding a holder replaces its
				// bindings instead of stacking them.
				TearDownBindings();
				_subs = new CompositeDisposable();
				_backgroundFramelayout.SetBackgroundColor(vm.BackgroundColor.ToAndroidColor());

				_titleTextview.Text = vm.Name;

				// Null icons are skipped. Non-null ones are set on the UI thread, including the
				// current value emitted at subscribe time.
				var subIconImage = vm
					.WhenAnyValue(viewmodel => viewmodel.Icon)
					.WhereNotNull()
					.Subscribe(icon => 
				{
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => 
					{
						ImageViewTool.SetImageCVImage(icon, _iconImageview);
					});
				});				
				_subs.Add(subIconImage);
			}
			public void TearDownBindings()
			{
				if (_subs != null) {
					_subs.Dispose();
					_subs = null;
				}
			}
		}
    }
}
