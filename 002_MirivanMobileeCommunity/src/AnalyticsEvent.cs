/*
 * Holds one analytics event as category, action, label and an optional numeric value.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
	public class AnalyticsEvent
	{
		public string Category { get; set; }

		public string Action { get; set; }

		public string Label { get; set; }

		public double? Value { get; set; }

		public AnalyticsEvent (string category = null, string action = null, string label = null, double? value = null)
		{
			Category = category;
			Action = action;
			Label = label;
			Value = value;
		}

		/// <summary>
		/// Formats all four fields on one line; a null value shows as empty text, e.g. "Value=]".
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[AnalyticsEvent: Category={0}, Action={1}, Label={2}, Value={3}]", Category, Action, Label, Value);
		}
	}
}
