/*
 * Exposes the running app's Android package name, read from the shared context on every access.
 */
using Android.Content;

namespace Mirivan.Mobile.Toolkit
{
    public static class AppInfo
    {
        public static string AppIdentifier {
            get {
                return AndroidContext.SharedContext.PackageName; 
            }
        }
    }
}
