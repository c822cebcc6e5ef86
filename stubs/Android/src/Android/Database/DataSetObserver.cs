// Stand-in for Android.Database.DataSetObserver (Android host): told when an adapter's data changes.
namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged ()
		{
		}
	}
}
