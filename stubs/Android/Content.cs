// Stand-in for the Android SDK (Android.Content), which can't be had without the Android workload.
// Only the members the app's own Android code calls. Shared preferences do the real work: one JSON
// file per name under the user's local data folder, so the values survive a restart of the app.
using System.Reflection;
using System.Text.Json;
using Android.Content.PM;

namespace Android.Content;

public enum FileCreationMode
{
    Private = 0
}

public interface ISharedPreferences
{
    string GetString(string key, string defValue);

    ISharedPreferencesEditor Edit();
}

public interface ISharedPreferencesEditor
{
    ISharedPreferencesEditor PutString(string key, string value);

    ISharedPreferencesEditor Clear();

    void Apply();
}

/// <summary>
/// The application context of the running app (the assembly of Application.Current).
/// </summary>
public class Context
{
    internal Assembly App { get; }

    public Context(Assembly app)
    {
        App = app;
        PackageManager = new PackageManager(this);
    }

    /// <summary>
    /// The ApplicationId the app's project declares, as the manifest's package name.
    /// </summary>
    public string PackageName =>
        App.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "ApplicationId")?.Value ?? App.GetName().Name;

    public PackageManager PackageManager { get; }

    public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), PackageName, "shared_prefs");
        return new SharedPreferences(Path.Combine(folder, name + ".json"));
    }

    private class SharedPreferences(string file) : ISharedPreferences
    {
        internal Dictionary<string, string> Read() =>
            File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new();

        public string GetString(string key, string defValue) => Read().TryGetValue(key, out var value) ? value : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this, file);

        private class Editor(SharedPreferences prefs, string file) : ISharedPreferencesEditor
        {
            private readonly Dictionary<string, string> changes = new();
            private bool clear;

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                changes[key] = value;
                return this;
            }

            // As on Android, a clear is done first, whatever the order of the calls.
            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            public void Apply()
            {
                var values = clear ? new Dictionary<string, string>() : prefs.Read();
                foreach (var change in changes)
                    values[change.Key] = change.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
        }
    }
}
