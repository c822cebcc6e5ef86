/*
 * Shows a form date field as dd/MM/yyyy text and opens a themed date picker when that text is
 * tapped. The picked date is written back to the view model and shown again.
 * ConfigureDateViewWithViewModel must run before any tap, because OnClick reads the view model
 * that it stores.
 */
using Android.Views;
using Android.Widget;
using Android.App;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class FieldDateViewHolder : FieldViewHolder, View.IOnClickListener
	{
		/// <summary>
		/// Replaced on every bind, so a recycled holder's picker always edits the field it shows
		/// now.
		/// </summary>
		private FormFieldDateViewModel _viewmodel;

		public TextView ValueTextView {
			get;
			protected set;
		}

		public TextView ErrorTextView {
			get;
			protected set;
		}

		public FieldDateViewHolder (View baseView, View fieldView) : base (baseView, fieldView)
		{
			ValueTextView = fieldView.FindViewById <TextView>(Resource.Id.value_textview);
			ErrorTextView = fieldView.FindViewById <TextView>(Resource.Id.error_textview);

			ErrorTextView.SetTextColor (CVColor.RedColor.ToAndroidColor ());
			ValueTextView.SetOnClickListener (this);
			ValueTextView.Clickable = true;
		}

		public void ConfigureDateViewWithViewModel (FormFieldDateViewModel field)
		{
			_viewmodel = field;
			ConfigureViewWithViewModel (field);

			ValueTextView.Text = field.SelectedDate.ToString ("dd/MM/yyyy");
			ErrorTextView.Visibility = field.IsValid ? ViewStates.Gone : ViewStates.Visible;
		}

		#region IOnClickListener implementation

		public void OnClick (View v)
		{
			var currentDate = _viewmodel.SelectedDate;
			// Android's date picker counts months from zero while DateTime.Month runs 1..12, so
			// March (3) is passed in as 2.
			var dialog = new DatePickerDialog (ItemView.Context, Resource.Style.DialogTheme, (s, args) => {
				_viewmodel.SelectedDate = args.Date;
				ValueTextView.Text = _viewmodel.SelectedDate.ToString ("dd/MM/yyyy");
			}, currentDate.Year, currentDate.Month - 1, currentDate.Day);
			dialog.SetInverseBackgroundForced (true);
			dialog.Show ();
		}

		#endregion
	}
}
