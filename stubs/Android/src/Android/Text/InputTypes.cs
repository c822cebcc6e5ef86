// Stand-in for Android.Text.InputTypes (Android host): the kind of text an editor takes.
using System;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1,
		TextFlagMultiLine = 131072
	}
}
