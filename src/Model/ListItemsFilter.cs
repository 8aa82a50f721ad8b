/*
 * Sort orders for lists: by name, region or proximity, each way.
 */
namespace ZalraVex.Model
{
    public enum ListItemsFilter
    {
        NameAsc,
        NameDesc,
        RegionAsc,
        RegionDesc,
        ProximityAsc,
        ProximityDesc
    }
}
