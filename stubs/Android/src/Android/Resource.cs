// Stand-in for Android.Resource (Android host): the framework's resource ids the app names.
namespace Android
{
	public sealed class Resource
	{
		public sealed class Attribute
		{
			public const int StatePressed = 16842919;
			public const int TextAppearanceSmall = 16842816;
		}

		public sealed class Color
		{
			public const int Transparent = 17170445;
		}

		public sealed class Id
		{
			public const int Content = 16908290;
			public const int Home = 16908332;
			public const int List = 16908298;
		}
	}
}
