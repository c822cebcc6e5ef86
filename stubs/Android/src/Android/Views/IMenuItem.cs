// Stand-in for Android.Views.IMenuItem (Android host): an entry of an options menu.
using Android.Graphics.Drawables;

namespace Android.Views
{
	public interface IMenuItem
	{
		int ItemId { get; }
		int GroupId { get; }
		int Order { get; }
		string Title { get; }
		Drawable Icon { get; }
		View ActionView { get; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		/// <summary>
		/// Android's MenuItem has no getter for this; only SetShowAsAction exists there.
		/// </summary>
		ShowAsAction ShowAsAction { get; }
		IMenuItem SetTitle (string title);
		IMenuItem SetIcon (Drawable icon);
		IMenuItem SetIcon (int iconRes);
		IMenuItem SetVisible (bool visible);
		IMenuItem SetEnabled (bool enabled);
		IMenuItem SetActionView (View view);
		IMenuItem SetShowAsAction (ShowAsAction actionEnum);
	}
}
