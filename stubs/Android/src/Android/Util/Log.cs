// Stand-in for Android.Util.Log (Android host): the device log (logcat), keeping its latest lines.
using System.Collections.Generic;

namespace Android.Util
{
	public static class Log
	{
		const int Capacity = 1000;
		static readonly Queue<string> _lines = new Queue<string> ();

		public static int Debug (string tag, string format, params object[] args)
		{
			var line = string.Format ("D/{0}: {1}", tag, args.Length == 0 ? format : string.Format (format, args));
			lock (_lines) {
				_lines.Enqueue (line);
				if (_lines.Count > Capacity)
					_lines.Dequeue ();
			}
			return line.Length;
		}
	}
}
