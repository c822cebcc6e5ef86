/*
 * Enumerates circuit kinds; explicit values one to six keep each number fixed if members move.
 */
namespace Mirivan.Mobile.eCommunity
{
    public enum CircuitType
    {
        CountrySide = 1,
        Cartography = 2,
        Cloud = 3,
        Forest = 4,
        Mountain = 5,
        City = 6
    }
}
