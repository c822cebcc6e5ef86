/*
 * Holds one constant key string for the KML file load error message.
 */
using Mirivan.Mobile.Toolkit;


namespace Mirivan.Mobile.eCommunity
{
    public static class ErrorMessages
    {
        public const string KmlFileLoadErrorKey = "ecommunity.errors.kml_file_load_error";
    }
}
