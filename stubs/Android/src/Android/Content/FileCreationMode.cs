// Stand-in for Android.Content.FileCreationMode (Android host): who may read a file the app creates.
namespace Android.Content
{
	public enum FileCreationMode
	{
		Private = 0
	}
}
