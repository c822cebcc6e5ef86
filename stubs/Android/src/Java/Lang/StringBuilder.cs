// Stand-in for Java.Lang.StringBuilder (Android host): named by an alias only.
namespace Java.Lang
{
	public sealed class StringBuilder : Object
	{
	}
}
