using Xamarin.Media;

namespace Mirivan.Mobile.Toolkit
{
	public static class CVMediaPicker
	{
		/// <summary>
		/// A picker for photos (camera or gallery) and sounds, on the app's context.
		/// </summary>
		public static MediaPicker GetMediaPicker ()
		{
			return new MediaPicker (AndroidContext.SharedContext);
		}
	}
}
