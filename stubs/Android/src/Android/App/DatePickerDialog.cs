// Stand-in for Android.App.DatePickerDialog (Android host): a dialog picking a date (month 0-based as on Android).
// The device sets the date with UpdateDate and clicks the positive button, which raises DateSet.
using System;
using Android.Content;

namespace Android.App
{
	public class DatePickerDialog : AlertDialog
	{
		public class DateSetEventArgs : EventArgs
		{
			public DateSetEventArgs (DateTime date)
			{
				Date = date;
			}

			public DateTime Date { get; private set; }
		}

		int _year, _month, _day;

		public DatePickerDialog (Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
			: this (context, 0, callBack, year, monthOfYear, dayOfMonth)
		{
		}

		public DatePickerDialog (Context context, int theme, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
			: base (context, theme)
		{
			UpdateDate (year, monthOfYear, dayOfMonth);
			SetButton ((int)DialogButtonType.Positive, "OK", (sender, e) => {
				if (callBack != null)
					callBack (this, new DateSetEventArgs (new DateTime (_year, _month + 1, _day)));
			});
			SetButton ((int)DialogButtonType.Negative, "Cancel", (sender, e) => { });
		}

		public void UpdateDate (int year, int monthOfYear, int dayOfMonth)
		{
			_year = year;
			_month = monthOfYear;
			_day = dayOfMonth;
		}

		public bool InverseBackgroundForced { get; private set; }

		public void SetInverseBackgroundForced (bool forceInverseBackground)
		{
			InverseBackgroundForced = forceInverseBackground;
		}
	}
}
