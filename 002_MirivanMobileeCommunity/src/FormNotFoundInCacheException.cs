/*
 * Exception raised for a form id absent from a cache; Message is rebuilt from FormId on each read,
 * so the id "a1" gives "Form with id `a1` not found in cache."
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
    public class FormNotFoundInCacheException : Exception
    {
        public FormNotFoundInCacheException (string formId)
        {
            FormId = formId;
        }

        public string FormId { get; private set; }

        public override string Message
        {
            get
            {
                return string.Format ("Form with id `{0}` not found in cache.", FormId);
            }
        }
    }
}
