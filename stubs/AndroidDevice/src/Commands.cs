// Stand-in for the Android phone's user: the typed commands of the device (DESIGN.md "The start"), one a line:
// a name and its arguments. Each command runs on the main thread (except `wait`) and gives the text it prints
// (empty when there is nothing to say); a command is added with one entry in Commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace AndroidDevice
{
	public partial class Device
	{
		// A command: the device, the words after its name, the rest of the line after its name; gives what it prints.
		public delegate string Command (Device device, string[] args, string rest);

		// The commands that run on the caller's thread rather than the main thread.
		static readonly HashSet<string> OffMain = new HashSet<string> { "wait", "scan", "photo", "location", "beacon", "nfc" };

		public static readonly Dictionary<string, Command> Commands = new Dictionary<string, Command> {
			{ "screen", (d, a, r) => d.Screen () },
			{ "tap", (d, a, r) => r.StartsWith ("\"") || r.StartsWith ("img:") ? d.TapShown (r) : d.Tap (Arg (a, 0), a.Length > 1 ? Int (a [1]) : (int?)null, a.Length > 2 ? a [2] : null) },
			{ "swipe", (d, a, r) => d.Swipe (Arg (a, 0), Int (Arg (a, 1))) },
			{ "pull", (d, a, r) => { var v = d.Find (Arg (a, 0)); v.DispatchTouchEvent (MotionEvent.Obtain (0, 0, MotionEventActions.Down, v.Width / 2f, 0, 0)); v.DispatchTouchEvent (MotionEvent.Obtain (0, 0, MotionEventActions.Up, v.Width / 2f, 400, 0)); return ""; } },
			{ "marker", (d, a, r) => d.TapMarker (r) },
			{ "js", (d, a, r) => d.Script (Arg (a, 0), Arg (a, 1)) },
			{ "tab", (d, a, r) => { var bar = (d.Host.Top as AppCompatActivity)?.SupportActionBar; var n = Int (Arg (a, 0)); if (bar == null || n < 0 || n >= bar.TabCount) throw new DeviceException ("no tab " + n); bar.GetTabAt (n).Select (); return ""; } },
			{ "type", (d, a, r) => d.Type (Arg (a, 0), r.Substring (Math.Min (r.Length, Arg (a, 0).Length)).Trim ()) },
			{ "menu", (d, a, r) => d.Menu (r) },
			{ "dialog", (d, a, r) => d.DialogButton (r) },
			{ "back", (d, a, r) => d.Back () },
			{ "wait", (d, a, r) => d.Wait (a.Length > 0 ? TimeSpan.FromSeconds (Int (a [0])) : (TimeSpan?)null) ? "" : "still busy after " + (a.Length > 0 ? a [0] : d.Timeout.TotalSeconds.ToString ()) + " s" },
			{ "launch", (d, a, r) => { d.Launch (); return ""; } },
			{ "link", (d, a, r) => d.Link (Arg (a, 0), Arg (a, 1)) },
			{ "home", (d, a, r) => { d.Home (); return ""; } },
			{ "lowmemory", (d, a, r) => { d.LowMemory (); return ""; } },
			{ "open", (d, a, r) => d.Open (Arg (a, 0)) },
			{ "scan", (d, a, r) => d.Scan (r) },
			{ "photo", (d, a, r) => d.Photo () },
			{ "location", (d, a, r) => d.Location (Double (Arg (a, 0)), Double (Arg (a, 1))) },
			{ "beacon", (d, a, r) => d.Beacon (Arg (a, 0), Int (Arg (a, 1)), Int (Arg (a, 2))) },
			{ "nfc", (d, a, r) => d.Nfc (r) },
			{ "push", (d, a, r) => d.Push (r) },
		};

		static string Arg (string[] args, int index)
		{
			if (index >= args.Length)
				throw new DeviceException ("missing argument " + (index + 1));
			return args [index];
		}

		static int Int (string text)
		{
			int value;
			if (!int.TryParse (text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				throw new DeviceException ("not a number: " + text);
			return value;
		}

		static double Double (string text)
		{
			double value;
			if (!double.TryParse (text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				throw new DeviceException ("not a number: " + text);
			return value;
		}

		// Runs one command line and gives what it prints (an error as "error: ...").
		public string Run (string line)
		{
			line = line.Trim ();
			if (line.Length == 0 || line.StartsWith ("#", StringComparison.Ordinal))
				return "";
			var space = line.IndexOf (' ');
			var name = space < 0 ? line : line.Substring (0, space);
			var rest = space < 0 ? "" : line.Substring (space + 1).Trim ();
			var args = rest.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Command command;
			if (!Commands.TryGetValue (name, out command))
				return "error: unknown command " + name;
			try {
				return OffMain.Contains (name) ? command (this, args, rest) : OnMain (() => command (this, args, rest));
			} catch (DeviceException e) {
				return "error: " + e.Message;
			}
		}

		// The current activity's view with this id name (or class name, when it has no id), shown.
		View Find (string name)
		{
			var activity = Host.Top ?? throw new DeviceException ("no activity");
			var view = Views (activity.Window.DecorView).FirstOrDefault (v => Name (v) == name);
			return view ?? throw new DeviceException ("no view " + name);
		}

		// The shown views of a tree, in tree order.
		static IEnumerable<View> Views (View view)
		{
			if (view.Visibility != ViewStates.Visible)
				yield break;
			yield return view;
			var group = view as ViewGroup;
			if (group == null)
				yield break;
			foreach (var child in Children (group))
				foreach (var v in Views (child))
					yield return v;
		}

		static IEnumerable<View> Children (ViewGroup group)
		{
			var pager = group as ViewPager;
			for (var i = 0; i < group.ChildCount; i++) {
				var child = group.GetChildAt (i);
				if (pager == null || child.Left == 0)
					yield return child;
			}
		}

		// An item's view in a list, as `screen` numbers them.
		static View Item (View list, int n)
		{
			if (!(list is RecyclerView || list is AdapterView))
				throw new DeviceException (Name (list) + " is not a list");
			return ((ViewGroup)list).GetChildAt (n) ?? throw new DeviceException (Name (list) + " has no item " + n);
		}

		string Tap (string name, int? item, string inner)
		{
			if (name == "notification")
				return TapNotification (item ?? 0);
			var view = Find (name);
			if (item == null) {
				Click (view);
				return "";
			}
			var n = item.Value;
			if (inner != null) {
				Click (Views (Item (view, n)).FirstOrDefault (v => Name (v) == inner) ?? throw new DeviceException ("item " + n + " has no view " + inner));
				return "";
			}
			if (view is RecyclerView) {
				var child = Item (view, n);
				Touch (view, (child.Left + child.Right) / 2f, (child.Top + child.Bottom) / 2f);
			} else if (view is ListView) {
				var list = (ListView)view;
				if (!list.PerformRowClick (n - list.HeaderViewsCount))
					list.PerformItemClick (Item (view, n), n, -1);
			} else if (view is Spinner) {
				((Spinner)view).SetSelection (n);
			} else if (view is TabLayout) {
				(((TabLayout)view).GetTabAt (n) ?? throw new DeviceException (name + " has no tab " + n)).Select ();
			} else if (view is ViewPager) {
				Swipe (name, n);
				Touch (view, view.Width / 2f, view.Height / 2f);
			} else if (view is AdapterView) {
				((AdapterView)view).PerformItemClick (Item (view, n), n, -1);
			} else {
				throw new DeviceException (name + " is not a list");
			}
			return "";
		}

		// A tap on the first shown view showing this, as the screen writes it ("text" or img:...), or a text view with this "text".
		string TapShown (string shown)
		{
			var activity = Host.Top ?? throw new DeviceException ("no activity");
			Click (Views (activity.Window.DecorView).FirstOrDefault (v => Describe (v) == shown || v is TextView && Quote (((TextView)v).Text) == shown) ?? throw new DeviceException ("nothing shows " + shown));
			return "";
		}

		// A tap on a view: the first view from it up that takes clicks handles it, as the touch would reach it (the
		// view itself, for its touch listener, when none does).
		static void Click (View view)
		{
			for (var v = view; v != null; v = v.Parent as View) {
				if (v.HasOnClickListeners || v.Clickable) {
					if (!v.Enabled)
						throw new DeviceException (Name (v) + " is disabled");
					view = v;
					break;
				}
			}
			Touch (view, view.Width / 2f, view.Height / 2f);
		}

		static void Touch (View view, float x, float y)
		{
			view.DispatchTouchEvent (MotionEvent.Obtain (0, 0, MotionEventActions.Down, x, y, 0));
			view.DispatchTouchEvent (MotionEvent.Obtain (0, 0, MotionEventActions.Up, x, y, 0));
		}

		string Swipe (string name, int page)
		{
			var pager = Find (name) as ViewPager ?? throw new DeviceException (name + " is not a pager");
			pager.SetCurrentItem (page, true);
			return "";
		}

		// A tap on the shown map's marker with this title; on its open info window, a tap on that.
		string TapMarker (string title)
		{
			var map = ShownMaps (Host.Top ?? throw new DeviceException ("no activity")).FirstOrDefault ()?.Map ?? throw new DeviceException ("no map");
			var marker = map.Markers.FirstOrDefault (m => m.Title == title) ?? throw new DeviceException ("no marker " + title);
			if (map.InfoWindowMarker == marker)
				map.TapInfoWindow (marker);
			else
				map.TapMarker (marker);
			return "";
		}

		// The page of the web view calls a method of a JavaScript interface of the app, as its script does: NAME.METHOD().
		string Script (string name, string call)
		{
			var web = Find (name) as Android.Webkit.WebView ?? throw new DeviceException (name + " is no web view");
			var parts = call.TrimEnd ('(', ')').Split ('.');
			if (parts.Length != 2)
				throw new DeviceException ("not NAME.METHOD(): " + call);
			web.InvokeJavascriptInterface (parts [0], parts [1]);
			return "";
		}

		string TapNotification (int n)
		{
			var manager = (NotificationManager)Host.GetSystemService (Application, Context.NotificationService);
			var ids = manager.Notifications.Keys.ToList ();
			if (n < 0 || n >= ids.Count)
				throw new DeviceException ("no notification " + n);
			manager.Tap (ids [n]);
			return "";
		}

		// A link of a web view's page tapped.
		string Link (string name, string url)
		{
			var web = Find (name) as Android.Webkit.WebView ?? throw new DeviceException (name + " is not a web view");
			web.FollowLink (url);
			return "";
		}

		string Type (string name, string text)
		{
			var view = Find (name);
			var words = text.Split (new[] { ' ' }, 2);
			int n;
			if (!(view is TextView) && int.TryParse (words [0], out n)) {
				view = Views (Item (view, n)).OfType<EditText> ().FirstOrDefault ();
				text = words.Length > 1 ? words [1] : "";
			}
			var edit = view as TextView ?? throw new DeviceException (name + " takes no text");
			edit.Text = text;
			return "";
		}

		string Menu (string which)
		{
			var activity = Host.Top ?? throw new DeviceException ("no activity");
			if (which == "home") {
				var home = new Android.Views.Menu (activity).Add (0, Android.Resource.Id.Home, 0, "home");
				activity.PerformOptionsItemSelected (home);
				return "";
			}
			var menu = activity.OptionsMenu ?? throw new DeviceException ("no menu");
			if (which.Length > 1 && which [0] == '"' && which [which.Length - 1] == '"')
				which = which.Substring (1, which.Length - 2);
			for (var i = 0; i < menu.Size (); i++) {
				var item = menu.GetItem (i);
				if (item.IsVisible && (IdName (item.ItemId) == which || item.Title == which)) {
					activity.PerformOptionsItemSelected (item);
					return "";
				}
			}
			throw new DeviceException ("no menu item " + which);
		}

		string DialogButton (string which)
		{
			Dialog top;
			lock (Host.Dialogs)
				top = Host.Dialogs.LastOrDefault ();
			var dialog = top as AlertDialog ?? throw new DeviceException ("no dialog");
			DateTime date;
			if (dialog is DatePickerDialog && DateTime.TryParseExact (which, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
				((DatePickerDialog)dialog).UpdateDate (date.Year, date.Month - 1, date.Day);
				dialog.Click ((int)DialogButtonType.Positive);
				return "";
			}
			int n;
			var number = int.TryParse (which, out n);
			if (dialog.Items != null) {
				var index = number ? n : Array.IndexOf (dialog.Items, which);
				if (dialog.ClickItem (index))
					return "";
			}
			if (dialog.Click (which))
				return "";
			var buttons = dialog.Buttons.ToList ();
			if (number && n >= 0 && n < buttons.Count && dialog.Click (buttons [n]))
				return "";
			throw new DeviceException ("no dialog button " + which);
		}

		string Back ()
		{
			Dialog top;
			lock (Host.Dialogs)
				top = Host.Dialogs.LastOrDefault ();
			if (top != null) {
				top.Cancel ();
				return "";
			}
			var activity = Host.Top ?? throw new DeviceException ("no activity");
			activity.PerformBackPressed ();
			return "";
		}

		// A VIEW intent from outside (a browser, another app), to the app's activity whose filter takes it.
		string Open (string uri)
		{
			var intent = new Intent (Intent.ActionView, Android.Net.Uri.Parse (uri));
			intent.AddCategory (Intent.CategoryBrowsable);
			intent.AddFlags (ActivityFlags.NewTask);
			if (Host.Resolve (intent) == null)
				throw new DeviceException ("no activity of the app opens " + uri);
			Host.StartActivity (Application, intent);
			return "";
		}
	}
}
