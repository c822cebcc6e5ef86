/*
 * Shows a circuit's steps in two ways: a grid list whose column count follows the screen width,
 * and a Google map with one marker per step. The list fragment builds its adapter from the view
 * model's Steps in OnCreate, sets up the RecyclerView in OnCreateView, and passes the index of
 * each tapped item to SelectStepAtIndexCommand. The map fragment treats the first camera change as
 * the sign that the map is ready. It then builds the markers and loads KML, and rebuilds the
 * markers whenever the Steps collection changes. Its subscriptions go into one CompositeDisposable
 * that is created in OnCreate and disposed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Gms.Maps;

using Mirivan.Mobile.Toolkit;
using System.Reactive.Disposables;

namespace Mirivan.Mobile.eCommunity
{
	#region Headers
	public class CircuitStepsFragment : BaseFragment, IViewFor<StepsViewModel>, RecyclerViewItemClickSupport.IOnItemClickListener
	{
		#region Constructor
		public static CircuitStepsFragment NewInstance(StepsViewModel vm)
		{
			return new CircuitStepsFragment {
				ViewModel = vm
			};
		}
		#endregion
		#region Life cycle
		RecyclerView _recyclerview;
		RecyclerView.Adapter _adapter;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// The adapter is built before any view exists, so ViewModel must already be set, as
			// NewInstance does.
			_adapter = new StepsAdapter(Activity, ViewModel.Steps);
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_circuit_steps, container, false);
			_recyclerview = view.FindViewById<RecyclerView>(Resource.Id.recyclerview);
			_recyclerview.SetBackgroundColor(CVColor.GreyColor.ToAndroidColor());
			_recyclerview.HasFixedSize = true;
			// 2 dip converted to whole pixels, e.g. 6 px at density 3.0, used as two of the four
			// decoration offsets with the other two zero.
			var spacingBetweenRows = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 2, Resources.DisplayMetrics);
			_recyclerview.AddItemDecoration(new ItemsSpacesItemDecoration(0, spacingBetweenRows, 0, spacingBetweenRows));
			_recyclerview.SetLayoutManager(new GridLayoutManager(Activity, GetNumberOfColumns()));
			_recyclerview.SetAdapter(_adapter);
			RecyclerViewItemClickSupport.AddOnItemClickListener(_recyclerview, this);
			// When a customization hook is set, its result replaces the grey background set above;
			// the hook receives that grey as input.
			if (Customize.ConfigureTextColor != null)
			{
				_recyclerview.SetBackgroundColor(Customize.ConfigureTextColor(CVColor.GreyColor.ToAndroidColor()));
			}
			return view;
		}

		/// <summary>
		/// Does nothing before the view exists or when the layout manager is not a grid; otherwise
		/// it applies the current column count and invalidates the list.
		/// </summary>
		public void RefreshNumberOfColumns()
		{
			if (_recyclerview!=null)
			{
				var gridmanager= _recyclerview.GetLayoutManager() as GridLayoutManager;
				if (gridmanager!=null)
				{
					gridmanager.SpanCount = GetNumberOfColumns();
					_recyclerview.Invalidate();
				}
			}
		}

		public override void OnResume()
		{
			base.OnResume();
			// Rebinds every row on each resume, so the list shows any change made to the steps
			// while the fragment was off screen.
			_adapter.NotifyDataSetChanged();
		}

		#endregion
		#region Item interaction
		public void OnItemClickAtIndex(int index)
		{
			ViewModel.SelectStepAtIndexCommand.Execute(index);
		}
		#endregion
		#region IViewFor<StepsViewModel>
		StepsViewModel _ViewModel;
		public StepsViewModel ViewModel
		{
			get { return _ViewModel; }
			set { _ViewModel = value; }
		}
		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			set { ViewModel = (StepsViewModel)value; }
		}
		#endregion

		public override void OnPause()
		{
			base.OnPause();
		}

		#region Grid view columns
		private int GetNumberOfColumns()
		{
			// One column per full 360 dp of width, never fewer than one: 359 dp gives max(0,1)=1,
			// 720 dp gives 2, and 1000 dp also gives 2 because of integer division.
			return Math.Max(Resources.Configuration.ScreenWidthDp / 360, 1);
		}
		#endregion
	}
	#endregion
	#region Map
	public class CircuitStepsMapFragment : SupportMapFragment, IViewFor<StepsMapViewModel>
	{
		#region Constructor
		public static CircuitStepsMapFragment NewInstance(StepsMapViewModel mapVM)
		{
			return new CircuitStepsMapFragment {
				ViewModel = mapVM
			};
		}
		#endregion
		#region Life cycle
		CompositeDisposable _subscribers;
		bool _mapIsLoaded;
		/// <summary>
		/// Marker id to step, used to resolve info window taps; kept in step with the reverse map
		/// below, which is used to remove markers and update their icons.
		/// </summary>
		Dictionary<string, StepViewModel> _stepVMForMarker;
		Dictionary<StepViewModel, Android.Gms.Maps.Model.Marker> _markerForStepVM;

		/// <summary>
		/// Kept so the custom tile overlay is added only once across resumes.
		/// </summary>
		Android.Gms.Maps.Model.TileOverlay _currentTiles;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			_subscribers = new CompositeDisposable();
		}

		public override void OnResume()
		{
			base.OnResume();
			// CameraChange is never unhooked, so it is hooked only until the map has loaded; later
			// resumes do not attach a second handler.
			if (!_mapIsLoaded)
			{
				Map.CameraChange += Map_CameraChange;
			}
			// Paired with the removal in OnPause, so exactly one handler is attached while the
			// fragment is resumed.
			Map.InfoWindowClick += Map_InfoWindowClick;
			if (ViewModel.TilesDirectory!=null && _currentTiles == null)
			{
				_currentTiles = Map.UseCustomMapTiles(ViewModel.TilesDirectory, Activity);
			}
		}
		#endregion
		#region Map loading
		void Map_InfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
		{
			// The indexer throws KeyNotFoundException for a marker id that SetupMarkers did not
			// record.
			var stepVM = _stepVMForMarker[e.Marker.Id];
			ViewModel.StepsViewModel.SelectStepCommand.Execute(stepVM);
		}

		void Map_CameraChange(object sender, GoogleMap.CameraChangeEventArgs e)
		{
			// The flag makes the one-time map setup run on the first camera change only.
			if (!_mapIsLoaded)
			{
				//Google map is ready
				_mapIsLoaded = true;
				Map.UiSettings.CompassEnabled = true;
				Map.UiSettings.MyLocationButtonEnabled = true;
				Map.MyLocationEnabled = true;

				//Setup features
				SetupMarkers();
				SetupKML();
			}
			#pragma warning disable 612
			// Runs on every camera change: a zoom above the maximum snaps back, e.g. 19 becomes 18
			// when MaxZoom is 18.
			if (Map.CameraPosition.Zoom > AResource.Map.MaxZoom)
			{
				CameraUpdate cameraUpdate = CameraUpdateFactory.ZoomTo((float)AResource.Map.MaxZoom);
				Map.MoveCamera(cameraUpdate);
			}
			#pragma warning restore 612
		}
		#endregion
		#region Markers
		void SetupMarkers()
		{
			_stepVMForMarker = new Dictionary<string, StepViewModel>();
			_markerForStepVM = new Dictionary<StepViewModel, Android.Gms.Maps.Model.Marker>();
			// StartWith emits one value at once, so markers are built right away and then rebuilt
			// on each Changed event.
			RegisterDisposable(
				ViewModel.StepsViewModel.Steps.Changed.StartWith(default(System.Collections.Specialized.NotifyCollectionChangedEventArgs))
							   .Subscribe(_ =>
				{
					//Removes markers
					if (_markerForStepVM!=null)
					{
						// Removes every existing marker from the map and replaces both maps, so
						// stale ids cannot resolve to steps.
						foreach (var markerForStepVM in _markerForStepVM)
						{
							markerForStepVM.Value.Remove();
						}
						_markerForStepVM = new Dictionary<StepViewModel, Android.Gms.Maps.Model.Marker>();
						_stepVMForMarker = new Dictionary<string, StepViewModel>();
					}
					_stepVMForMarker.Clear();
					_markerForStepVM.Clear();
					var steps = ViewModel.StepsViewModel.Steps;
					// ToList forces the lazy Select to run for every step; the marker creation
					// inside the lambda is the work that matters.
					steps.Select(stepVM =>
					{
						var markerOptions = new Android.Gms.Maps.Model.MarkerOptions();
						markerOptions.SetPosition(new Android.Gms.Maps.Model.LatLng(stepVM.Latitude, stepVM.Longitude));
						markerOptions.SetTitle(stepVM.Title);
						// Guidance steps are anchored at their centre; other step types keep the
						// default anchor.
						if (stepVM.Type == StepType.Guidance)
						{
							markerOptions.Anchor(0.5f, 0.5f);
						}
						// Markers and both dictionary entries are created through the UI
						// dispatcher.
						CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
						{
							var marker = Map.AddMarker(markerOptions);
							_stepVMForMarker.Add(marker.Id, stepVM);
							_markerForStepVM.Add(stepVM, marker); 
						});
						// WhenAnyValue emits the current PinImage at once and again on each
						// change, and the icon is redrawn each time. The TryGetValue check skips
						// the update when the step has no marker.
						RegisterDisposable(
							stepVM.WhenAnyValue(vm => vm.PinImage)
								  .Subscribe(pin =>
							{
								CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
								{
									Android.Gms.Maps.Model.Marker marker;
									if (_markerForStepVM.TryGetValue(stepVM, out marker) && marker != null)
									{
										var stepPinDrawable = new StepPinDrawable(pin, stepVM.PinNumber, stepVM.PinCircleColor, stepVM.PinNumberColor);
										var bitmap = stepPinDrawable.ToBitmap(stepPinDrawable.IntrinsicWidth, stepPinDrawable.IntrinsicHeight);
										marker.SetIcon(Android.Gms.Maps.Model.BitmapDescriptorFactory.FromBitmap(bitmap));
									}
								});
							})
						);
						return markerOptions;
					}).ToList();
					Map.MoveCameraToMarkers(steps, CVAndroidApp.AppContext);
				})
			);
		}
		#endregion
		#region Kml
		/// <summary>
		/// The subscription is registered before LoadData runs, so a KmlFile set by loading is
		/// drawn; null values are skipped.
		/// </summary>
		void SetupKML()
		{
			RegisterDisposable(
				ViewModel.WhenAnyValue(vm => vm.KmlFile)
					.Where(kmlFile => kmlFile != null)
				.Subscribe(kmlFile =>
				{
					Map.LoadKMLFile(kmlFile);
				})
			);
			ViewModel.LoadData.Execute(null);
		}
		#endregion
		#region Hooks
		public override void OnPause()
		{
			base.OnPause();
			Map.InfoWindowClick -= Map_InfoWindowClick;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (_subscribers != null)
			{
				// After this, RegisterDisposable drops any new subscription because the field is
				// null.
				_subscribers.Dispose();
				_subscribers = null;
			}
		}
		#endregion
		#region IViewFor<StepsMapViewModel>
		StepsMapViewModel _ViewModel;
		public StepsMapViewModel ViewModel
		{
			get { return _ViewModel; }
			set { _ViewModel = value; }
		}
		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			set { ViewModel = (StepsMapViewModel)value; }
		}
		/// <summary>
		/// Before OnCreate or after OnDestroy, the disposable is neither kept nor disposed.
		/// </summary>
		void RegisterDisposable(IDisposable disposable)
		{
			if (_subscribers != null)
			{
				_subscribers.Add(disposable);
			}
		}
		#endregion
	}
	#endregion
}
