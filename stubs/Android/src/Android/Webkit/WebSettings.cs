// Stand-in for Android.Webkit.WebSettings (Android host): a web view's settings.
namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		/// <summary>
		/// Android also has OnDemand; this stub has only On and Off.
		/// </summary>
		public sealed class PluginState : Java.Lang.Object
		{
			public static readonly PluginState On = new PluginState ();
			public static readonly PluginState Off = new PluginState ();

			PluginState ()
			{
			}
		}

		internal WebSettings ()
		{
			CacheMode = CacheModes.Default;
			DefaultTextEncodingName = "UTF-8";
			AllowFileAccess = true;
			Plugins = PluginState.Off;
		}

		public bool JavaScriptEnabled { get; set; }
		public CacheModes CacheMode { get; set; }
		public string DefaultTextEncodingName { get; set; }
		public bool AllowFileAccess { get; set; }
		public bool UseWideViewPort { get; set; }
		public bool LoadWithOverviewMode { get; set; }
		public bool AllowUniversalAccessFromFileURLs { get; set; }
		public bool AllowFileAccessFromFileURLs { get; set; }
		public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
		public bool BuiltInZoomControls { get; set; }
		public PluginState Plugins { get; private set; }

		public void SetPluginState (PluginState state)
		{
			Plugins = state;
		}
	}

	public enum CacheModes
	{
		Default = -1,
		Normal = 0,
		CacheElseNetwork = 1,
		NoCache = 2,
		CacheOnly = 3
	}
}
