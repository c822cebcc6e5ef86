// Stand-in for Android.Text.ISpanned, ISpannable, SpannableString and SpannableStringBuilder (Android host):
// text with styling spans over character ranges; keeps the spans.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Text
{
	public interface ISpanned : Java.Lang.ICharSequence
	{
		Java.Lang.Object[] GetSpans (int start, int end, Type type);
	}

	public interface ISpannable : ISpanned
	{
		void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags);
	}

	public class SpannableString : Java.Lang.Object, ISpannable
	{
		readonly string _text;
		readonly List<Tuple<Java.Lang.Object, int, int>> _spans = new List<Tuple<Java.Lang.Object, int, int>> ();

		public SpannableString (string source)
		{
			_text = source ?? "";
		}

		// Like Android, a span beyond the text throws.
		public void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags)
		{
			if (start < 0 || end > _text.Length || start > end)
				throw new IndexOutOfRangeException ("setSpan (" + start + " ... " + end + ") ends beyond length " + _text.Length);
			// Setting the same object again adds a second entry here, where Android moves the
			// existing span to the new range. The flags are not kept.
			_spans.Add (Tuple.Create (what, start, end));
		}

		public Java.Lang.Object[] GetSpans (int start, int end, Type type)
		{
			return _spans.Where (s => s.Item2 < end && s.Item3 > start && (type == null || type.IsInstanceOfType (s.Item1))).Select (s => s.Item1).ToArray ();
		}

		public int Length ()
		{
			return _text.Length;
		}

		public override string ToString ()
		{
			return _text;
		}
	}

	public class SpannableStringBuilder : SpannableString
	{
		public SpannableStringBuilder (string text) : base (text)
		{
		}
	}

	[Flags]
	public enum SpanTypes
	{
		ExclusiveExclusive = 33
	}
}
