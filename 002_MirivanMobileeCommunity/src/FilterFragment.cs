/*
 * Fragment that lists a FiltersViewModel's filters, lets the user toggle them, and offers cancel,
 * validate and reset buttons. OnCreate prepares the adapter, taken from DI or falling back to
 * FilterAdapter. OnCreateView inflates the list and toolbar and wires clicks to view-model
 * commands. SetupBindings keeps the list contents, the reset button's visibility and the
 * activity's lifetime in step with the view model.
 */
using System;
using System.Linq;
using Android.Views;
using Android.OS;
using Android.Widget;
using ReactiveUI;
using System.Collections.Generic;
using Android.Support.V7.App;
using System.Reactive.Linq;
using Android.App;
using Android.Graphics;
using Android.Hardware;
using Mirivan.Mobile.Toolkit;
using Android.Runtime;

namespace Mirivan.Mobile.eCommunity
{
	public class FilterFragment : BaseFragment, IViewFor<FiltersViewModel>
	{
		private ListView _listview;
		private BaseFiltersAdapter _adapter;

		private View _cancelButton, _validateButton, _resetButton;
		private TextView _cancelTextview, _validateTextview, _resetTextview;
		private FiltersViewModel _ViewModel;

		public static FilterFragment NewInstance(FiltersViewModel viewmodel)
		{
			return new FilterFragment { ViewModel = viewmodel };
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			var router = DI.GetService<Router>();

			// A keyed DI registration can supply the adapter. Otherwise the default FilterAdapter
			// is used.
			_adapter = DI.GetService<BaseFiltersAdapter>("filterbaseadapter");
			if (_adapter == null)
			{
				_adapter = new FilterAdapter();
			}

			_adapter.Context = Activity;
			_adapter.Inflater = LayoutInflater.FromContext(Activity);
			// ViewModel must already be set here, for example through NewInstance. This line hands
			// over the filter collection itself, whereas the ViewModel setter copies it with
			// ToList.
			_adapter.Filters = ViewModel.Filters;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = inflater.Inflate(Resource.Layout.fragment_filter, container, false);
			_listview = (ListView)root.FindViewById(Resource.Id.listview);
			_cancelTextview = root.FindViewById<TextView>(Resource.Id.cancel_textview);
			_validateTextview = root.FindViewById<TextView>(Resource.Id.validate_textview);
			_resetTextview = root.FindViewById<TextView>(Resource.Id.reset_textview);

			_listview.Adapter = _adapter;
			_adapter.NotifyDataSetChanged();

			SetupToolbar(root);

			_listview.ItemClick += (sender, e) => {
				// Header rows are subtracted so the index matches the filter's position. For
				// example, position 3 with one header toggles filter 2.
				ViewModel.ToggleFilterAtIndex.Execute(e.Position - _listview.HeaderViewsCount);
			};
			root.SetBackgroundColor(Color.White);
			return root;
		}

		protected override IEnumerable<IDisposable> SetupBindings()
		{
			yield return ViewModel.Filters.Changed.Subscribe(_ => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>{_adapter.NotifyDataSetChanged();});
			});

			// The false argument skips the current value, so only later Criteria changes close the
			// activity, and only when Device.IsPad() is false.
			yield return ViewModel.ObservableForProperty(vm => vm.Criteria, false).Subscribe(_ => {
				if (!Device.IsPad())
				{
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => { Activity.Finish(); });
				}
			});

			// The reset button is hidden whenever ResetFilters cannot execute.
			yield return ViewModel.ResetFilters.CanExecuteObservable.Subscribe(canReset =>{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					_resetButton.Visibility = canReset ? ViewStates.Visible : ViewStates.Gone;
				});
			});
		}

		void SetupToolbar(View root)
		{
			_cancelButton = root.FindViewById(Resource.Id.cancel_view);
			_validateButton = root.FindViewById(Resource.Id.validate_view);
			_resetButton = root.FindViewById(Resource.Id.reset_view);
			// When criteria apply immediately, cancel and validate are hidden and only reset
			// remains.
			if (ViewModel.ShouldApplyCriteriaImmediately)
			{
				_cancelButton.Visibility = ViewStates.Gone;
				_validateButton.Visibility = ViewStates.Gone;
			}

			_cancelTextview.Text = ViewModel.CancelButtonText;
			_validateTextview.Text = ViewModel.ValidateButtonText;
			_resetTextview.Text = ViewModel.ResetButtonText;

			_cancelButton.Click += (sender, e) =>
			{
				// Cancel restores the saved state before closing, discarding toggles made since
				// the last save.
				ViewModel.RestoreState.Execute(null);
				Activity.Finish();
			};

			_validateButton.Click += (sender, e) => {      
				ViewModel.SaveState.Execute(null);
				ViewModel.UpdateCriteria.Execute(null);
			};

			_resetButton.Click += (sender, e) =>
			{
				// Reset clears the filters, then saves and applies them right away, in the same
				// save-then-update order as validate.
				ViewModel.ResetFilters.Execute(null);
				ViewModel.SaveState.Execute(null);
				ViewModel.UpdateCriteria.Execute(null);
			};

			var dm = DI.GetService<IDesignViewModel>();

			var bgcolor = dm.FilterButtonsBackgroundColor.ToAndroidColor();
			var textcolor = dm.FilterButtonsTextColor.ToAndroidColor();

			if (Customize.ConfigureTextColor != null)
				bgcolor = Customize.ConfigureTextColor(bgcolor);

			_resetButton.SetBackgroundColor(bgcolor);
			_cancelButton.SetBackgroundColor(bgcolor);
			_validateButton.SetBackgroundColor(bgcolor);

			// When an invert hook is set, it styles the three text views in place of the design
			// text color.
			if(Customize.ConfigureInvertTextView == null)
			{
				_cancelTextview.SetTextColor(textcolor);
				_validateTextview.SetTextColor(textcolor);
				_resetTextview.SetTextColor(textcolor);
			}
			else 
			{
				Customize.ConfigureInvertTextView(_cancelTextview);
				Customize.ConfigureInvertTextView(_resetTextview);
				Customize.ConfigureInvertTextView(_validateTextview);
			}
		}

		public override void OnResume()
		{
			base.OnResume();
			// The fragment cannot work without a view model, so its activity is closed on resume.
			if (ViewModel == null)
			{
				Activity.Finish();
			}
		}


		public FiltersViewModel ViewModel
		{
			get { return _ViewModel; }
			set 
			{ 
				_ViewModel = value; 
				// Before OnCreate the adapter is null and receives the filters there. After that,
				// assigning a view model copies its filters into the adapter on the UI thread.
				if(_adapter != null)
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => { _adapter.Filters = ViewModel.Filters.ToList(); _adapter.NotifyDataSetChanged(); });
			}
		}


		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			set { ViewModel = (FiltersViewModel)value; }
		}
	}
}
