// Stand-in for the Android phone's display, as text (the `screen` command): the current activity and its title,
// its shown views in tree order (a view by its id name, or its class name when it has none, with its text, image
// or URL; a list's items numbered as `tap ID N` counts them, and the item it is scrolled to; a pager's current
// page), the options menu, the maps' markers, the dialogs, and what came up since the last screen: toasts, intents
// to other apps, crashes; then the notifications in the tray.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Gms.Maps;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;

namespace AndroidDevice
{
	public partial class Device
	{
		int _toastsSeen, _outsideSeen, _crashesSeen;

		public string Screen ()
		{
			return OnMain (() => {
				var text = new StringBuilder ();
				var activity = Host.Top;
				if (activity == null || activity.State == ActivityState.Stopped) {
					text.AppendLine (activity == null ? "no activity" : "the launcher (the app is in the background)");
				} else {
					var title = activity is AppCompatActivity ? ((AppCompatActivity)activity).SupportActionBar.Title : activity.Title;
					text.AppendLine (activity.GetType ().Name + (string.IsNullOrEmpty (title) ? "" : " " + Quote (title)));
					var bar = (activity as AppCompatActivity)?.SupportActionBar;
					if (bar != null && bar.NavigationMode == ActionBar.NavigationModeTabs && bar.TabCount > 0)
						text.AppendLine ("  tabs: " + string.Join (" | ", Enumerable.Range (0, bar.TabCount).Select (i => Quote (bar.GetTabAt (i).Text) + (bar.GetTabAt (i) == bar.SelectedTab ? " *" : ""))));
					Write (text, activity.Window.DecorView, "  ");
					WriteMenu (text, activity);
					WriteMaps (text, activity);
				}
				WriteDialogs (text);
				lock (Host.Toasts)
					foreach (var toast in Host.Toasts.Skip (_toastsSeen))
						text.AppendLine ("toast " + Quote (toast.Text));
				_toastsSeen = Host.Toasts.Count;
				foreach (var intent in Host.Outside.Skip (_outsideSeen))
					text.AppendLine ("outside " + intent);
				_outsideSeen = Host.Outside.Count;
				lock (Crashes) {
					foreach (var crash in Crashes.Skip (_crashesSeen))
						text.AppendLine ("crash " + crash.GetType ().Name + ": " + crash.Message);
					_crashesSeen = Crashes.Count;
				}
				var tray = (NotificationManager)Host.GetSystemService (Application, Android.Content.Context.NotificationService);
				var n = 0;
				foreach (var notification in tray.Notifications.Values) {
					var extras = notification.Extras;
					text.AppendLine ("notification " + n++ + ": " + Quote (extras?.GetString (Notification.ExtraTitle)) + " " + Quote (extras?.GetString (Notification.ExtraText)));
				}
				return text.ToString ();
			});
		}

		static string Quote (string text)
		{
			return "\"" + (text ?? "").Replace ("\n", "\\n") + "\"";
		}

		static string IdName (int id)
		{
			return id == View.NoId ? null : ResourceTable.GetName ("id", id);
		}

		static string Name (View view)
		{
			return IdName (view.Id) ?? view.GetType ().Name;
		}

		// What an image view shows: the last part of the URI the image loader shows in it, else its drawable.
		static string Image (ImageView view)
		{
			var uri = ImageLoader.Instance.GetLoadingUriForView (view);
			if (!string.IsNullOrEmpty (uri))
				return "img:" + uri.Split ('?') [0].TrimEnd ('/').Split ('/').Last ();
			var resource = view.ImageResource != 0 ? view.ImageResource : view.Drawable?.ResourceId ?? 0;
			if (resource != 0)
				return "img:@drawable/" + ResourceTable.GetName ("drawable", resource);
			return view.ImageBitmap != null || view.Drawable != null ? "img:bitmap" : null;
		}

		// A view on one line (null when it shows nothing of itself).
		static string Describe (View view)
		{
			var compound = view as CompoundButton;
			if (compound != null)
				return (compound.Checked ? "[x] " : "[ ] ") + Quote (compound.Text);
			var edit = view as EditText;
			if (edit != null && string.IsNullOrEmpty (edit.Text) && !string.IsNullOrEmpty (edit.Hint))
				return "hint=" + Quote (edit.Hint);
			var textView = view as TextView;
			if (textView != null)
				return view.Id != View.NoId || !string.IsNullOrEmpty (textView.Text) ? Quote (textView.Text) : null;
			var image = view as ImageView;
			if (image != null) {
				var shown = Image (image);
				return view.Id != View.NoId || shown != "img:bitmap" ? shown : null;
			}
			var video = view as VideoView;
			if (video != null)
				return "video=" + video.VideoUri + (video.IsPlaying ? " playing" : "");
			var web = view as WebView;
			if (web != null)
				return "url=" + web.Url + (web.Data == null ? "" : " " + Quote (System.Text.RegularExpressions.Regex.Replace (web.Data, "(<(style|script)[^>]*>.*?</\\2>|<[^>]*>|\\s)+", " ", System.Text.RegularExpressions.RegexOptions.Singleline).Trim ()));
			return null;
		}

