// Stand-in for the Android SDK (Android.Content.PM): the package manager knows the one app that runs,
// and its version name is the app assembly's version.
namespace Android.Content.PM;

public enum PackageInfoFlags
{
}

public class PackageInfo
{
    public string VersionName { get; init; }
}

public class PackageManager
{
    private readonly Context context;

    internal PackageManager(Context context)
    {
        this.context = context;
    }

    public sealed class PackageInfoFlags
    {
        private PackageInfoFlags()
        {
        }

        public static PackageInfoFlags Of(long value) => new();
    }

    public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => GetPackageInfo(packageName);

    public PackageInfo GetPackageInfo(string packageName, global::Android.Content.PM.PackageInfoFlags flags) => GetPackageInfo(packageName);

    private PackageInfo GetPackageInfo(string packageName)
    {
        if (packageName != context.PackageName)
            throw new InvalidOperationException($"Package not installed: {packageName}");
        return new PackageInfo { VersionName = context.App.GetName().Version.ToString(3) };
    }
}
