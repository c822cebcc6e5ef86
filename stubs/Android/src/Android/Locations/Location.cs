// Stand-in for Android.Locations.Location (Android host): a position fix from a provider.
namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
		public Location (string provider)
		{
			Provider = provider;
		}

		public string Provider { get; private set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public float Accuracy { get; set; }
	}
}