		static void Write (StringBuilder text, View view, string indent)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			var name = Name (view);
			if (view is RecyclerView || view is AdapterView || view is TabLayout) {
				var items = Items (view);
				var spinner = view as Spinner;
				var first = ((view as RecyclerView)?.GetLayoutManager () as LinearLayoutManager)?.FindFirstVisibleItemPosition () ?? 0;
				text.AppendLine (indent + name + (spinner == null ? "" : " " + (items.FirstOrDefault () ?? "-")) + (first > 0 ? " scrolled to " + first : ""));
				if (spinner == null)
					for (var i = 0; i < items.Count; i++)
						text.AppendLine (indent + "  " + i + ": " + items [i]);
				return;
			}
			var pager = view as ViewPager;
			if (pager != null) {
				text.AppendLine (indent + name + " page " + pager.CurrentItem + " of " + (pager.Adapter == null ? 0 : pager.Adapter.Count));
				foreach (var page in Children (pager))
					Write (text, page, indent + "  ");
				return;
			}
			var description = Describe (view);
			var group = view as ViewGroup;
			if (description != null)
				text.AppendLine (indent + name + " " + description);
			else if (view is ProgressBar || (view.HasOnClickListeners && view.Id != View.NoId))
				text.AppendLine (indent + name);
			else if (group == null)
				return;
			if (group != null && !(view is WebView))
				foreach (var child in Children (group))
					Write (text, child, description != null || view.HasOnClickListeners && view.Id != View.NoId ? indent + "  " : indent);
		}

		// A list's items, each on one line: the texts and images it shows.
		static List<string> Items (View list)
		{
			var tabs = list as TabLayout;
			if (tabs != null)
				return Enumerable.Range (0, tabs.TabCount).Select (i => Quote (tabs.GetTabAt (i).Text?.ToString ()) + (i == tabs.SelectedTabPosition ? " *" : "")).ToList ();
			var group = (ViewGroup)list;
			return Enumerable.Range (0, group.ChildCount).Select (i => {
				var parts = Views (group.GetChildAt (i)).Select (v => v is TextView || v is ImageView ? Describe (v) : null).Where (p => p != null).ToList ();
				return parts.Count == 0 ? "-" : string.Join (" ", parts);
			}).ToList ();
		}

		static void WriteMenu (StringBuilder text, Activity activity)
		{
			var menu = activity.OptionsMenu;
			if (menu == null)
				return;
			var items = Enumerable.Range (0, menu.Size ()).Select (menu.GetItem).Where (i => i.IsVisible)
				.Select (i => (IdName (i.ItemId) is string id ? id + " " : "") + Quote (i.Title)).ToList ();
			if (items.Count > 0)
				text.AppendLine ("menu: " + string.Join (" | ", items));
		}

		// The maps on the screen: their fragment's view is among the shown views (a pager shows its current page).
		static IEnumerable<SupportMapFragment> ShownMaps (Activity activity)
		{
			var fragments = activity as Android.Support.V4.App.FragmentActivity;
			if (fragments == null)
				return Enumerable.Empty<SupportMapFragment> ();
			var shown = Views (activity.Window.DecorView).ToHashSet ();
			return Fragments (fragments.SupportFragmentManager).OfType<SupportMapFragment> ().Where (m => m.View != null && shown.Contains (m.View) && m.Map != null);
		}

		static void WriteMaps (StringBuilder text, Activity activity)
		{
			foreach (var map in ShownMaps (activity)) {
				text.AppendLine ("map");
				foreach (var marker in map.Map.Markers.ToArray ())
					text.AppendLine ("  marker " + Quote (marker.Title) + " " + marker.Position.Latitude.ToString ("0.######", System.Globalization.CultureInfo.InvariantCulture)
						+ "," + marker.Position.Longitude.ToString ("0.######", System.Globalization.CultureInfo.InvariantCulture)
						+ (map.Map.InfoWindowMarker == marker ? " (info window)" : ""));
				foreach (var line in map.Map.Polylines.ToArray ())
					text.AppendLine ("  line of " + line.Points.Count + " points");
			}
		}

		static IEnumerable<Android.Support.V4.App.Fragment> Fragments (Android.Support.V4.App.FragmentManager manager)
		{
			foreach (var fragment in manager.Fragments) {
				yield return fragment;
				foreach (var child in Fragments (fragment.ChildFragmentManager))
					yield return child;
			}
		}

		void WriteDialogs (StringBuilder text)
		{
			Dialog[] dialogs;
			lock (Host.Dialogs)
				dialogs = Host.Dialogs.ToArray ();
			foreach (var dialog in dialogs) {
				var alert = dialog as AlertDialog;
				text.AppendLine ("dialog " + Quote (dialog.Title) + (alert != null && alert.Message != null ? " " + Quote (alert.Message) : ""));
				if (alert == null)
					continue;
				if (alert.Items != null)
					for (var i = 0; i < alert.Items.Length; i++)
						text.AppendLine ("  " + i + ": " + Quote (alert.Items [i]) + (i == alert.CheckedItem ? " *" : ""));
				var buttons = alert.Buttons.Select (b => "[" + alert.GetButtonText (b) + "]").ToList ();
				if (buttons.Count > 0)
					text.AppendLine ("  " + string.Join (" ", buttons));
			}
		}
	}
}
