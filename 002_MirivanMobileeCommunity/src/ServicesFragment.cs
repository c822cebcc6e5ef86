/*
 * Shows a grid of services under an optional parent service, with header and footer images and an
 * optional background image. It builds its own ServicesViewModel in OnCreate from the "parentid"
 * argument and starts loading at once, so NewInstance only needs ids. The local _services list is
 * handed to the adapter and refilled when the view model's Services change and on resume, while
 * configuration changes recompute the column count from screen width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reactive.Disposables;
using ReactiveUI;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Android.Support.Design.Widget;
using Android.OS;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using Xamarin;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Graphics;

namespace Mirivan.Mobile.eCommunity
{
	public class ServicesFragment : BaseFragment, IViewFor<ServicesViewModel>
	{
        RecyclerView _recyclerview;
        ImageView _backgroundImageView;
        CustomGridLayoutManager _layoutManager;
        BaseServicesAdapter _adapter;
        List<ServiceViewModel> _services;
        string _contract;
        bool _hasHeader;

        public class Customize {
            /// <summary>
            /// Optional global decoration added to every ServicesFragment grid; when it is null, no
            /// spacing decoration is added at all.
            /// </summary>
            public static RecyclerView.ItemDecoration ItemDecoration;
        }

		public static ServicesFragment NewInstance (string parentId, string contract)
		{	
            var frag = new ServicesFragment ();
			var bundle = new Bundle ();
			bundle.PutString ("parentid", parentId);
			bundle.PutString ("contract", contract);	
			frag.Arguments = bundle;
			return frag;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
            _contract = Arguments.GetString("contract");
            string parentId = Arguments.GetString("parentid");
            Service service = null;
            // Without a parent id the view model is built with a parameterless loading view model
            // and a null service.
            if (parentId != null) {
                service = Service.Find(parentId);
            }
            this.ViewModel = new ServicesViewModel (parentId != null ? new ServicesLoadingViewModel (parentId) : new ServicesLoadingViewModel (), service, null, null, null, null);
            // Loading starts here, before any view exists; _services takes whatever Services
            // already holds, and later results arrive through the Services.Changed binding in
            // SetupBindings.
            this.ViewModel.ServicesLoadingViewModel.LoadData.Execute (null);
			_services = new List<ServiceViewModel>();
			if (ViewModel.Services != null && ViewModel.Services.Count > 0) {
				_services.AddRange(ViewModel.Services.ToList());
			}

            // Adapter lookup: contract-specific first, then the shared "servicesbaseadapter" key,
            // then a default ServicesAdapter.
            this._adapter = DI.GetService<BaseServicesAdapter>(_contract);
            if (_adapter == null) {
                _adapter = DI.GetService<BaseServicesAdapter>("servicesbaseadapter");
            }
            if (_adapter == null) {
                _adapter = new ServicesAdapter(true, -1);
            }
            _adapter.Context = this.Activity;
            _adapter.Inflater = LayoutInflater.FromContext(this.Activity);
            _adapter.Services = _services;
            _adapter.SelectServiceAtPositionCommand = ViewModel.SelectServiceAtIndexCommand;
		}

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var rootView = inflater.Inflate (Resource.Layout.fragment_services, container, false);

            _recyclerview = rootView.FindViewById<RecyclerView> (Resource.Id.recyclerview);
            _backgroundImageView = rootView.FindViewById<ImageView>(Resource.Id.background_imageview);

            if (ServicesFragment.Customize.ItemDecoration != null) {
                _recyclerview.AddItemDecoration(ServicesFragment.Customize.ItemDecoration);
            }
            _recyclerview.HasFixedSize = true;
            _layoutManager = new CustomGridLayoutManager(this.Activity, GetNumberOfColumns());
            _adapter.LayoutManager = _layoutManager;
            _recyclerview.SetLayoutManager(_layoutManager);
            _adapter.SetRecyclerView(_recyclerview);

            _recyclerview.SetAdapter (_adapter);

            // The background image is loaded from file only when the layout contains the
            // background view and the view model gives a path.
            if(_backgroundImageView != null && ViewModel != null && ViewModel.BackgroundImagePath != null)
            	ImageViewTool.SetImageFromFile(ViewModel.BackgroundImagePath, _backgroundImageView, null);

            var header = new ImageView(this.Activity);
            header.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent);
            header.SetScaleType(ImageView.ScaleType.CenterCrop);
            header.SetAdjustViewBounds(true);
            header.Clickable = false;
            _adapter.SetHeader(header);
            _hasHeader = true;
            var footer = new ImageView(this.Activity);
            footer.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent);
            footer.SetScaleType(ImageView.ScaleType.CenterCrop);
            footer.SetAdjustViewBounds(true);
            _adapter.SetFooter(footer);
            footer.Clickable = false;
			header.Click += header_Click;
			footer.Click += footer_Click;
			// WhenAnyValue emits the current image immediately and again on every change, keeping
			// the header image up to date.
			this.ViewModel.HeaderImageViewModel.WhenAnyValue(vm=>vm.Image).Subscribe((CVImage image)=>
			   {
					ImageViewTool.SetImageCVImage(image, header, null);
			   });
			this.ViewModel.FooterImageViewModel.WhenAnyValue(vm => vm.Image).Subscribe((CVImage image) =>
				{
					ImageViewTool.SetImageCVImage(image, footer, null);
				});
            return rootView;
        }


		public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
            // Removes and recycles the current cells, then sets the span count from the new width,
            // so the grid lays out again with the new number of columns.
            if (_recyclerview != null) {
                CustomGridLayoutManager layout = _recyclerview.GetLayoutManager() as CustomGridLayoutManager;
                layout.RemoveAndRecycleAllViews(new RecyclerView.Recycler(_recyclerview));
                layout.SpanCount = GetNumberOfColumns();
                _recyclerview.SetLayoutManager(layout);
            }
        }

        protected override IEnumerable<IDisposable> SetupBindings()
        {
            // Each change in the Services collection is copied into _services on the UI thread,
            // and the adapter is then notified.
            yield return ViewModel.Services.Changed.Subscribe(_=>
            {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>
				{
	                _services.Clear();
	                _services.AddRange (ViewModel.Services.ToList ());
	                _adapter.NotifyDataSetChanged();
				});
            });
        }

        public override void OnResume ()
        {
            base.OnResume();
            // Reloads _services from the view model each time the fragment resumes, provided
            // Services is set.
            if (ViewModel.Services != null) {
                _services.Clear();
                _services.AddRange(ViewModel.Services.ToList());
                _adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Header and footer taps run their image view model's command with a null parameter, and
        /// only when a command is set.
        /// </summary>
        void header_Click (object sender, EventArgs e)
		{
			if (ViewModel.HeaderImageViewModel.Command != null)
				ViewModel.HeaderImageViewModel.Command.Execute(null);
		}

		void footer_Click (object sender, EventArgs e)
		{
			if (ViewModel.FooterImageViewModel.Command != null)
				ViewModel.FooterImageViewModel.Command.Execute(null);
		}

        /// <summary>
        /// One column per 360 dp of screen width, never fewer than 1: 1080 dp gives 3, 700 dp gives
        /// 1, and 300 dp gives 0, raised to 1.
        /// </summary>
        private int GetNumberOfColumns() {
            return Math.Max(base.Resources.Configuration.ScreenWidthDp / 360, 1);
        }

		#region IViewFor implementation
		public ServicesViewModel ViewModel { get; set; }

		object IViewFor.ViewModel {
			get { return ViewModel; }
			set { ViewModel = (ServicesViewModel )value; }
		}
		#endregion
	}
}
