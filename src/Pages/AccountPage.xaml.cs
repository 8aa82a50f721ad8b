/*
 * Shows the logged-in user's profile and card details as read-only properties that the page binds
 * to. Each getter reads LoggedUser.Info again on every access. Dates are formatted in the culture
 * of the app language. Visibility flags and the days until the card expires are derived from the
 * same data, and a tap opens the contacts view through the shell.
 */
using ZalraVex.Languages;
using ZalraVex.Model;
using static ZalraVex.Model.User;
using ZalraVex.Preferences;
using System.Globalization;

namespace ZalraVex.Pages;

public partial class AccountPage : BasePage
{
    public string FirstName => LoggedUser.Info.Name;

    public string LastName => LoggedUser.Info.Surname;

    public string Alias => LoggedUser.Info.Username;

    /// <summary>
    /// Formats as day, abbreviated month and year in the app language's culture, then upper-cases
    /// it, for example 05 MAR 2024 in an English culture.
    /// </summary>
    public string BirthDateString => LoggedUser.Info.BirthDate.ToString("dd MMM yyyy", CultureInfo.GetCultureInfoByIetfLanguageTag(PreferencesManager.Instance.AppLanguage.Code)).ToUpper();

    public string BirthPlace => LoggedUser.Info.BirthPlace;

    public string BirthState => LoggedUser.Info.BirthState;

    public string Citizenship => LoggedUser.Info.Citizenship;

    public string City => LoggedUser.Info.AddressCity;

    public string Email => LoggedUser.Info.Email;

    public string Phone => LoggedUser.Info.Phone;

    public string CardNumber => LoggedUser.Info.Card.Code;

    public string CardType => LoggedUser.Info.Card.Type;

    public Color CardTypeColor => LoggedUser.Info.Card.ToColor();

    public Color CardStatusBackground => LoggedUser.Info.CardStatusColor;

    public string CardStatusMessage => LoggedUser.Info.CardStatusMessage;

    public bool CardNonBlocked => !LoggedUser.Info.IsBlocked;

    public bool HasAlias => LoggedUser.Info.HasAlias;

    public string EmitterLocal
    {
        get
        {
            var clubs = LoggedUser.Clubs;
            if (clubs == null || clubs.Count == 0)
            {
                return null;
            }
            // Returns null when there are no clubs or when no club Id matches the card's LocalId.
            Club c = clubs.FirstOrDefault(cl => cl.Id == LoggedUser.Info.Card.LocalId);

            return c?.Name;
        }
    }

    public string RegistrationDate => LoggedUser.Info.RegistrationDate.ToString("dd MMM yyyy", CultureInfo.GetCultureInfoByIetfLanguageTag(PreferencesManager.Instance.AppLanguage.Code)).ToUpper();

    public string ExpirationDate => LoggedUser.Info.Card.ExpirationDate.ToString("dd MMM yyyy", CultureInfo.GetCultureInfoByIetfLanguageTag(PreferencesManager.Instance.AppLanguage.Code)).ToUpper();

    public string ExpirationDateMessage { 
        get
        {
            DateTime now = DateTime.Now;
            TimeSpan diff = (LoggedUser.Info.Card.ExpirationDate - now);
            // The cast truncates toward zero, so 2.9 days left shows 2, and an expiry 1.5 days
            // past shows -1.
            Int32 days = (Int32) diff.TotalDays;
            return string.Format(Lang.ExpirationDateMessage, days.ToString());
        }
    }

    /// <summary>
    /// These flags only test for null, so an empty string still counts as visible.
    /// </summary>
    public bool CityVisibility => LoggedUser.Info.AddressCity != null;

    public bool EmailVisibility => LoggedUser.Info.Email != null;

    public bool PhoneVisibility => LoggedUser.Info.Phone != null;

    public AccountPage()
    {
        // Makes the XAML bindings resolve against this page's own properties.
        BindingContext = this;
        InitializeComponent();
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        ((AppShell)Shell.Current).OpenContacts(false);
    }
}
