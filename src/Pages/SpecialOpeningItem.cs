/*
 * Snapshots a special opening's day and time, with a caller-supplied row number, into read-only
 * properties.
 */
using static ZalraVex.Model.Club;

namespace ZalraVex.Pages;

public class SpecialOpeningItem
{
    public int Row { get; }
    public string Day { get; }
    public string Time { get; }

    public SpecialOpeningItem(int row, SpecialOpening specialDay)
    {
        Row = row;
        Day = specialDay.Day;
        Time = specialDay.Time;
    }
}
