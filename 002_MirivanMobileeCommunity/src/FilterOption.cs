/*
 * Pairs display labels with string values for news and period filters: each option has a label
 * class member and a value class member with the same name. News values are day offsets into the
 * past (Yesterday is -1, 30 days ago is -30), and period values are offsets forward (Tomorrow is
 * 1).
 */
namespace Mirivan.Mobile.eCommunity
{
    public static class FilterNewsOptions
    {
        public const string Today       = "Today";
        public const string Yesterday   = "Yesterday";
        public const string SevenDaysAgo     = "7 days ago";
        public const string FifteenDaysAgo   = "15 days ago";
        public const string ThirtyDaysAgo    = "30 days ago";
    }

    public static class FilterNewsOptionValues
    {
        public const string Today       = "0";
        public const string Yesterday   = "-1";
        public const string SevenDaysAgo     = "-7";
        public const string FifteenDaysAgo   = "-15";
        public const string ThirtyDaysAgo    = "-30";
    }

    public static class FilterPeriodOptions
    {
        public const string Custom      = "Custom Period";
        public const string Today       = "Today";
        public const string Tomorrow    = "Tomorrow";
        public const string In7Days     = "In 7 days";
        public const string In15Days    = "In 15 days";
        public const string In30Days    = "In 30 days";
    }

    public static class FilterPeriodOptionValues
    {
        /// <summary>
        /// Custom is the only value here that is not an integer, so any code that parses these
        /// values as numbers needs a separate case for it.
        /// </summary>
        public const string Custom      = "Custom";
        public const string Today       = "0";
        public const string Tomorrow    = "1";
        public const string In7Days     = "7";
        public const string In15Days    = "15";
        public const string In30Days    = "30";
    }
}
