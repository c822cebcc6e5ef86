/*
 * Lets the user switch a custom date period on or off and pick its begin and end dates, using a
 * FilterInfoCustomPeriodViewModel given through NewInstance. OnCreate activates the view model.
 * OnCreateView fills the fixed labels, hooks up the button and switch handlers, makes the date
 * picker container transparent and then calls SetupBindings. After that the view model drives the
 * view: the date texts, the fade of the pickers and the switch state follow its properties. User
 * input goes back to it through UpdateBeginDate, UpdateEndDate, Activate and Deactivate.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ReactiveUI;
using System.Reactive.Linq;
using i18nNet;
using Android.Graphics;
using Android.App;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public class FilterCustomPeriodFragment : BaseFragment
    {
        public FilterInfoCustomPeriodViewModel ViewModel { get; private set; }

        #region UI

        LinearLayout _datePickersContainer;
        TextView _switchTextView;
        TextView _descriptionTextView;
        Switch _switch;
        TextView _beginTextView;
        TextView _endTextView;
        TextView _beginButton;
        TextView _endButton;

        #endregion

        public static FilterCustomPeriodFragment NewInstance(FilterInfoCustomPeriodViewModel viewmodel)
        {
            // The object initializer sets the view model that OnCreate and OnCreateView read, so
            // instances must come from this method.
            return new FilterCustomPeriodFragment { ViewModel = viewmodel };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The view model is activated when the fragment is created, before any view or binding
            // exists.
            ViewModel.Activate();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.fragment_filter_custom_period, container, false);

            _datePickersContainer = v.FindViewById<LinearLayout>(Resource.Id.date_pickers_container);
            _switchTextView = v.FindViewById<TextView>(Resource.Id.title_textview);
            _descriptionTextView = v.FindViewById<TextView>(Resource.Id.description_textview);
            _switch = v.FindViewById<Switch>(Resource.Id.custom_period_switch);
            _beginTextView = v.FindViewById<TextView>(Resource.Id.begin_textview);
            _endTextView = v.FindViewById<TextView>(Resource.Id.end_textview);
            _beginButton = v.FindViewById<TextView>(Resource.Id.begin_button);
            _endButton = v.FindViewById<TextView>(Resource.Id.end_button);

            _switchTextView.Text = ViewModel.SwitchLabel;
            _descriptionTextView.Text = ViewModel.Description;

            _beginTextView.Text = ViewModel.BeginDatePickerLabel;
            _endTextView.Text = ViewModel.EndDatePickerLabel;

            _beginButton.Click += _beginButton_Click;
            _endButton.Click += _endButton_Click;
            _switch.CheckedChange += _switch_CheckedChange;

            // The pickers start fully transparent; the ShowPickers binding fades them in when the
            // view model asks for it.
            _datePickersContainer.Alpha = 0f;

            // Bindings run only after every view field is found, because each subscriber writes to
            // one of those fields.
            SetupBindings();

            return v;
        }

        protected void SetupBindings()
        {
            // Dates are formatted with the translated "custom_period_date_format" pattern, so the
            // button text follows the pattern set for the current language.
            RegisterDisposable(
                ViewModel.WhenAnyValue(x => x.BeginDate)
                         .Select(datetime => datetime.ToString("custom_period_date_format".Translate()))
                         .Subscribe(beginDate =>
                {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        _beginButton.Text = beginDate;
                    });
                })
            );

            RegisterDisposable(
                ViewModel.WhenAnyValue(x => x.EndDate)
                         .Select(datetime => datetime.ToString("custom_period_date_format".Translate()))
                         .Subscribe(endDate =>
                {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        _endButton.Text = endDate;
                    });
                })
            );

            RegisterDisposable(
                ViewModel.WhenAnyValue(x => x.ShowPickers)
                         .Subscribe(showPickers =>
                {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        // Convert.ToSingle turns true into 1 and false into 0, so the container
                        // fades to fully opaque or fully transparent over 300 ms.
                        _datePickersContainer.Animate()
                                             .Alpha(Convert.ToSingle(showPickers))
                                             .SetDuration(300L)
                                             .Start();
                    });
                })
            );

            RegisterDisposable(
                ViewModel.WhenAnyValue(x => x.IsActive)
                         .Subscribe(isActive =>
                {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        // Setting Checked from code raises CheckedChange when the state changes,
                        // which calls Activate or Deactivate on the view model again.
                        _switch.Checked = isActive;
                    });
                })
            );
        }

        void _beginButton_Click(object sender, EventArgs e)
        {
            DateTime date = ViewModel.BeginDate;
            // The dialog opens at the current BeginDate; Android months are zero-based, so March
            // (3) is passed as 2, and the chosen args.Date goes back to the view model.
            new DatePickerDialog(Activity, (s, args) =>
            {
                ViewModel.UpdateBeginDate(args.Date);
            }, date.Year, date.Month - 1, date.Day).Show();
        }

        void _endButton_Click(object sender, EventArgs e)
        {
            DateTime date = ViewModel.EndDate;
            // Same as the begin date, using EndDate and UpdateEndDate.
            new DatePickerDialog(Activity, (s, args) =>
            {
                ViewModel.UpdateEndDate(args.Date);
            }, date.Year, date.Month - 1, date.Day).Show();
        }

        void _switch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The early return makes sure only one of Activate and Deactivate runs for each
            // toggle.
            if (e.IsChecked)
            {
                ViewModel.Activate();
                return;
            }
            ViewModel.Deactivate();
        }
    }
}
