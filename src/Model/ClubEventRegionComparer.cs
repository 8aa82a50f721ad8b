/*
 * Sorts event groups by Region text, reversing the order when built with isAsc false.
 */
using System.Collections.Generic;

namespace ZalraVex.Model
{
    public class ClubEventRegionComparer : IComparer<ClubEventList>
    {
        private bool isAsc;

        public ClubEventRegionComparer(bool isAsc)
        {
            this.isAsc = isAsc;
        }
        public int Compare(ClubEventList x, ClubEventList y)
        {
            // Multiplying by -1 flips the sign of the comparison, which gives descending order.
            int f = isAsc ? 1 : -1;
            return x.Region.CompareTo(y.Region) * f;
        }
    }
}
