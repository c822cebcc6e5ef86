/*
 * Exception for a form older than a freshness limit. Message prints the limit with the general
 * short TimeSpan format, so 90 minutes appears as `1:30:00`.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
    public class FormNotFreshEnoughException : Exception
    {
        public FormNotFreshEnoughException (string formId, TimeSpan freshCondition)
        {
            FormId = formId;
            FreshCondition = freshCondition;
        }

        public string FormId { get; private set; }

        public TimeSpan FreshCondition { get; private set; }

        public override string Message
        {
            get
            {
                return string.Format ("Form with id `{0}` is not fresh enough. It is at `{1:g}` older than expected.",
                    FormId, FreshCondition);
            }
        }
    }
}
