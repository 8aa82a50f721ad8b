/*
 * Shows one club event chosen by the "id" navigation query and lets the user contact its
 * organizers. Setting the id loads the event through the logged-in user and notifies bindings. The
 * page binds to itself and exposes commands for email, phone, website and an external map. On
 * first appearance it builds an embedded map pinned at the event location, and tapping that map
 * opens the external map.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using ZalraVex.Model;
using ZalraVex.Languages;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Font = Microsoft.Maui.Graphics.Font;

namespace ZalraVex.Pages;

[QueryProperty(nameof(ClubEventId), "id")]
public partial class EventDetailsPage : BasePage
{
    public string ClubEventId { set { LoadClubEvent(value); } }
    public ClubEvent ClubEvent { get; private set; }

    public ICommand OpenEmail { get; }
    public ICommand OpenPhone { get; }
    public ICommand OpenWebsite { get; }
    public ICommand OpenMap { get; }

    public EventDetailsPage()
    {
        // The command properties are get-only and raise no change notice, so they are set before
        // InitializeComponent builds the bindings.
        BindingContext = this;
        OpenEmail = new Command(OpenClubEmail);
        OpenPhone = new Command(OpenClubPhone);
        OpenWebsite = new Command(OpenClubWebsite);
        OpenMap = new Command(OpenClubMap);
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        ReloadMap();
    }

    private void LoadClubEvent(string id)
    {
        try
        {
            // Any failure, such as a non-numeric id, is swallowed, which leaves ClubEvent
            // unchanged and raises no notice.
            var eventId = int.Parse(id);
            ClubEvent = User.LoggedUser.GetClubEvent(eventId);
            OnPropertyChanged(nameof(ClubEvent));
        }
        catch (Exception) { }
    }

    private void ReloadMap()
    {
        // The map is built only while the container is empty, so later appearances keep the first
        // map and its pin instead of re-reading ClubEvent.
        if (mapContainer.Children.Count == 0)
        {
            var ClubMap = new Microsoft.Maui.Controls.Maps.Map { };
            UpdateMapInfo(ClubMap);
            ClubMap.MapClicked += ClubMap_MapClicked;
            mapContainer.Add(ClubMap);
        }
    }

    private void UpdateMapInfo(Microsoft.Maui.Controls.Maps.Map ClubMap)
    {
        var loc = ClubEvent?.EventLocation;
        // Without a location the map is still added, but with no pin and no region.
        if (loc == null) return;
        ClubMap.Pins.Clear();
        var pin = new Pin { Label = ClubEvent.OrganizerClub?.Name ?? ClubEvent.Title, Location = loc, Type = PinType.Place };
        ClubMap.Pins.Add(pin);
        var mapSpan = MapSpan.FromCenterAndRadius(loc, Microsoft.Maui.Maps.Distance.FromKilometers(0.35));
        ClubMap.MoveToRegion(mapSpan);
    }

    private async void OpenClubEmail()
    {
        if (!ClubEvent.HasEmail) return;
        var recipient = ClubEvent.EventEmail;
        // Where composing is unsupported the tap does nothing; the message carries only the
        // localized subject and one recipient.
        if (Email.Default.IsComposeSupported)
        {
            var subject = Lang.EmailSubject;
            var to = new[] { recipient };
            var message = new EmailMessage { Subject = subject, BodyFormat = EmailBodyFormat.PlainText, To = new List<string>(to) };
            await Email.Default.ComposeAsync(message);
        }
    }

    private void OpenClubPhone()
    {
        if (!ClubEvent.HasPhone) return;
        var number = ClubEvent.EventPhone;
        if (PhoneDialer.Default.IsSupported) PhoneDialer.Default.Open(number);
    }

    private async void OpenClubWebsite()
    {
        if (!ClubEvent.HasWebsite) return;
        var url = ClubEvent.EventWebsite;
        // A malformed address makes new Uri throw inside the try, so it is ignored like a failed
        // launch.
        try { await Browser.Default.OpenAsync(new Uri(url), BrowserLaunchMode.SystemPreferred); } catch (Exception) { }
    }

    private async void OpenClubMap()
    {
        var name = ClubEvent.OrganizerClub?.Name ?? ClubEvent.Title;
        var loc = ClubEvent.EventLocation;
        if (loc == null) return;
        var opts = new MapLaunchOptions { Name = name };
        try { await Microsoft.Maui.ApplicationModel.Map.Default.OpenAsync(loc, opts); } catch (Exception) { }
    }

    /// <summary>
    /// A tap anywhere on the embedded map takes the same path as the OpenMap command.
    /// </summary>
    private void ClubMap_MapClicked(object sender, MapClickedEventArgs e) => OpenClubMap();
}
