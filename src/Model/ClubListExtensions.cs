/*
 * Collects the distinct regions of a club list, upper-cased, in order of first appearance.
 */
using System.Collections.Generic;

namespace ZalraVex.Model
{
    public static class ClubListExtensions
    {
        public static List<string> GetAllRegions(this List<Club> items)
        {
            List<string> allRegions = new List<string>();
            items.ForEach(it =>
            {
                string reg = it.Region;
                // Duplicates are checked after upper-casing, so regions that differ only in letter
                // case are counted once.
                if (!allRegions.Contains(reg.ToUpper()))
                {
                    allRegions.Add(reg.ToUpper());
                }
            });
            return allRegions;
        }
    }
}
