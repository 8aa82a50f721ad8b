// Part of the phone stand-in (stubs/Phone): what Android gives a MAUI app. No-op handlers stand in
// for the renderer (their platform element is a plain object), the services add what the platform
// registers (the alert delegates, the animation manager on the UI thread's ticker), and the device
// features print what the phone would open. Its secure storage is a plain JSON file of its own,
// not encrypted as a phone's keystore would.
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Storage;

namespace Phone;

internal sealed class NoopViewHandler() : ViewHandler<IView, object>(new PropertyMapper<IView, IViewHandler>())
{
    protected override object CreatePlatformView() => new();
}

internal sealed class NoopWindowHandler() : WindowHandler(new PropertyMapper<IWindow, IWindowHandler>())
{
    protected override object CreatePlatformElement() => new();
}

internal sealed class NoopApplicationHandler() : ApplicationHandler(new PropertyMapper<IApplication, ApplicationHandler>())
{
    protected override object CreatePlatformElement() => new();
}

/// <summary>
/// The phone's own services first, then the app's.
/// </summary>
internal sealed class PhoneServices(IServiceProvider phone, IServiceProvider app) : IServiceProvider, IKeyedServiceProvider
{
    public object GetService(Type serviceType) => phone.GetService(serviceType) ?? app.GetService(serviceType);

    public object GetKeyedService(Type serviceType, object serviceKey) =>
        ((IKeyedServiceProvider)phone).GetKeyedService(serviceType, serviceKey) ?? ((IKeyedServiceProvider)app).GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for {serviceType}");
}

/// <summary>
/// The device: its position comes from ZALRAVEX_LOCATION ("lat,lon"), none when unset; browser,
/// mail, dialer and maps tell what they would open; secure storage keeps its values in the phone's
/// local data folder.
/// </summary>
internal sealed class Device(Action<string> say) : IGeolocation, IBrowser, IEmail, IPhoneDialer, IMap, ISecureStorage
{
    public static void Install(Device device)
    {
        foreach (var (type, service) in new[] { (typeof(Geolocation), typeof(IGeolocation)), (typeof(Browser), typeof(IBrowser)), (typeof(Email), typeof(IEmail)), (typeof(PhoneDialer), typeof(IPhoneDialer)), (typeof(Map), typeof(IMap)), (typeof(SecureStorage), typeof(ISecureStorage)) })
            type.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic, [service]).Invoke(null, [device]);
    }

    private static Location Position()
    {
        var parts = Environment.GetEnvironmentVariable("ZALRAVEX_LOCATION")?.Split(',');
        if (parts is not { Length: 2 })
            return null;
        return new Location(double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture), double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
    }

    public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Position());

    /// <summary>
    /// The request's accuracy and timeout and the cancellation token are ignored in this stub,
    /// while MAUI's Geolocation uses them when it asks the device for a fix.
    /// </summary>
    public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Position());

    public bool IsListeningForeground => false;

    public bool IsEnabled => Position() != null;

    /// <summary>
    /// Handlers added here are dropped and these events never fire, since foreground listening
    /// never starts in this stub (StartListeningForegroundAsync gives false); in MAUI, listening
    /// raises LocationChanged with each new fix.
    /// </summary>
    public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged { add { } remove { } }

    public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }

    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);

    public void StopListeningForeground()
    {
    }

    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        say($"browser opens {uri}");
        return Task.FromResult(true);
    }

    public bool IsComposeSupported => true;

    public Task ComposeAsync(EmailMessage message)
    {
        say($"mail app opens a mail to {string.Join(", ", message.To)}, subject \"{message.Subject}\"");
        return Task.CompletedTask;
    }

    public bool IsSupported => true;

    public void Open(string number) => say($"dialer opens {number}");

    public Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
    {
        say(FormattableString.Invariant($"maps app opens \"{options?.Name}\" at {latitude:0.####},{longitude:0.####}"));
        return Task.CompletedTask;
    }

    public Task OpenAsync(Placemark placemark, MapLaunchOptions options)
    {
        say($"maps app opens \"{options?.Name}\" at {placemark.Thoroughfare}, {placemark.Locality}");
        return Task.CompletedTask;
    }

    /// <summary>
    /// This stub always reports success once the line is printed, where MAUI gives false when no
    /// maps app can open the place.
    /// </summary>
    public async Task<bool> TryOpenAsync(double latitude, double longitude, MapLaunchOptions options)
    {
        await OpenAsync(latitude, longitude, options);
        return true;
    }

    public async Task<bool> TryOpenAsync(Placemark placemark, MapLaunchOptions options)
    {
        await OpenAsync(placemark, options);
        return true;
    }

    private static string SecureFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "phone", "secure_storage.json");

    private static Dictionary<string, string> SecureValues() =>
        File.Exists(SecureFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(SecureFile)) : new();

    private static void SaveSecureValues(Dictionary<string, string> values)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SecureFile));
        File.WriteAllText(SecureFile, JsonSerializer.Serialize(values));
    }

    public Task<string> GetAsync(string key) => Task.FromResult(SecureValues().GetValueOrDefault(key));

    public Task SetAsync(string key, string value)
    {
        var values = SecureValues();
        values[key] = value;
        SaveSecureValues(values);
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        var values = SecureValues();
        bool removed = values.Remove(key);
        SaveSecureValues(values);
        return removed;
    }

    public void RemoveAll() => SaveSecureValues(new());
}
