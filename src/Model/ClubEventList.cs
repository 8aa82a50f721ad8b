/*
 * An event group for sectioned lists. It holds the items of one region and exposes that region as
 * Region, which ClubEventRegionComparer sorts by.
 */
using System.Collections.Generic;

namespace ZalraVex.Model
{
    public class ClubEventList : List<ClubEvent>
    {

        private bool isFilterRegion;

        public string Region { get; }

        public ClubEventList(bool filterRegion, string region, List<ClubEvent> items) : base(items)
        {
            isFilterRegion = filterRegion;
            Region = region;
        }

    }
}
