/*
 * Serves as its own binding context and exposes flyout commands, each of which closes the flyout
 * and navigates to a page registered under a DashboardPage route in the constructor. OnLogin
 * rebuilds the account menu item and the card tab's visibility from whether the logged user is a
 * guest. TranslateFields reapplies localized titles. Logout asks for confirmation, clears stored
 * preferences and returns to LoginPage.
 */
using System.Windows.Input;
using ZalraVex.Pages;
using ZalraVex.Pages.Login;
using ZalraVex.Preferences;
using ZalraVex.Languages;
using static ZalraVex.Model.User;
using Microsoft.Maui.Controls;

namespace ZalraVex;

public partial class AppShell : Shell
{
    public bool IsLogged => !LoggedUser.IsGuest;

    public ICommand SettingsClick { get; }
    public ICommand AccountClick { get; }
    public ICommand CardsClick { get; }
    public ICommand ContactsClick { get; }
    public ICommand AboutUsClick { get; }
    public ICommand PrivacyClick { get; }

    public AppShell()
    {
        // XAML bindings resolve against the shell itself. The commands are assigned before
        // InitializeComponent because they are get-only and raise no change notification, so they
        // must already hold values when the markup first reads them.
        this.BindingContext = this;

        SettingsClick = new Command(OpenSettings);
        AccountClick = new Command(OpenAccount);
        CardsClick = new Command(OpenCards);
        // Unlike the other commands, this one takes a bool parameter from the markup, which
        // decides whether contacts opens under the account route.
        ContactsClick = new Command<bool>(OpenContacts);
        AboutUsClick = new Command(OpenAboutUs);
        PrivacyClick = new Command(OpenPrivacyPolicy);

        InitializeComponent();

        //REGISTRATIONS

        Routing.RegisterRoute("LoginPage//registration", typeof(RegistrationPage));
        Routing.RegisterRoute("LoginPage//recoverPassword", typeof(RecoveryPasswordPage));

        Routing.RegisterRoute("LoginPage//registration//privacypolicy", typeof(PrivacyPolicyPage));

        Routing.RegisterRoute("EventsPage//details", typeof(EventDetailsPage));
        Routing.RegisterRoute("ClubsPage//details", typeof(ClubDetailsPage));
        Routing.RegisterRoute("CouponClubsPage//coupons", typeof(CouponsPage));
        Routing.RegisterRoute("CouponClubsPage//coupons//details", typeof(CouponDetailsPage));

        Routing.RegisterRoute("DashboardPage//settings", typeof(SettingsPage));
        Routing.RegisterRoute("DashboardPage//account", typeof(AccountPage));
        Routing.RegisterRoute("DashboardPage//contacts", typeof(ContactsPage));
        // ContactsPage is registered a second time under account so OpenContacts(true) has a route
        // to resolve.
        Routing.RegisterRoute("DashboardPage//account//contacts", typeof(ContactsPage));
        Routing.RegisterRoute("DashboardPage//aboutus", typeof(AboutUsPage));
        Routing.RegisterRoute("DashboardPage//cards", typeof(CardsPage));
        Routing.RegisterRoute("DashboardPage//privacypolicy", typeof(PrivacyPolicyPage));
    }

    public void OnLogin()
    {
        // Removing the item first keeps repeated OnLogin calls from adding a second account item.
        // A guest ends up with no account item at all.
        RemoveAccountItem();

        tabCard.IsVisible = IsLogged;

        if (IsLogged)
        {
            MenuItem iAccount = new MenuItem
            {
                IconImageSource = "menu_account_red",
                Text = Lang.Account,
                Command = AccountClick
            };
            // The account item is placed at position 3 among the shell's items.
            Items.Insert(3, iAccount);
        }

        // IsLogged is a computed property, so bindings only refresh when this notification is
        // raised by hand.
        OnPropertyChanged("IsLogged");
    }

    private void RemoveAccountItem()
    {
        int foundIndex = -1;
        int maxLength = Items.Count;
        for (int i = 0; i < maxLength; i++)
        {
            // Items are matched by title against the current localized Account text. Only the
            // first match is removed.
            if (Items[i].Title == Lang.Account)
            {
                foundIndex = i;
                break;
            }
        }

        if (foundIndex >= 0)
            Items.RemoveAt(foundIndex);
    }

    private async void OpenSettings()
    {
        Shell.Current.FlyoutIsPresented = false;
        await GoToAsync($"//DashboardPage/settings");
    }

    private async void OpenAccount()
    {
        Shell.Current.FlyoutIsPresented = false;
        await GoToAsync($"//DashboardPage/account");
    }

    private async void OpenCards()
    {
        Shell.Current.FlyoutIsPresented = false;
        await GoToAsync($"//DashboardPage/cards");
    }

    public async void OpenContacts(bool fromAccount = false)
    {
        FlyoutIsPresented = false;
        var from = fromAccount ? "account/" : "";
        // For example, true produces "//DashboardPage/account/contacts" and false produces
        // "//DashboardPage/contacts".
        await GoToAsync($"//DashboardPage/{from}contacts");
    }

    private async void OpenAboutUs()
    {
        FlyoutIsPresented = false;
        await GoToAsync($"//DashboardPage/aboutus");
    }

    private async void OpenPrivacyPolicy()
    {
        FlyoutIsPresented = false;
        await GoToAsync($"//DashboardPage//privacypolicy?show=true");
    }

    public void TranslateFields()
    {
        tabEvents.Title = Lang.Events;
        tabCard.Title = Lang.Card;
        itemAboutUs.Text = Lang.AboutUs;
        itemCards.Text = Lang.Cards;
        itemSettings.Text = Lang.Settings;
        itemContacts.Text = Lang.Contacts;
    }

    private async void Logout_Tapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        FlyoutIsPresented = false;
        bool response = await DisplayAlert(Lang.AppName, Lang.AreYouSureLogout, Lang.Yes, Lang.No);
        if (response)
        {
            // Stored preferences are cleared before navigating, so the login page starts without
            // saved user data.
            PreferencesManager.Instance.Clear();
            await GoToAsync($"//LoginPage");
        }
    }
}
