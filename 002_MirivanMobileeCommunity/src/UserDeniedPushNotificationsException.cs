/*
 * Exception type that only forwards an optional message and inner exception to Exception.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
    public class UserDeniedPushNotificationsException : Exception
    {
        /// <summary>
        /// Both arguments default to null, so it can be constructed with no arguments.
        /// </summary>
        public UserDeniedPushNotificationsException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
