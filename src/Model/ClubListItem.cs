/*
 * One row of a flattened club list: a header built from a title, or a club row built from a Club.
 * IsClub is the inverse of IsHeader, and DistanceVisible is copied per row.
 */
namespace ZalraVex.Model
{
    public class ClubListItem
    {
        public bool IsHeader { get; }

        public string Title { get; }

        public Club Item { get; }

        public bool IsClub => !IsHeader;

        public bool DistanceVisible { get; }

        public ClubListItem(string title, bool distanceVisible)
        {
            IsHeader = true;
            Title = title;
            DistanceVisible = distanceVisible;
        }

        public ClubListItem(Club club, bool distanceVisible)
        {
            IsHeader = false;
            Item = club;
            DistanceVisible = distanceVisible;
        }

    }

}
