namespace ZalraVex.Model
{
    /// <summary>
    /// The order of the values is the order of the cards page.
    /// </summary>
    public enum BrireliaCardType
    {
        AllClubs,
        Young,
        Travel,
        OneClub
    }
}
