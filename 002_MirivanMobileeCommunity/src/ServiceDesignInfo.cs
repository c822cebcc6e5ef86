using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Contains the design information associated with <see cref="Service"/> object.
	/// </summary>
	public class ServiceDesignInfo
	{
		/// <summary>
		/// Gets or sets the color of the text.
		/// </summary>
		/// <value>The color of the text.</value>
		public CVColor TextColor{ get; set; }
		/// <summary>
		/// Gets or sets the color of the background.
		/// </summary>
		/// <value>The color of the background.</value>
		public CVColor BackgroundColor{ get; set; }
	}
}
