using System;
using Android.Views;
using Android.Widget;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Date form field that is always valid and defaults to the current local time.
	/// </summary>
	public class FormFieldDateViewModel : FormFieldEntryViewModel
	{
		private DateTime _selectedDate;

		public DateTime SelectedDate {
			get { return _selectedDate; }
			set { this.RaiseAndSetIfChanged (ref _selectedDate, value); }
		}

		public FormFieldDateViewModel (Field field) : base(field)
		{
			SelectedDate = DateTime.Now;
		}

		public override bool IsEditable ()
		{
			return true;
		}

		public override void Validate ()
		{
			IsValid = true;
		}

		protected override string EntryValue ()
		{
			var insertedData = "";
			var date = SelectedDate;
			// The "Z" here is a literal letter, and the local time is not converted to UTC. For
			// example, 14:05 local is written as "2024-05-01T14:05:00Z".
			insertedData = date.ToString ("yyyy-MM-ddTHH:mm:ssZ");
			return insertedData;
		}
	}
}
