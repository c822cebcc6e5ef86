/*
 * Lists a form's attachments in a one-column RecyclerView and opens a tapped file through the
 * router, with a MIME type taken from its extension. The view model must be set, through
 * NewInstance, before OnCreate. OnCreate builds the adapter and subscribes to attachment changes,
 * and OnCreateView later attaches that adapter. Once the list becomes empty, the hosting activity
 * is closed.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Content;
using System.Reactive.Linq;
using Android.Widget;
using System.Reactive;
using ReactiveUI;
using Android.Support.V7.Widget;
using System.Reactive.Subjects;
using System.IO;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;

namespace Mirivan.Mobile.eCommunity
{
	public class FormAttachmentsFragment : BaseFragment, IViewFor<FormAttachmentsViewModel>, RecyclerViewItemClickSupport.IOnItemClickListener
	{
		RecyclerView _recyclerview;
		FormAttachmentsAdapter _adapter;

		public static FormAttachmentsFragment NewInstance(FormAttachmentsViewModel vm)
		{
			return new FormAttachmentsFragment()
			{
				ViewModel = vm
			};
		}
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The adapter is built here, before OnCreateView runs, so the view can attach it and
			// the change subscription has something to refresh.
			_adapter = new FormAttachmentsAdapter(ViewModel);

			this.SetupBindings();

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = inflater.Inflate(Resource.Layout.fragment_form_attachments, container, false);

			_recyclerview = root.FindViewById<RecyclerView>(Resource.Id.recyclerview);

			// A span count of 1 makes the grid a single-column list.
			_recyclerview.SetLayoutManager(new GridLayoutManager(this.Activity, 1));
			_recyclerview.SetAdapter(_adapter);

			_recyclerview.AddOnItemClickListener(this);

			return root;
		}


		public void OnItemClickAtIndex(int index)
		{
			

			// The clicked position indexes the view model's list directly. For example, "scan.pdf"
			// gives the extension ".pdf" for the MIME lookup.
			var path = this.ViewModel.Attachments[index].FilePath;
			var mimetype = Mirivan.Mobile.Toolkit.MimeType.FromExtension(Path.GetExtension(path));

			IECommunityRouter router = DI.GetService<IECommunityRouter>();
			router.NavigateToFile(path, mimetype, true);

		}

		void SetupBindings()
		{
			this.RegisterDisposable(ViewModel.Attachments.Changed.Subscribe(_ => {

				// An emptied list closes the screen instead of leaving a blank list.
				if(ViewModel.Attachments.Count == 0)
				{
					Activity.Finish();
					return;
				}

				// A change can arrive before the view exists, and then there is nothing to refresh
				// yet. The refresh runs through the UI thread dispatcher so that a change raised
				// on another thread can still touch the view.
				if(_adapter != null && _recyclerview != null) {
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
						_adapter.NotifyDataSetChanged();

					});
				}
			}));

		}

		#region IViewFor implementation

		public FormAttachmentsViewModel ViewModel
		{
			get;
			set;
		}

		object IViewFor.ViewModel {
			get {
				return this.ViewModel;
			}
			set {
				this.ViewModel = (FormAttachmentsViewModel)value;
			}
		}
		#endregion
	}
}
