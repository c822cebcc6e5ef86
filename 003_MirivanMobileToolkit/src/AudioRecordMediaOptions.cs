using System;

namespace Mirivan.Mobile.Toolkit
{
	public class AudioRecordMediaOptions
	{
		public TimeSpan MaxDuration;
		public String TimeRemainingTitle;
		public String TimeDisplayFormat;
		public String RecordFinishedTitle;
		public String CancelButtonTitle;
		public String ValidateButtonTitle;

		/// <summary>
		/// A new instance is returned on each call, so callers can change fields without affecting
		/// other users.
		/// </summary>
		public static AudioRecordMediaOptions Default {
			get {
				return new AudioRecordMediaOptions () {
					MaxDuration = TimeSpan.FromMinutes (2),
					TimeRemainingTitle =  "Time Remaining", // NOT i18n!
					TimeDisplayFormat = @"mm\:ss", // Is .NET so we use @ prefix for following backslash
					RecordFinishedTitle = "Record Done", // NOT i18n
					CancelButtonTitle = "Cancel", // NOT i18n
					ValidateButtonTitle = "Done" // NOT i18n
				};
			}
		}
	}
}
