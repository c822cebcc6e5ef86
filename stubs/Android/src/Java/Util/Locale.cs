// Stand-in for Java.Util.Locale (Android host): the device's locale, settable by the device.
using System.Globalization;

namespace Java.Util
{
	public class Locale
	{
		public Locale (string language)
		{
			Language = language;
		}

		public string Language { get; private set; }

		static Locale _default;
		public static Locale Default {
			// The process's culture; a phone is never without a language, so the invariant culture is Android's en.
			get { return _default ?? (_default = new Locale (CultureInfo.CurrentCulture.Name == "" ? "en" : CultureInfo.CurrentCulture.TwoLetterISOLanguageName)); }
			set { _default = value; }
		}
	}
}
