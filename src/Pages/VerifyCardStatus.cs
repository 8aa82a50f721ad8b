/*
 * Result of checking a card; None, zero, is the default.
 */
namespace ZalraVex.Pages
{
    public enum VerifyCardStatus
    {
        None,
        Success,
        Expired,
        Blocked
    }
}
