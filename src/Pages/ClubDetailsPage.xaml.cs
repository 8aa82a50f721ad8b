/*
 * Shows one club's details, with an embedded map, a photo list, special openings and shortcuts for
 * contacting or locating the club. Shell passes the "id" query value to ClubId, which parses it,
 * looks the club up through the logged-in user and builds the special-openings list. OnAppearing
 * then adds the map the first time only, and rebuilds the image list after a short delay. The
 * email, phone, website and map commands all read Club, as do the map and image code, so they
 * depend on LoadClub having set it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;

using ZalraVex.Model;
using ZalraVex.Languages;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using Microsoft.Maui;

namespace ZalraVex.Pages;

[QueryProperty(nameof(ClubId), "id")]
public partial class ClubDetailsPage : BasePage
{
    /// <summary>
    /// Setting this runs LoadClub right away, and the value itself is not kept.
    /// </summary>
    public string ClubId
    {
        set
        {
            LoadClub(value);
        }
    }

    /// <summary>
    /// Each setter swaps in a whole new collection and raises PropertyChanged so bindings pick up
    /// the new set.
    /// </summary>
    private ObservableCollection<SpecialOpeningItem> specialOpenings;
    public ObservableCollection<SpecialOpeningItem> SpecialOpenings
    {
        get => specialOpenings;
        set { specialOpenings = value; OnPropertyChanged(); }
    }
    private ObservableCollection<ImageSource> clubImages;
    public ObservableCollection<ImageSource> ClubImages
    {
        get => clubImages;
        set { clubImages = value; OnPropertyChanged(); }
    }
    public ClubDetailsPage()
    {
        // The page is its own binding source, so XAML binds straight to Club, the collections and
        // the commands.
        BindingContext = this;
        // The commands are created before InitializeComponent, so they already exist when its
        // bindings are applied.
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
    /// <summary>
    /// The card photo comes first, followed by each PhotoList entry. An entry such as "a.jpg"
    /// becomes BASE_IMAGE_URL followed by "copertine/a.jpg".
    /// </summary>
    private void CreateClubImages()
    {
        List< ImageSource > imgs = new List<ImageSource>();

        imgs.Add(ImageSource.FromUri(new Uri(Club.CardPhotoUrl)));

        Club.PhotoList.ForEach(ph =>
        {
            imgs.Add(ImageSource.FromUri(new Uri(AppConfig.BASE_IMAGE_URL + "copertine/" + ph)));
        });

        ClubImages = new ObservableCollection<ImageSource>(imgs);
    }
    private void LoadClub(string id)
    {
        try
        {
            // A non-numeric id or failed lookup lands in the empty catch, leaving Club and
            // SpecialOpenings as they were.
            int cid = Int32.Parse(id);
            Club = User.LoggedUser.GetClub(cid);
            OnPropertyChanged(nameof(Club));

            UpdateSpecialOpenings();
        }
        catch (Exception) { }
    }
    private void UpdateSpecialOpenings()
    {
        // An empty collection is used rather than null, so the bound list simply shows nothing.
        if(!Club.HasSpecialDays)
        {
            SpecialOpenings = new ObservableCollection<SpecialOpeningItem>();
            return;
        }

        List<SpecialOpeningItem> openings = new List<SpecialOpeningItem>();
        List<Club.SpecialOpening> records = Club.SpecialOpenings;

        for(int i = 0; i < records.Count; i++)
        {
            // Each item carries its position in records, so the third record gets index 2.
            openings.Add(new SpecialOpeningItem(i, records[i]));
        }

        SpecialOpenings = new ObservableCollection<SpecialOpeningItem>(openings);
    }

    private void ReloadMap()
    {   
        // The map is built only on the first appearance. Later appearances keep it and do not call
        // UpdateMapInfo again.
        if(mapContainer.Children.Count == 0)
        {  
            Microsoft.Maui.Controls.Maps.Map ClubMap = new Microsoft.Maui.Controls.Maps.Map();
            UpdateMapInfo(ClubMap);

            ClubMap.MapClicked += ClubMap_MapClicked;
            mapContainer.Add(ClubMap);
        }

        // The images are rebuilt on every appearance, 250 ms later on a thread-pool thread, so
        // ClubImages changes off the UI thread.
        Task.Run(async () => { await Task.Delay(250); CreateClubImages(); });
    }
    private void UpdateMapInfo(Microsoft.Maui.Controls.Maps.Map ClubMap)
    {
        Location location = new Location(Club.Latitude, Club.Longitude);

        // Clearing first keeps exactly one pin, the club's, on the map.
        ClubMap.Pins.Clear();

        Microsoft.Maui.Controls.Maps.Pin pin = new Microsoft.Maui.Controls.Maps.Pin()
        {
            Label = Club.Name,
            Location = location,
            Type = Microsoft.Maui.Controls.Maps.PinType.Place
        };
        ClubMap.Pins.Add(pin);

        // Map span is how zoomed in the map is
        var mapSpan = Microsoft.Maui.Maps.MapSpan.FromCenterAndRadius(location, Microsoft.Maui.Maps.Distance.FromKilometers(0.35));
        // Centres on the club with a 0.35 km radius around it.
        ClubMap.MoveToRegion(mapSpan);
    }

    public Club Club { get; private set; }
    public ICommand OpenEmail { get; }
    public ICommand OpenPhone { get; }
    public ICommand OpenWebsite { get; }
    public ICommand OpenMap { get; }

    private async void OpenClubEmail()
    {
        string mail = Club.Email;

        // Where composing is not supported, the command does nothing.
        if (Email.Default.IsComposeSupported)
        {
            string subject = Lang.EmailSubject;
            string[] recipients = new[] { mail };

            var message = new EmailMessage
            {
                Subject = subject,
                BodyFormat = EmailBodyFormat.PlainText,
                To = new(recipients)
            };

            await Email.Default.ComposeAsync(message);
        }
    }
    private void OpenClubPhone()
    {
        string phone = Club.Phone;

        // Without dialer support, tapping does nothing.
        if (PhoneDialer.Default.IsSupported)
        {
            PhoneDialer.Default.Open(phone);
        }
    }
    private async void OpenClubWebsite()
    {
        string website = Club.WebSite;  

        try
        {
            // A malformed or relative address makes the Uri constructor throw. The empty catch
            // turns that into no action.
            Uri link = new Uri(website);
            await Browser.Default.OpenAsync(link, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception) { }
    }

    private async void OpenClubMap()
    {
        double latitude = Club.Latitude;
        double longitude = Club.Longitude;
        string clubName = Club.Name;

        var location = new Location(latitude, longitude);
        var options = new MapLaunchOptions { Name = clubName };

        try
        {
            // Any failure to launch the maps app is ignored.
            await Map.Default.OpenAsync(location, options);
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Tapping the embedded map opens the device's maps app at the club.
    /// </summary>
    private void ClubMap_MapClicked(object sender, Microsoft.Maui.Controls.Maps.MapClickedEventArgs e)
    {
        OpenClubMap();
    }
}
