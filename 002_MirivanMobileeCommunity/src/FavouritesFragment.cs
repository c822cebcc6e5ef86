/*
 * Shows the user's favourites in a grid RecyclerView, using the view model of the host activity,
 * which must implement IViewFor<FavouritesViewModel>. OnCreate runs the load and ordering commands
 * and copies the favourites into a local list. It hands that list to an adapter taken from DI, or
 * to a FavouritesAdapter when none is registered. OnCreateView builds the grid, the item spacing
 * and the header and footer image views, whose images follow the view model. The adapter holds the
 * same list instance, so the bindings and OnResume clear and refill it in place before notifying
 * the adapter.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;
using System.Collections.Generic;
using System.Reactive.Linq;
using Android.Util;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
    public class FavouritesFragment : BaseFragment, IViewFor<FavouritesViewModel>
    {
        RecyclerView _recyclerview;
        TextView _emptyTextview;

		BaseFavouritesAdapter _adapter;
        /// <summary>
        /// The adapter receives this exact list instance, so it is always cleared and refilled,
        /// never replaced, to keep the adapter's view current.
        /// </summary>
        List<ProximityElement<FavouriteViewModel>> _favourites;
        bool _hasHeader;
        CustomGridLayoutManager _layoutManager;

        public static FavouritesFragment NewInstance()
        {
            return new FavouritesFragment();
        }
            
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The cast throws if the host activity does not implement
            // IViewFor<FavouritesViewModel>; ViewModel must be set here because every later step
            // reads it.
            ViewModel = ((IViewFor<FavouritesViewModel>)Activity).ViewModel;

            // Loading runs first and ordering by the user's position second, and the snapshot
            // below reads Favourites right after both.
            ViewModel.LoadFavourites.Execute(null);
            ViewModel.OrderItemsUsingUserPosition.Execute(null);

            _favourites = new List<ProximityElement<FavouriteViewModel>>();

            // A null or empty collection leaves the local list empty; the Changed binding or
            // OnResume fills it later.
            if (ViewModel.Favourites != null && ViewModel.Favourites.Count > 0)
            {
                _favourites.AddRange(ViewModel.Favourites.ToList());
            }
				
			// A keyed DI registration can supply a different BaseFavouritesAdapter; a null result
			// falls back to the default FavouritesAdapter.
			_adapter = DI.GetService<BaseFavouritesAdapter>("favouritesbaseadapater");

			if (_adapter == null) {
				_adapter = new FavouritesAdapter();
			}

			// All adapter inputs are set here, before OnCreateView gives it the layout manager and
			// attaches it to the RecyclerView.
			_adapter.Context = Activity;
			_adapter.CellHeight = ViewModel.CellHeight;
            _adapter.Inflater = LayoutInflater.FromContext(Activity);
            _adapter.Favourites = _favourites;
            _adapter.SelectItemAtPositionCommand = ViewModel.SelectFavoriteAtIndex;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.fragment_favourites, container, false);

            _recyclerview = v.FindViewById<RecyclerView>(Resource.Id.recyclerview);
            _emptyTextview = v.FindViewById<TextView>(Resource.Id.empty_textview);

            _recyclerview.HasFixedSize = true;

            // Column count comes from the current screen width, e.g. 720 dp gives 2 columns.
            _layoutManager = new CustomGridLayoutManager(Activity, GetNumberOfColumns(Resources.Configuration.ScreenWidthDp));

            // The adapter gets the same layout manager instance that the RecyclerView uses below.
            _adapter.LayoutManager = _layoutManager;

            _adapter.SetRecyclerView(_recyclerview);

            // Converts 2 dp to pixels for the current density, e.g. density 3 gives 6 px of top
            // and bottom spacing per item.
            int small_padding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 2, Resources.DisplayMetrics);
            _recyclerview.AddItemDecoration(new ItemsSpacesItemDecoration(0, small_padding, 0, small_padding));

            _recyclerview.SetLayoutManager(_layoutManager);

            _recyclerview.SetAdapter(_adapter);

            _recyclerview.SetBackgroundResource(Android.Resource.Color.Transparent);

            ImageView header = new ImageView(Activity);
            // -1 and -2 are MATCH_PARENT and WRAP_CONTENT, so the image spans the full width and
            // its height follows the scaled image.
            header.LayoutParameters = new AbsListView.LayoutParams(-1, -2);
            header.SetScaleType(ImageView.ScaleType.CenterCrop);
            header.SetAdjustViewBounds(true);
            header.Clickable = false;

            _adapter.SetHeader(header);
            _hasHeader = true;

            ImageView footer = new ImageView(Activity);
            footer.LayoutParameters = new AbsListView.LayoutParams(-1, -2);
            footer.SetScaleType(ImageView.ScaleType.CenterCrop);
            footer.SetAdjustViewBounds(true);
            footer.Clickable = false;

            _adapter.SetFooter(footer);

            if (ViewModel.HeaderImageViewModel != null)
            {
                // WhenAnyValue emits the current Image first and then every change, so an image
                // that is already loaded shows at once.
                ViewModel.HeaderImageViewModel.WhenAnyValue(vm => vm.Image)
						.Subscribe(image => ImageViewTool.SetImageCVImage(image, header));
            }

            if (ViewModel.FooterImageViewModel != null)
            {
                ViewModel.FooterImageViewModel.WhenAnyValue(vm => vm.Image)
                        .Subscribe(image => ImageViewTool.SetImageCVImage(image, footer));
            }

            return v;
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // The new column count is computed from the width in the current Resources
            // configuration.
            int screenWidth = Resources.Configuration.ScreenWidthDp;

            RefreshNumberOfColumns(screenWidth);
        }

        /// <summary>
        /// Does nothing until OnCreateView has created the RecyclerView; setting the layout manager
        /// again makes the grid lay out with the new span count, e.g. 400 dp to 800 dp goes from 1
        /// to 2 columns.
        /// </summary>
        public void RefreshNumberOfColumns(int widthInDp)
        {
            if (_recyclerview != null)
            {
                CustomGridLayoutManager layoutManager = _recyclerview.GetLayoutManager() as CustomGridLayoutManager;
                layoutManager.SpanCount = GetNumberOfColumns(widthInDp);

                _recyclerview.SetLayoutManager(layoutManager);
            }
        }

        /// <summary>
        /// Each subscription is yielded as an IDisposable for the base class to manage, and each
        /// one touches views only through the shared UI-thread dispatcher.
        /// </summary>
        protected override IEnumerable<IDisposable> SetupBindings()
        {
            // Any change to the collection replaces the whole local copy with a fresh snapshot and
            // redraws every item.
            yield return ViewModel.Favourites.Changed.Subscribe(
                _ => CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
            {
                _favourites.Clear();
                _favourites.AddRange(ViewModel.Favourites.ToList());
                _adapter.NotifyDataSetChanged();
            }));

            yield return ViewModel.WhenAnyValue(vm => vm.IsEmpty).Subscribe(empty =>
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
            {
                // The empty label is shown only while IsEmpty is true; its text comes from
                // StatusText below.
                _emptyTextview.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
            }));

			yield return ViewModel.WhenAnyValue(vm => vm.StatusText).Subscribe(text =>
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => 
			{
				_emptyTextview.Text = text;
			}));
        }

        public override void OnResume()
        {
            base.OnResume();

            // Refreshes the local copy on every resume, separately from the Changed subscription.
            if (ViewModel.Favourites != null)
            {
                _favourites.Clear();
                _favourites.AddRange(ViewModel.Favourites.ToList());
                _adapter.NotifyDataSetChanged();
            }
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        int GetNumberOfColumns(int widthInDp)
        {
            // Uses integer division with a floor of 1: 359 dp gives 0, which becomes 1, and 1079
            // dp gives 2.
            return Math.Max(widthInDp / 360, 1);
        }

        #region IViewFor implementation

        FavouritesViewModel _ViewModel;

        public FavouritesViewModel ViewModel
        {
            get { return _ViewModel; }
            set { _ViewModel = value; }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // The setter casts, so assigning an object that is not a FavouritesViewModel throws
            // InvalidCastException.
            set { ViewModel = (FavouritesViewModel)value; }
        }

        #endregion
    }
}
