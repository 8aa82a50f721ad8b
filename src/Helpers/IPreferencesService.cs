namespace ZalraVex.Helpers;

/// <summary>
/// Key/value store of the platform, kept across restarts of the app.
/// </summary>
public interface IPreferencesService
{
    string GetString(string key, string defaultValue = null);

    void PutString(string key, string value);

    void Clean();
}
