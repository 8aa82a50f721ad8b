/*
 * Reads the installed app's version name from the Android package manager, picking the call form
 * by OS level.
 */
using Microsoft.Maui.ApplicationModel;
using ZalraVex.Helpers;

namespace ZalraVex.Platforms.Android.Helpers;

public class VersionService : IVersionService
{ 
    [Obsolete]
    public string GetVersionName()
    {
        global::Android.Content.PM.PackageInfo info;
        // API 33 and later take a PackageInfoFlags object, while older levels use the plain int
        // overload; 0 asks for no extra package details either way.
        if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Tiramisu)
        {
            info = Microsoft.Maui.ApplicationModel.Platform.AppContext.PackageManager.GetPackageInfo(Microsoft.Maui.ApplicationModel.Platform.AppContext.PackageName, global::Android.Content.PM.PackageManager.PackageInfoFlags.Of(0));
        }
        else
        {
            info = Microsoft.Maui.ApplicationModel.Platform.AppContext.PackageManager.GetPackageInfo(Microsoft.Maui.ApplicationModel.Platform.AppContext.PackageName, 0);
        }

        return info.VersionName;
    }
}
