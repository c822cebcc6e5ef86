/*
 * Extension methods convert between DateTime and whole seconds since the Unix epoch.
 */
using System;

namespace Mirivan.Mobile.Toolkit {
    public static class DateTime_UnixTimestamp {
        public static long ToUnixTimestamp (this DateTime This) {
            // Converts to UTC first; the cast then truncates fractional seconds toward zero.
            return (long)This.ToUniversalTime ().Subtract (new DateTime (1970, 1, 1)).TotalSeconds;
        }

        [Obsolete ("Use AsUnixTimestamp instead.")]
        public static DateTime FromUnixTimestamp (this long This) {
            return new DateTime (1970, 1, 1).AddSeconds ((double)This);
        }

        /// <summary>
        /// The result shows the UTC time with Unspecified kind; for example, 86400 gives 1970-01-02
        /// 00:00:00.
        /// </summary>
        public static DateTime AsUnixTimestamp (this long This) {
            return new DateTime (1970, 1, 1).AddSeconds ((double)This);
        }
    }
}
