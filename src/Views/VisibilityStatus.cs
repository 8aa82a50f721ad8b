/*
 * Three states: open, closed, or moving between the two.
 */
namespace ZalraVex.Views;

public enum VisibilityStatus
{
    Open,
    Close,
    Moving
}
