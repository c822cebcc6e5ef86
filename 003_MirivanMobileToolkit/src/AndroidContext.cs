/*
 * Holds one process-wide Android context that other toolkit code, such as Device, reads.
 */
using Android.Content;

namespace Mirivan.Mobile.Toolkit
{
    public static class AndroidContext
    {
        public static Android.Content.Context SharedContext
        {
            get;
            set;
        }
    }
}
