/*
 * A club group for sectioned lists. Its header shows the region when grouping by region and the
 * passed header text otherwise; HeaderVisible is true only in region mode.
 */
using System.Collections.Generic;

namespace ZalraVex.Model
{
    public class ClubList : List<Club>
    {

        private bool isFilterRegion;

        public string Region { get; }

        public string Group { get; }

        public string HeaderTitle => isFilterRegion ? Region : Group;

        public bool HeaderVisible => isFilterRegion;

        public ClubList(bool filterRegion, string header, string region, List<Club> clubs) : base(clubs)
        {
            isFilterRegion = filterRegion;
            Region = region;
            // Group is null in region mode, because HeaderTitle then reads Region instead.
            Group = filterRegion ? null : header;
        }

    }
}
