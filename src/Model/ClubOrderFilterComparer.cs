/*
 * Orders clubs by the chosen ListItemsFilter: by Name, by region, or by distance from the user's
 * last known location. Each descending variant negates the ascending result. The default branch
 * handles ProximityDesc and any unlisted value.
 */
using Microsoft.Maui.Devices.Sensors;
using System;
using System.Collections.Generic;

namespace ZalraVex.Model
{
    public class ClubOrderFilterComparer : IComparer<Club>
    {

        private ListItemsFilter filter;

        public ClubOrderFilterComparer(ListItemsFilter filter)
        {
            this.filter = filter;
        }

        public int Compare(Club x, Club y)
        {
            switch (filter)
            {
                case ListItemsFilter.NameAsc:
                    return CompareName(x, y, true);
                case ListItemsFilter.NameDesc:
                    return CompareName(x, y, false);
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

        private int CompareName(Club x, Club y, bool isAscending)
        {
            int res = x.Name.CompareTo(y.Name);
            return isAscending ? res : -res;
        }

        private int CompareRegion(Club x, Club y, bool isAscending)
        {
            // Clubs in Italy sort by Region and others by State, so a mixed list compares the two
            // kinds of text against each other.
            var rx = x.WorldLocation == WorldLocation.Italy ? x.Region : x.State;
            var ry = y.WorldLocation == WorldLocation.Italy ? y.Region : y.State;
            int res = rx.CompareTo(ry);
            return isAscending ? res : -res;
        }

        /// <summary>
        /// Builds locations from the raw Latitude and Longitude, so a club whose coordinates failed
        /// to parse sits at 0,0 rather than being skipped. Unlike the event comparer, equal
        /// distances return 0 with no tie-break. Any exception makes the pair compare as equal.
        /// </summary>
        private int CompareProximity(Club x, Club y, bool isAscending)
        {
            try
            {
                Location ul = User.LoggedUser.LastLocation;
                Location lx = new Location(x.Latitude, x.Longitude);
                double dx = ul.CalculateDistance(lx, DistanceUnits.Kilometers);
                Location ly = new Location(y.Latitude, y.Longitude);
                double dy = ul.CalculateDistance(ly, DistanceUnits.Kilometers);
                int res = dx.CompareTo(dy);
                return isAscending ? res : -res;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
