using System;
using System.Linq;

namespace Mirivan.Mobile.Toolkit {
    public static class Uri_UriTypes_Extension {
        #region Telephone
        /// <summary>
        /// Determines whether the <see cref="Uri"/> is a RFC 2806 URI 
        /// (see http://www.w3.org/Addressing/rfc2806.txt).
        /// </summary>
        /// <returns><c>true</c> if this Uri is a tel: scheme; otherwise, <c>false</c>.</returns>
        public static bool IsTel (this Uri This)
        {
            return This.MatchScheme ("tel");
        }

        /// <summary>
        /// Gets the phone number from a RFC 2806 URI 
        /// (see http://www.w3.org/Addressing/rfc2806.txt), i.e.
        /// only the "tel:" part is removed and the remaining part is sent back.
        /// </summary>
        /// <returns>The phone number.</returns>
        public static string TelNumber (this Uri This)
        {
            var output = "";
            if (This.IsTel ()) {
                // Every "tel:" in the text is removed, so "tel:+33123" gives "+33123". A non-tel
                // URI gives "".
                output = This.ToString ().Replace ("tel:", "");      
            }
            return output;
        }
        #endregion

        #region SMS
        /// <summary>
        /// Determines whether the <see cref="Uri"/> is a <see cref="sms"/> scheme.
        /// </summary>
        /// <returns><c>true</c> if this Uri is a sms: scheme; otherwise, <c>false</c>.</returns>
        public static bool IsSms (this Uri This)
        {
            return This.MatchScheme ("sms");
        }

        /// <summary>
        /// Gets the SMS recipient (i.e. the second portion of the SMS URI: sms:(recipient):(message).
        /// </summary>
        /// <returns>The recipient.</returns>
        public static string SmsRecipient (this Uri This)
        {
            // A non-sms URI gives "", while a missing part gives null.
            if (!This.IsSms ()) {
                return "";
            }

            // Splits on every ':', so "sms:0600:hi" gives ["sms", "0600", "hi"]. Any text after a
            // third colon is not returned.
            var parts = This.ToString ().Split (":".ToCharArray ());
            return parts.Length < 2 ? null : parts [1];
        }

        /// <summary>
        /// Gets the SMS message (i.e. the third portion of the SMS URI: sms:(recipient):(message).
        /// </summary>
        /// <returns>The message.</returns>
        public static string SmsMessage (this Uri This)
        {
            if (!This.IsSms ()) {
                return "";
            }

            var parts = This.ToString ().Split (":".ToCharArray ());
            // Null when there is no message part.
            return parts.Length < 3 ? null : parts [2];
        }
        #endregion

        #region Http(s)
        /// <summary>
        /// Determines whether the <see cref="Uri"/> is a http: scheme.
        /// </summary>
        /// <returns><c>true</c> if this instance is http the specified This; otherwise, <c>false</c>.</returns>
        public static bool IsHttp (this Uri This)
        {
            // Matches http only, not https.
            return This.MatchScheme ("http");
        }

        /// <summary>
        /// Determines whether the <see cref="Uri"/> is a https: scheme.
        /// </summary>
        /// <returns><c>true</c> if this instance is https the specified This; otherwise, <c>false</c>.</returns>
        public static bool IsHttps (this Uri This)
        {
            return This.MatchScheme ("https");
        }

        /// <summary>
        /// Determines whether the <see cref="Uri"/> is a http: or https: scheme.
        /// </summary>
        /// <returns><c>true</c> if this instance is http or https the specified This; otherwise, <c>false</c>.</returns>
        public static bool IsHttpOrHttps (this Uri This)
        {
            return This.IsHttp () || This.IsHttps ();
        }

        #endregion

        #region Email
        /// <summary>
        /// Determines whether the <see cref="Uri"/> is a mailto: scheme.
        /// </summary>
        /// <returns><c>true</c> if this instance is mailto the specified This; otherwise, <c>false</c>.</returns>
        public static bool IsMailto (this Uri This)
        {
            return This.MatchScheme ("mailto");
        }

        /// <summary>
        /// Gets the mail from the mailto: scheme.
        /// It removes the trailing and extra parameters from the URL.
        /// </summary>
        /// <returns>The recipient.</returns>
        public static string MailToRecipient (this Uri This)
        {
            // A non-mailto URI gives "".
            if (!This.IsMailto ()) {
                return "";
            }

            var str = This.ToString ();
            var length = str.RangeOfText ("mailto:", StringComparison.CurrentCulture).Length;
            return str.Substring (length).Split ("?".ToCharArray ()) [0];
        }
        #endregion

        /// <summary>
        /// Determines whether this instance URI has the specified scheme. Such a match is case insensitive.
        /// </summary>
        /// <returns><c>true</c> if has the specifeid scheme the specified scheme; otherwise, <c>false</c>.</returns>
        /// <param name="scheme">Scheme.</param>
        public static bool MatchScheme (this Uri This, string scheme)
        {
            // "TEL" matches "tel". The Uri must be absolute, because reading Scheme on a relative
            // Uri throws.
            return This.Scheme != null && This.Scheme.Equals (scheme, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
