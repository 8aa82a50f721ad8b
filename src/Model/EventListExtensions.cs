/*
 * Collects distinct event regions, upper-cased, in order of first appearance. Events whose
 * EventRegion is null or empty are skipped, and regions that differ only in letter case count
 * once.
 */
using System.Collections.Generic;

namespace ZalraVex.Model
{
    public static class EventListExtensions
    {
        public static List<string> GetAllRegions(this List<ClubEvent> items)
        {
            List<string> allRegions = new List<string>();
            items.ForEach(it =>
            {
                if (!string.IsNullOrEmpty(it.EventRegion))
                {
                    string reg = it.EventRegion;
                    if (!allRegions.Contains(reg.ToUpper()))
                    {
                        allRegions.Add(reg.ToUpper());
                    }
                }
            });
            return allRegions;
        }
    }
}
