/*
 * State of one sort column: unsorted, ascending or descending.
 */
namespace ZalraVex.Views;

public enum FilterItemStatus
{
    None,
    Asc,
    Desc
}
