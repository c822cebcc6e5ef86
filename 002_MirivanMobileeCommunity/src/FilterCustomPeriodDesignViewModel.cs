/*
 * Holds the background and description text colors for the custom-period filter view, fixed at
 * construction.
 */
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class FilterCustomPeriodDesignViewModel
	{
		public FilterCustomPeriodDesignViewModel( CVColor backgroundColor, CVColor descriptionTextColor)
		{
			BackgroundColor = backgroundColor;
			DescriptionTextColor = descriptionTextColor;
		}

		public CVColor BackgroundColor { get; private set; }
		public CVColor DescriptionTextColor { get; private set; }
	}
}
