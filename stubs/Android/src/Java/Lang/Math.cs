// Stand-in for Java.Lang.Math (Android host): named by an alias only.
namespace Java.Lang
{
	public static class Math
	{
	}
}
