/*
 * Sorts club groups by Region text, ascending, or descending when built with isAsc false by
 * flipping the comparison's sign.
 */
using System.Collections.Generic;

namespace ZalraVex.Model
{
    public class ClubListRegionComparer : IComparer<ClubList>
    {
        private bool isAsc;

        public ClubListRegionComparer(bool isAsc)
        {
            this.isAsc = isAsc;
        }
        public int Compare(ClubList x, ClubList y)
        {
            int f = isAsc ? 1 : -1;
            return x.Region.CompareTo(y.Region) * f;
        }
    }
}
