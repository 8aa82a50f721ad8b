namespace ZalraVex.Views;

/// <summary>
/// The one active column of an OrderFilterView and its direction.
/// </summary>
public enum FilterStatus
{
    None,
    FirstAsc,
    FirstDesc,
    SecondAsc,
    SecondDesc,
    ThirdAsc,
    ThirdDesc
}
