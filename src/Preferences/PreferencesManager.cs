/*
 * Stores login credentials and two JSON-serialized settings through an IPreferencesService taken
 * from the current Shell's services, with the password kept in SecureStorage. One shared instance
 * is handed out through Instance. Login data is returned only when both username and password are
 * non-empty, so after Clear writes empty strings, GetLoginData returns null.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using ZalraVex.Helpers;
using ZalraVex.Model;

namespace ZalraVex.Preferences
{
    public class PreferencesManager : IPreferences
    {
        private static IPreferences? instance;
        /// <summary>
        /// Created on first access and reused for every later call.
        /// </summary>
        public static IPreferences Instance
        {
            get
            {
                instance ??= new PreferencesManager();
                return instance;
            }
        }

        /// <summary>
        /// Resolved again on each access, so Shell.Current and its handler must already exist
        /// before any member here is used.
        /// </summary>
        private IPreferencesService userPrefs => Shell.Current.Handler.MauiContext.Services.GetService<IPreferencesService>();
        private const string KEY_USERNAME = "Username";
        private const string KEY_PASSWORD = "Password";

        private const string KEY_LANGUAGE = "AppLanguage";
        private const string KEY_SYSTEM = "MetricSystem";

        public (string username, string password)? GetLoginData()
        {
            string? username = userPrefs.GetString(KEY_USERNAME, null);
            if (string.IsNullOrEmpty(username))
                return null;

            // The password is kept in the platform's secure storage, not in the plain preferences.
            string? password = SecureStorage.Default.GetAsync(KEY_PASSWORD).GetAwaiter().GetResult();
            if (string.IsNullOrEmpty(password))
                return null;

            return (username, password);
        }
        public void SetLoginData(string username, string password)
        {
            userPrefs.PutString(KEY_USERNAME, username);
            // Writes null under the plain key before the real password goes to secure storage.
            userPrefs.PutString(KEY_PASSWORD, null);
            // Blocks the calling thread until the secure write completes.
            SecureStorage.Default.SetAsync(KEY_PASSWORD, password).GetAwaiter().GetResult();
        }

        public BrireliaLanguage AppLanguage
        {
            get => GetJsonObject<BrireliaLanguage>(KEY_LANGUAGE);
            set => SaveJsonObject(KEY_LANGUAGE, value);
        }
        public BrireliaMetricSystem MetricSystem
        {
            get => GetJsonObject<BrireliaMetricSystem>(KEY_SYSTEM);
            set => SaveJsonObject(KEY_SYSTEM, value);
        }

        /// <summary>
        /// A missing key or JSON that fails to parse both yield defaultValue; the properties above
        /// pass none, so they get default(T).
        /// </summary>
        private T? GetJsonObject<T>(string key, T? defaultValue = default)
        {
            string? json = userPrefs.GetString(key, null);
            if (json is null)
                return defaultValue;

            try
            {
                T? obj = JsonConvert.DeserializeObject<T>(json);
                return obj;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        private void SaveJsonObject<T>(string key, T obj)
        {
            string json = JsonConvert.SerializeObject(obj);
            userPrefs.PutString(key, json);
        }
        public void Clear()
        {
            SetLoginData("","");
        }
    }
}
