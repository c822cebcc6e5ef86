// Stand-in for Android.OS.IParcelable (Android host): an object an intent or bundle can carry.
namespace Android.OS
{
	public interface IParcelable
	{
	}
}
