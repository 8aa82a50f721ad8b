/*
 * Orders events by the chosen ListItemsFilter: by start date for the two name settings, by region
 * text, or by distance from the user's last known location. Each descending variant returns the
 * ascending result negated.
 */
using Microsoft.Maui.Devices.Sensors;
using System;
using System.Collections.Generic;

namespace ZalraVex.Model
{
    public class ClubEventFilterComparer : IComparer<ClubEvent>
    {

        private ListItemsFilter filter;

        public ClubEventFilterComparer(ListItemsFilter filter)
        {
            this.filter = filter;
        }

        public int Compare(ClubEvent x, ClubEvent y)
        {
            // The default branch covers ProximityDesc and any value not listed.
            switch (filter)
            {
                case ListItemsFilter.NameAsc:
                    return CompareDate(x, y, true);
                case ListItemsFilter.NameDesc:
                    return CompareDate(x, y, false);
                case ListItemsFilter.RegionAsc:
                    return CompareRegion(x, y, true);
                case ListItemsFilter.RegionDesc:
                    return CompareRegion(x, y, false);
                case ListItemsFilter.ProximityAsc:
                    return CompareProximity(x, y, true);
                default:
                    return CompareProximity(x, y, false);
            }
        }

        private int CompareDate(ClubEvent x, ClubEvent y, bool isAscending)
        {
            int res = x.Date.CompareTo(y.Date);
            return isAscending ? res : -res;
        }

        /// <summary>
        /// Regions are compared with string.CompareTo, which uses the current culture's rules.
        /// </summary>
        private int CompareRegion(ClubEvent x, ClubEvent y, bool isAscending)
        {
            string rx = x.EventRegion;
            string ry = y.EventRegion;
            int res = rx.CompareTo(ry);
            return isAscending ? res : -res;
        }

        /// <summary>
        /// Measures distances in kilometres from the user's last location. Equal distances fall
        /// back to ascending date, even in the descending mode. Any exception during this step
        /// makes the pair compare as equal (0).
        /// </summary>
        private int CompareProximity(ClubEvent x, ClubEvent y, bool isAscending)
        {
            try
            {
                Location ul = User.LoggedUser.LastLocation;
                Location lx = x.EventLocation;
                Location ly = y.EventLocation;
                double dx = ul.CalculateDistance(lx, DistanceUnits.Kilometers);
                double dy = ul.CalculateDistance(ly, DistanceUnits.Kilometers);
                int res = dx.CompareTo(dy);
                if (res == 0)
                {
                    return CompareDate(x, y, true);
                }
                return isAscending ? res : -res;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
