// Stand-in for Android.Support.V7.Widget.SearchView (Android Support library v7): a search field made of
// the child views the app looks up by the ids of its Resource classes: the search button (search_button),
// the plate (search_plate, with a background) holding the text field (search_src_text) and the close
// button (search_close_btn). Iconified shows only the search button; typing in the field calls the query
// text listener; the close button clears the field. Expanded as a menu
// item's action view it shows the field; collapsed it clears the query and is iconified again.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
	public class SearchView : LinearLayout, ICollapsibleActionView
	{
		readonly ImageView _searchButton;
		readonly LinearLayout _plate;
		readonly AutoCompleteTextView _text;
		readonly ImageView _closeButton;
		IOnQueryTextListener _listener;
		bool _iconified;

		public SearchView (Context context) : base (context)
		{
			_searchButton = new ImageView (context) { Id = IdOf (context, "search_button") };
			_plate = new LinearLayout (context) { Id = IdOf (context, "search_plate") };
			_plate.Background = new ColorDrawable (Color.Transparent);
			_text = new AutoCompleteTextView (context) { Id = IdOf (context, "search_src_text") };
			_closeButton = new ImageView (context) { Id = IdOf (context, "search_close_btn") };
			_plate.AddView (_text);
			_plate.AddView (_closeButton);
			AddView (_searchButton);
			AddView (_plate);
			_text.TextChanged += (sender, e) => _listener?.OnQueryTextChange (_text.Text);
			_searchButton.Click += (sender, e) => Iconified = false;
			_closeButton.Click += (sender, e) => {
				if (string.IsNullOrEmpty (_text.Text))
					Iconified = true;
				else
					_text.Text = "";
			};
			Iconified = true;
		}

		static int IdOf (Context context, string name)
		{
			return context.Resources.GetIdentifier (name, "id", context.PackageName);
		}

		public bool Iconified {
			get { return _iconified; }
			set {
				_iconified = value;
				_searchButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
				_plate.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		public void OnActionViewExpanded ()
		{
			Iconified = false;
		}

		public void OnActionViewCollapsed ()
		{
			_text.Text = "";
			Iconified = true;
		}

		public void SetOnQueryTextListener (IOnQueryTextListener listener)
		{
			_listener = listener;
		}

		public interface IOnQueryTextListener
		{
			bool OnQueryTextChange (string newText);
			bool OnQueryTextSubmit (string query);
		}
	}
}
