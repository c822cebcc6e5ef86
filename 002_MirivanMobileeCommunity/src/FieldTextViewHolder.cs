/*
 * Binds a single-line or text-area form field to an EditText. Each bind fills the hint, entry text
 * and error label from the view model. The holder then copies every edit back into Entry.
 * Text-area view models get a five-line multiline box, and all other fields get a one-line box.
 */
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class FieldTextViewHolder : FieldViewHolder
	{
		private FormFieldTextEntryViewModel _viewmodel;

		public EditText ValueEditText {
			get;
			protected set;
		}

		public TextView ErrorTextView {
			get;
			protected set;
		}

		public FieldTextViewHolder (View baseView, View fieldView) : base (baseView, fieldView)
		{
			ValueEditText = fieldView.FindViewById <EditText>(Resource.Id.value_edittext);
			ErrorTextView = fieldView.FindViewById <TextView>(Resource.Id.error_textview);

			ErrorTextView.SetTextColor (CVColor.RedColor.ToAndroidColor ());
			ValueEditText.SetTextColor (Android.Graphics.Color.Black);
		}

		public void ConfigureTextViewWithViewModel (FormFieldTextEntryViewModel field)
		{
			// Assigned before the text is filled in, so a handler still attached from an earlier
			// bind writes into this view model, not the previous one.
			_viewmodel = field;
			ConfigureViewWithViewModel (field);

			ValueEditText.Hint = field.Placeholder;
			ErrorTextView.Text = field.ValidationErrorMessage;
			// The error label is shown only while the field is invalid, and collapsed (Gone)
			// otherwise, so it takes no space.
			ErrorTextView.Visibility = field.IsValid ? ViewStates.Gone : ViewStates.Visible;
			ValueEditText.Text = field.Entry;
			// The handler of an earlier bind is removed first, so a recycled holder writes into
			// this view model only.
			ValueEditText.TextChanged -= ValueEditText_TextChanged;
			ValueEditText.TextChanged += ValueEditText_TextChanged;
			ValueEditText.SetTextColor (Android.Graphics.Color.Black);

			// Only FormFieldTextAreaEntryViewModel and its subtypes get the multiline setup; every
			// other text field is forced to one line.
			if (field is FormFieldTextAreaEntryViewModel) {
				ValueEditText.SetMaxLines (5);
				ValueEditText.SetLines (5);
				ValueEditText.Gravity = GravityFlags.Top | GravityFlags.Left;
				ValueEditText.HorizontalScrollBarEnabled = false;
				ValueEditText.SetRawInputType (Android.Text.InputTypes.TextFlagMultiLine);
			} else {
				ValueEditText.SetMaxLines (1);
				ValueEditText.SetLines (1);
				ValueEditText.Gravity = GravityFlags.Top | GravityFlags.Left;
				ValueEditText.HorizontalScrollBarEnabled = false;
				ValueEditText.SetRawInputType (Android.Text.InputTypes.ClassText);
			}
		}


		/// <summary>
		/// Copies the whole current text, not just the changed span, on every change event.
		/// </summary>
		void ValueEditText_TextChanged (object sender, Android.Text.TextChangedEventArgs e)
		{
			_viewmodel.Entry = ValueEditText.Text;
		}
	}
}
