/*
 * Builds the MAUI app with App as its root and registers the preference and version services,
 * whose types come from the Android helpers namespace, as singletons, so every lookup returns the
 * same instance.
 */
using ZalraVex.Helpers;
using ZalraVex.Platforms.Android.Helpers;

namespace ZalraVex;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        // Looked up by the pages through Shell.Current.Handler.MauiContext.Services.
        builder.Services.AddSingleton<IPreferencesService, PreferencesService>();
        builder.Services.AddSingleton<IVersionService, VersionService>();

        return builder.Build();
    }
}
