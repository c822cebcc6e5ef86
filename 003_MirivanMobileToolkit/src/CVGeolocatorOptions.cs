namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// How to show a destination in the maps app: the name to label it with.
	/// </summary>
	public class CVGeolocatorOptions
	{
		public string Name { get; set; }
	}
}
