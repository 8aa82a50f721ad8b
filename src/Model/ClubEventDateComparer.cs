/*
 * Orders events by their start Date, earliest first.
 */
using System.Collections.Generic;

namespace ZalraVex.Model
{
    public class ClubEventDateComparer : IComparer<ClubEvent>
    {
        public int Compare(ClubEvent x, ClubEvent y)
        {
            return x.Date.CompareTo(y.Date);
        }
    }
}
