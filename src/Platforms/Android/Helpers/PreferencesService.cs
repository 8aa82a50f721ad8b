/*
 * Stores and reads string settings in the app's private Android shared-preferences file. Every
 * call reopens that file, and writes use Apply, which updates memory at once and writes to disk in
 * the background.
 */
using Android.Content;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using ZalraVex.Helpers;

namespace ZalraVex.Platforms.Android.Helpers;

public class PreferencesService : IPreferencesService
{
    private ISharedPreferences sharedPreferences
    {
        get
        {
            var prefsName = $"{Microsoft.Maui.ApplicationModel.Platform.AppContext.PackageName}_preferences";
            
            return Microsoft.Maui.ApplicationModel.Platform.AppContext.GetSharedPreferences(prefsName, FileCreationMode.Private);
        }
    }

    public string GetString(string key, string defaultValue = null)
    {
        return sharedPreferences.GetString(key, defaultValue);
    }

    public void PutString(string key, string value)
    {
        sharedPreferences.Edit().PutString(key, value).Apply();
    }

    /// <summary>
    /// Removes every key in that file, not just the keys written through this class.
    /// </summary>
    public void Clean()
    {
        sharedPreferences.Edit().Clear().Apply();
    }
}
