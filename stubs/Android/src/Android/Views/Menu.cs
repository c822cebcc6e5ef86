// Stand-in for the Android host's options menu (Android's MenuBuilder): items kept in their order; an item
// added without an id gets 0, as on Android.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Views
{
	public class Menu : Java.Lang.Object, IMenu
	{
		readonly Context _context;
		readonly List<Item> _items = new List<Item> ();

		public Menu (Context context)
		{
			_context = context;
		}

		public IMenuItem Add (string title)
		{
			return Add (0, 0, 0, title);
		}

		public IMenuItem Add (int groupId, int itemId, int order, string title)
		{
			var item = new Item (_context, groupId, itemId, order, title);
			var index = _items.FindLastIndex (i => i.Order <= order) + 1;
			_items.Insert (index, item);
			return item;
		}

		public void RemoveItem (int id)
		{
			// Removes every item with this id, so RemoveItem (0) drops all items added through Add
			// (title); Android's MenuBuilder removes only the first matching item.
			_items.RemoveAll (i => i.ItemId == id);
		}

		public void Clear ()
		{
			_items.Clear ();
		}

		public int Size ()
		{
			return _items.Count;
		}

		public IMenuItem GetItem (int index)
		{
			return _items [index];
		}

		class Item : Java.Lang.Object, IMenuItem
		{
			readonly Context _context;

			public Item (Context context, int groupId, int itemId, int order, string title)
			{
				_context = context;
				GroupId = groupId;
				ItemId = itemId;
				Order = order;
				Title = title;
				IsVisible = IsEnabled = true;
			}

			public int ItemId { get; private set; }
			public int GroupId { get; private set; }
			public int Order { get; private set; }
			public string Title { get; private set; }
			public Drawable Icon { get; private set; }
			public View ActionView { get; private set; }
			public bool IsVisible { get; private set; }
			public bool IsEnabled { get; private set; }
			public ShowAsAction ShowAsAction { get; private set; }

			public IMenuItem SetTitle (string title)
			{
				Title = title;
				return this;
			}

			public IMenuItem SetIcon (Drawable icon)
			{
				Icon = icon;
				return this;
			}

			public IMenuItem SetIcon (int iconRes)
			{
				Icon = iconRes == 0 ? null : _context.Resources.GetDrawable (iconRes);
				return this;
			}

			public IMenuItem SetVisible (bool visible)
			{
				IsVisible = visible;
				return this;
			}

			public IMenuItem SetEnabled (bool enabled)
			{
				IsEnabled = enabled;
				return this;
			}

			public IMenuItem SetActionView (View view)
			{
				ActionView = view;
				return this;
			}

			public IMenuItem SetShowAsAction (ShowAsAction actionEnum)
			{
				ShowAsAction = actionEnum;
				return this;
			}

			public override string ToString ()
			{
				return Title;
			}
		}
	}
}
