/*
 * Holds a geolocation mini game's target point, its accepted radius and the messages for right and
 * wrong answers.
 */
namespace Mirivan.Mobile.eCommunity
{
	public class ActionGelocationData
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Radius { get; set; }
		public string CorrectAnswer { get; set; }
		public string WrongAnswer { get; set; }
	}
}
