/*
 * Contract for anything that exposes a latitude and a longitude as doubles.
 */
namespace Mirivan.Mobile.Toolkit
{
    public interface IGeolocalizable
    {
        double Latitude { get; }
        double Longitude { get; }
    }
}
