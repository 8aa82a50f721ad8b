/*
 * The three areas; titles fall back to World for other values.
 */
namespace ZalraVex.Model
{
    public enum WorldLocation
    {
        Italy,
        Europe,
        World
    }
}
