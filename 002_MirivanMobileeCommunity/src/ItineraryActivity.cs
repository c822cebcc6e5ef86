/*
 * Shows an itinerary as a map with one marker per step and a swipeable pager of step cards, both
 * kept on the view model's selected step. The view model arrives through the intent before base
 * creation; the map fragment is added in OnCreate and configured once ready in OnMapReady, which
 * loads the KML route, places markers and follows SelectedStep to zoom the camera and move the
 * pager. Input flows the other way: the arrow labels and page swipes run the view model's select
 * commands, and those handlers and location updates are active only between OnResume and OnPause.
 * StepsPagerAdapter and StepsPagerFragment build the cards, each showing a step's title, HTML
 * instruction and live distance from the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;
using Android.Widget;
using Android.Text;
using Android.Content;
using Android.Graphics;

using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using Android.Gms.Maps.Model;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// Orientation, screen size and keyboard changes are handled without recreating the activity,
    /// so the map, markers and subscriptions survive a rotation.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden,
             UiOptions = UiOptions.SplitActionBarWhenNarrow,
             Theme = "@style/AppTheme")]
	public class ItineraryActivity : BaseActivity, IOnMapReadyCallback
    {
    	/// <summary>
    	/// Intent extra key under which the ItineraryViewModel is passed in.
    	/// </summary>
    	public const string ExtraViewModel = "viewmodel";

    	private ItineraryViewModel _viewmodel;

    	/// <summary>
    	/// Filled in OnMapReady so a later PinIcon change can update the marker already placed for
    	/// that step.
    	/// </summary>
    	private Dictionary<ItineraryStepViewModel, Android.Gms.Maps.Model.Marker> _markerForStep;

    	private ViewPager _pager;
    	private TextView _nextTextview;
    	private TextView _previousTextview;

    	private StepsPagerAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
			// Set before base.OnCreate because GetActionBarTitle reads _viewmodel.Title.
			_viewmodel = Intent.GetExtra<ItineraryViewModel>(ExtraViewModel);

            base.OnCreate(savedInstanceState);

            if (ShouldReturnAfterBaseCreate()) {
                return;
            }

            SetContentView(Resource.Layout.activity_itinerary);

            SupportMapFragment mapFragment = Android.Gms.Maps.SupportMapFragment.NewInstance();
            var transaction = this.SupportFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.fragment_container, mapFragment);
            transaction.Commit();
            // OnMapReady runs later; until then no markers exist and SelectedStep does not move
            // the pager.
            mapFragment.GetMapAsync(this);

            _pager = FindViewById<ViewPager>(Resource.Id.pager);
            _nextTextview = FindViewById<TextView>(Resource.Id.next_textview);
            _previousTextview = FindViewById<TextView>(Resource.Id.previous_textview);

            _nextTextview.Text = ">";
            _previousTextview.Text = "<";

            _adapter = new StepsPagerAdapter(this.SupportFragmentManager, _viewmodel.Steps);
            // Keeps up to five pages on each side of the current one alive, so nearby cards keep
            // their views.
            _pager.OffscreenPageLimit = 5;
            _pager.Adapter = _adapter;

            // WhenAnyValue emits the current value first, so each arrow starts correct and is Gone
            // at the matching end of the itinerary.
            RegisterDisposable(_viewmodel
                .WhenAnyValue(vm => vm.CanSelectNextStep)
                .Subscribe(canSelectNextStep => {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                        _nextTextview.Visibility = (canSelectNextStep) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                    });
                })
            );

            RegisterDisposable(_viewmodel
                .WhenAnyValue(vm => vm.CanSelectPreviousStep)
                .Subscribe(canSelectPreviousStep => {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                        _previousTextview.Visibility = (canSelectPreviousStep) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                    });
                })
            );
        }

        protected override String GetActionBarTitle()
        {
			return _viewmodel.Title;
        }

        protected override void OnResume()
        {
			base.OnResume();

            // Location tracking runs only while visible; OnPause stops it.
            _viewmodel.StartUpdatingUserLocation.Execute(null);

            // Attached here and detached in OnPause, so each handler is attached once per resume
            // and never fires while paused.
            _nextTextview.Click += _nextTextview_Click;
            _previousTextview.Click += _previousTextview_Click;

            _pager.PageSelected += _pager_PageSelected;
        }

        protected override void OnPause()
        {
    		base.OnPause();

            _viewmodel.StopUpdatingUserLocation.Execute(null);

            _nextTextview.Click -= _nextTextview_Click;
            _previousTextview.Click -= _previousTextview_Click;

            _pager.PageSelected -= _pager_PageSelected;
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            googleMap.MyLocationEnabled = true;
            googleMap.UiSettings.CompassEnabled = true;
            googleMap.UiSettings.MapToolbarEnabled = true;
            googleMap.UiSettings.MyLocationButtonEnabled = true;

            // 160dp of bottom padding keeps the map controls and any fitted camera bounds above
            // that strip of the screen.
            var bottomPadding = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 160, this.Resources.DisplayMetrics);
            googleMap.SetPadding(0, 0, 0, bottomPadding);

            // Each non-null KML emitted is passed to the map; null values are dropped.
            RegisterDisposable(_viewmodel.KmlObs.WhereNotNull()
                .Subscribe(kml => googleMap.LoadKMLFile(kml))
            );

            // When selection comes from the arrows, moving the pager raises PageSelected, which
            // runs SelectStep with the step already selected.
            RegisterDisposable(_viewmodel
                .WhenAnyValue(vm => vm.SelectedStep).WhereNotNull()
                .Subscribe(selectedStep => {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                        ZoomOnViewModelSteps(googleMap);
                        // Steps must contain the selected step for IndexOf to give a valid page.
                        _pager.SetCurrentItem(_viewmodel.Steps.IndexOf(selectedStep), true);
                    });
                })
            );

            _markerForStep = new Dictionary<ItineraryStepViewModel, Android.Gms.Maps.Model.Marker>();
            foreach (var step in _viewmodel.Steps) {
                var markerOptions = new MarkerOptions();
                markerOptions.SetPosition(new LatLng(step.Location.Latitude, step.Location.Longitude));
                markerOptions.SetTitle(step.Title);

                // Skip(1) drops the value emitted at subscription, so the handler only runs on
                // later changes, when the marker for this step is already in _markerForStep.
                RegisterDisposable(step
                    .WhenAnyValue(s => s.PinIcon).WhereNotNull()
                    .Skip(1) // Just to avoid the useless first emission - the icon has already been set
                    .Subscribe(pinIcon => {
                        // The whole icon is redrawn from the step, not just the new PinIcon, so
                        // number and colors stay on it.
                        _markerForStep[step].SetIcon(BitmapDescriptorFactory.FromBitmap(IconForStep(step)));
                    })
                );

                markerOptions.InvokeIcon(BitmapDescriptorFactory.FromBitmap(IconForStep(step)));

                var marker = googleMap.AddMarker(markerOptions);
                // Dictionary.Add throws if the same step appears twice in Steps.
                _markerForStep.Add(step, marker);
            }
        }

    	private void _previousTextview_Click(object sender, EventArgs e)
    	{
    		_viewmodel.SelectPreviousStep.Execute(null);
    	}

    	private void _nextTextview_Click(object sender, EventArgs e)
    	{
    		_viewmodel.SelectNextStep.Execute(null);
    	}

    	private void _pager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
    	{
    		// Page position equals step index, since the pager adapter builds its pages from Steps
    		// in order.
    		_viewmodel.SelectStep.Execute(_viewmodel.Steps.ElementAt(e.Position));
    	}

        private Bitmap IconForStep(ItineraryStepViewModel step)
        {
            // Draws the step's pin, number and colors at the drawable's intrinsic size into a
            // bitmap usable as a marker icon.
            var drawable = new StepPinDrawable(step.PinIcon, step.PinNumber, step.PinCircleColor, step.PinNumberColor);
            return drawable.ToBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight);
        }

        /// <summary>
        /// Animates the camera to show the 2 steps of the viewmodel
        /// </summary>
        private void ZoomOnViewModelSteps(GoogleMap googleMap)
        {
            var stepsToZoomOn = _viewmodel.GetStepsToZoomOn();
            var startStep = stepsToZoomOn.Item1;
            var endStep = stepsToZoomOn.Item2;

            // The two steps' min and max coordinates make the bounds; steps at (48.1, 2.3) and
            // (48.0, 2.5) give south-west (48.0, 2.3) and north-east (48.1, 2.5).
            var maxLatitude = Math.Max(startStep.Location.Latitude, endStep.Location.Latitude);
            var maxLongitude = Math.Max(startStep.Location.Longitude, endStep.Location.Longitude);
            var minLatitude = Math.Min(startStep.Location.Latitude, endStep.Location.Latitude);
            var minLongitude = Math.Min(startStep.Location.Longitude, endStep.Location.Longitude);

            var southWest = new LatLng(minLatitude, minLongitude);
            var northEast = new LatLng(maxLatitude, maxLongitude);
            // A 24dp margin keeps both steps off the edges of the map view.
            var margin = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 24, Resources.DisplayMetrics);
            var cameraUpdate = CameraUpdateFactory.NewLatLngBounds(new LatLngBounds(southWest, northEast), margin);

            googleMap.AnimateCamera(cameraUpdate);
        }
	}

    /// <summary>
    /// Builds one card fragment per step; the state pager may destroy offscreen pages and call
    /// GetItem again when they return.
    /// </summary>
    class StepsPagerAdapter : FragmentStatePagerAdapter
    {
    	private IEnumerable<ItineraryStepViewModel> _steps;

    	public StepsPagerAdapter(Android.Support.V4.App.FragmentManager fm, IEnumerable<ItineraryStepViewModel> steps) : base(fm)
    	{
    		_steps = steps;
    	}

    	public override Android.Support.V4.App.Fragment GetItem(int position)
    	{
    		// ElementAt and Count below walk the step sequence on each call.
    		return StepsPagerFragment.NewInstance(_steps.ElementAt(position));
    	}
    	
    	public override int Count
    	{
    		get {
    			return _steps.Count();
    		}
    	}
    }

    /// <summary>
    /// One itinerary card bound to a single step view model; the distance label updates only while
    /// the fragment is resumed.
    /// </summary>
    class StepsPagerFragment : BaseFragment
    {
    	private TextView _distanceTextview;
    	private TextView _titleTextview;
    	private TextView _instructionTextview;
    	private CompositeDisposable _resumed;

		public static StepsPagerFragment NewInstance(ItineraryStepViewModel vm)
		{
			return new StepsPagerFragment {
				ViewModel = vm
			};
		}

		public ItineraryStepViewModel ViewModel { get; private set; }

		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            // Not attached to the container here; the pager adds the returned view itself.
            var view = inflater.Inflate(Resource.Layout.adapter_itinerary_step_element, container, false);

            _distanceTextview = view.FindViewById<TextView>(Resource.Id.distance_textview);
            _titleTextview = view.FindViewById<TextView>(Resource.Id.title_textview);
            _instructionTextview = view.FindViewById<TextView>(Resource.Id.instruction_textview);

            return view;
		}

		public override void OnResume()
		{
			base.OnResume();

			_titleTextview.Text = ViewModel.Title;
			// Title and instruction are set once per resume; the instruction is HTML, rendered
			// into styled text.
			_instructionTextview.TextFormatted = Html.FromHtml(ViewModel.Instruction);

            // What is subscribed here lasts until the next pause.
            _resumed = new CompositeDisposable();
            _resumed.Add(ViewModel
                .WhenAnyValue(vm => vm.FormattedDistanceFromUser)
                .Subscribe(distance => {
                    // Distance updates may arrive off the UI thread, so the label is set through
                    // the dispatcher.
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                        _distanceTextview.Text = distance;
                    });
                })
            );
		}

		public override void OnPause()
		{
			base.OnPause();
			// Disposing ends the distance subscription; clearing the field makes a second pause
			// without a resume do nothing.
			if (_resumed != null) {
				_resumed.Dispose();
				_resumed = null;
			}
		}
    }
}
