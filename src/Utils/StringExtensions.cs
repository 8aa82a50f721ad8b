using Newtonsoft.Json.Linq;
using ZalraVex.Languages;

namespace ZalraVex.Utils
{
    /// <summary>
    /// Estensione del tipo JObject
    /// </summary>
    public static class StringExtensions
    {
        //Ottiene la traduzione corrente di un campo testuale espresso tramite json
        public static string GetTraduction(this JObject jsonTraduction)
        {
            if (jsonTraduction is null)
            {
                return null;
            }
            try
            {
                // Returns null when the current language has no entry; there is no fallback to
                // another language.
                if (!jsonTraduction.ContainsKey(Lang.CurrentLanguage))
                {
                    return null;
                }
                return (string)jsonTraduction[Lang.CurrentLanguage];
            }
            catch (Exception)
            {
                // A value that cannot be cast to string yields null instead of throwing.
                return null;
            }
        }
    }
}
