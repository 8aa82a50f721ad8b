/*
 * One row of a flattened event list. The constructor used decides the row kind: a section header
 * holding only Title, or an event row holding Item. DistanceVisible is carried per row so the row
 * template can show or hide the distance.
 */
namespace ZalraVex.Model
{
    public class ClubEventListItem
    {
        public bool IsHeader { get; }

        public string Title { get; }

        public ClubEvent Item { get; }

        public bool IsEvent => !IsHeader;

        public bool DistanceVisible { get; }

        public ClubEventListItem(string title, bool distanceVisible)
        {
            IsHeader = true;
            Title = title;
            DistanceVisible = distanceVisible;
        }

        public ClubEventListItem(ClubEvent ev, bool distanceVisible)
        {
            IsHeader = false;
            Item = ev;
            DistanceVisible = distanceVisible;
        }

    }

}
