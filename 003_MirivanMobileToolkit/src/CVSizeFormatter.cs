/*
 * Formats a byte count with decimal units, stepping by powers of 1000, such as "1.5 KB", and
 * translates the unit label.
 */
using System;
using i18nNet;

namespace Mirivan.Mobile.Toolkit
{
    public static class CVSizeFormatter
    {
        public static string StringFromSize (long bytes, string numberFormat = "0.##")
        {
            return StringFromSize ((ulong)bytes, numberFormat);
        }

        public static string StringFromSize (ulong bytes, string numberFormat = "0.##")
        {
            int power = 0;
            // Finds the first multiple of 3 whose power of ten is not below bytes, then steps back
            // one unit. For example, 1500 reaches power 6 and drops to 3, giving "1.5 KB". Exactly
            // 1000 stops at 3 and drops to 0, giving "1000 B".
            while (Math.Pow (10, power) < bytes)
            {
                power += 3;
            }

            if (power >= 3)
            {
                power -= 3;
            }
            
            string unit = UnitForPower(power);
            string byteString = (bytes / Math.Pow(10, power)).ToString(numberFormat);

            return string.Format ("{0} {1}", byteString, unit);
        }

        private static string UnitForPower (int power)
        {
            switch (power) {
                case 0: return "B".Translate ();
                case 3: return "KB".Translate ();
                case 6: return "MB".Translate ();
                case 9: return "GB".Translate ();
                case 12: return "TB".Translate ();
                case 15: return "PB".Translate ();
                case 18: return "EB".Translate ();
                case 21: return "ZB".Translate ();
                case 24: return "YB".Translate ();
                default: break;
            }

            // Any power that is not one of the listed multiples of 3 gets this placeholder.
            return "?";
        }
    }
}
