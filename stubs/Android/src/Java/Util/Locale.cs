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
			get { return _default ?? (_default = new Locale (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)); }
			set { _default = value; }
		}
	}
}
