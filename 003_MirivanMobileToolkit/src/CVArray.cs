using System.Reactive.Linq;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// Provides globals constants related to <see cref="CVArray"/>.
	/// </summary>
	public static class CVArray
	{
		/// <summary>
		/// Underlying value returned when a class is not found within a collection, like Apple SDK 
		/// does with [<see cref="NSArray"/> index]. No: don't use -1 anymore, stop spreading the
		/// diffusion of un-intelligible code.
		/// </summary>
		public const int NotFoundIndex = -1;
	}
}
