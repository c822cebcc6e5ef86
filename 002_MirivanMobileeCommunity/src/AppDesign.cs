/*
 * Holds the colours of the circuits summary screen as static fields. CircuitsSummaryViewModel uses
 * the selected-segment colour to tint the selected tab image.
 */
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public static class AppDesign
    {
        public static class Colors
        {
            public static CVColor CircuitsSummarySegmentsSelectedBackgroundColor = CVColor.BlueColor;

            public static CVColor CircuitsSummarySectionTextColor = CVColor.WhiteColor;

            public static CVColor CircuitsSummarySectionBackgroundColor = CVColor.BlueColor;

            public static CVColor CircuitsSummaryBackgroundColor = CVColor.GreyColor;
        }
    }
}
