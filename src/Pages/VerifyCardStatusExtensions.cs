/*
 * Maps a card verification status to the message text and color that pages show for it. Success,
 * Expired and Blocked each get their own localized message and named color; any other status gets
 * a null message and gray.
 */
using ZalraVex.Languages;
using ZalraVex.Utils;

namespace ZalraVex.Pages
{
    public static class VerifyCardStatusExtensions
    {
        public static string ToMessage(this VerifyCardStatus status)
        {
            return status switch
            {
                VerifyCardStatus.Success => Lang.VerifyCardStatusMessageOk,
                VerifyCardStatus.Expired => Lang.VerifyCardStatusMessageKo,
                VerifyCardStatus.Blocked => Lang.BlockedCardMessage,
                _ => null
            };
        }

        public static Color ToColor(this VerifyCardStatus status)
        {
            // Gray is also the fallback for values outside the listed cases, so None and unknown
            // statuses look the same.
            Color defaultColor = ColorsManager.GetColor("ColorGray");

            return status switch
            {
                VerifyCardStatus.Success => ColorsManager.GetColor("ZalraVexGreen"),
                VerifyCardStatus.Expired => ColorsManager.GetColor("ZalraVexOrange"),
                VerifyCardStatus.Blocked => ColorsManager.GetColor("ZalraVexRed"),
                VerifyCardStatus.None => ColorsManager.GetColor("ColorGray"),
                _ => defaultColor
            };
        }
    }
}
