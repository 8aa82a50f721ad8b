/*
 * Stored user settings: login data, null when absent, app language and metric system, with Clear
 * to reset everything.
 */
using ZalraVex.Model;

namespace ZalraVex.Preferences
{
    public interface IPreferences
    {
        (string username, string password)? GetLoginData();

        void SetLoginData(string username, string password);

        BrireliaLanguage AppLanguage { get; set; }

        BrireliaMetricSystem MetricSystem { get; set; }

        void Clear();
    }
}
