// Stand-in for Android.Widget.ArrayAdapter<T> (Android host): rows from a list of objects, each inflated from a
// layout whose TextView (the root, or the first one found) shows the object's ToString.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public class ArrayAdapter<T> : BaseAdapter
	{
		readonly Context _context;
		readonly int _resource;
		readonly List<T> _objects;
		int _dropDownResource;

		public ArrayAdapter (Context context, int textViewResourceId, IList<T> objects)
		{
			_context = context;
			_resource = _dropDownResource = textViewResourceId;
			_objects = objects.ToList ();
		}

		public void SetDropDownViewResource (int resource)
		{
			_dropDownResource = resource;
		}

		public override int Count {
			get { return _objects.Count; }
		}

		public override Java.Lang.Object GetItem (int position)
		{
			object item = _objects [position];
			return item as Java.Lang.Object ?? new Java.Lang.String (item == null ? "null" : item.ToString ());
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			return Bind (position, convertView, parent, _resource);
		}

		public override View GetDropDownView (int position, View convertView, ViewGroup parent)
		{
			return Bind (position, convertView, parent, _dropDownResource);
		}

		View Bind (int position, View convertView, ViewGroup parent, int resource)
		{
			var view = convertView ?? LayoutInflater.From (_context).Inflate (resource, parent, false);
			// Android throws IllegalStateException when the layout root is not a TextView and no
			// field id was given; this stub searches the tree for the first TextView instead.
			var text = view as TextView ?? FindTextView (view);
			if (text != null)
				text.Text = GetItem (position).ToString ();
			return view;
		}

		static TextView FindTextView (View view)
		{
			var group = view as ViewGroup;
			if (group == null)
				return view as TextView;
			for (var i = 0; i < group.ChildCount; i++) {
				var found = FindTextView (group.GetChildAt (i));
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
