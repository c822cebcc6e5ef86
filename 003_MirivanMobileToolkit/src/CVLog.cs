/*
 * Routes formatted log messages through a level gate to the console, the Android log, an
 * observable stream and, optionally, a file. Log picks the method for the given level. Each of
 * those checks the static LogLevel and prefixes a tag. The object overloads skip null and format
 * the object through "{0}". WriteLine is the single sink, so every message that passes the gate
 * reaches all outputs in the same order.
 */
using System;
using System.IO;
using System.Reactive.Subjects;

namespace Mirivan.Mobile.Toolkit
{
	public static class CVLog
	{
		/// <summary>
		/// Global threshold read on every call; a message is written only when LogLevel compares
		/// greater than or equal to its level.
		/// </summary>
		public static CVLogLevel LogLevel = CVLogLevel.Critical;
		public static bool WriteLogInFile = false;

		/// <summary>
		/// Subscribers to LogObs receive each written message already formatted, with its tag
		/// prefix.
		/// </summary>
		static ISubject<string> _logObs = new Subject<string>();
		public static System.IObservable<string> LogObs
		{
			get
			{
				return _logObs;
			}
		}

		#region Logging fonctions

		/// <summary>
		/// Levels not matched by a case are silently dropped.
		/// </summary>
		public static void Log(CVLogLevel level, string format, params object[] args)
		{
			switch (level) {
			case CVLogLevel.Critical:
				Critical (format, args);
				break;
			case CVLogLevel.Debug:
				Debug (format, args);
				break;
			case CVLogLevel.Info:
				Info (format, args);
				break;
			case CVLogLevel.Warning:
				Warning (format, args);
				break;
			}
		}

		public static void Log(CVLogLevel level, object o)
		{
			switch (level) {
			case CVLogLevel.Critical:
				Critical (o);
				break;
			case CVLogLevel.Debug:
				Debug (o);
				break;
			case CVLogLevel.Info:
				Info (o);
				break;
			case CVLogLevel.Warning:
				Warning (o);
				break;
			}
		}

		public static void Critical(string format, params object[] args)
		{
			if (LogLevel >= CVLogLevel.Critical) {
				WriteLine ("[CRITICAL] " + format, args);
			}
		}

		public static void Critical (object o)
		{
			if (o != null) {
				CVLog.Critical ("{0}", o.ToString ());
			}
		}

		public static void Warning(string format, params object[] args)
		{
			if (LogLevel >= CVLogLevel.Warning) {
				WriteLine ("[Warning] " + format, args);
			}
		}

		public static void Warning(object o)
		{
			if (o != null) {
				CVLog.Warning ("{0}", o.ToString ());
			}
		}

		public static void Info(string format, params object[] args)
		{
			if (LogLevel >= CVLogLevel.Info) {
				WriteLine ("[Info] " + format, args);
			}
		}

		public static void Info (object o)
		{
			if (o != null) {
				CVLog.Info ("{0}", o.ToString ());
			}
		}

		public static void Debug(string format, params object[] args)
		{
			if (LogLevel >= CVLogLevel.Debug) {
				WriteLine ("[Debug] " + format, args);
			}
		}

		public static void Debug(object o)
		{
			if (o != null) {
				CVLog.Debug ("{0}", o);
			}
		}

		/// <summary>
		/// File output appends to logs.txt under the app documents directory, and only while
		/// WriteLogInFile is true.
		/// </summary>
		static void WriteLine(string format, params object[] args)
		{
			System.Console.WriteLine (format, args);

            global::Android.Util.Log.Debug ("ecommunity", format, args);

            _logObs.OnNext(String.Format (format, args));

            if (WriteLogInFile) {
                File.AppendAllText (System.IO.Path.Combine(MobileDirectory.AppDocumentsDirectory, "logs.txt"), String.Format(format, args));
            }
		}

		#endregion
	}
}
