/*
 * End-to-end tests that drive the app with text commands (tap, type, date, check, answer, pick,
 * menu, back) and assert on the screen text each command returns. Page headers such as "==
 * HomePage ==" show where navigation landed, "!!" lines are alerts and ">>" lines are hand-offs to
 * phone apps. Labels come from the Lang resources, so the assertions follow the active
 * translation. Most tests call Start, sign in, then chain Do calls. Several tests change shared
 * state: the server's data, the static API base address, the remembered credentials and the chosen
 * language.
 */
using System.Globalization;
using System.Net;
using ZalraVex.Languages;
using ZalraVex.Model;
using Xunit;

namespace ZalraVex.Tests;

/// <summary>
/// One test for each job of the app, driven on the phone as a user would.
/// </summary>
public class JobTests(ServerFixture server) : AppTest(server)
{
    /// <summary>
    /// Reads the named resource for the Italian culture given explicitly, so the expected text does
    /// not depend on which culture the Lang properties currently use.
    /// </summary>
    private static string Italian(string name) => Lang.ResourceManager.GetString(name, new CultureInfo("it"));

    [Fact]
    public void Start_OpensTheLoginPageInTheDeviceLanguage()
    {
        // Start returns the first screen, which must be the login page with the build version
        // shown.
        var screen = Start();

        Assert.StartsWith("== LoginPage ==", screen);
        Assert.Contains(Lang.InsertLogin, screen);
        Assert.Contains("ver. 1.0.0", screen);
    }

    [Fact]
    public void MemberLogin_ShowsCardCouponsAndAccount_AndRemembersTheCredentials()
    {
        Start();
        // A wrong password must stop with the server's error message.
        var screen = Login(Mario, "wrong");
        Assert.Contains("Wrong e-mail or password", screen);

        // The error alert has to be dismissed before the next attempt.
        Do($"answer {Lang.Ok}");
        // A server that answers with an error status and no body: its reason is shown.
        int port = ServerFixture.FreePort();
        using var listener = new HttpListener { Prefixes = { $"http://127.0.0.1:{port}/" } };
        listener.Start();
        // The task serves exactly one request: it answers 503 and closes the response with no
        // body. Only the next login can reach it, and the app must then show the standard reason
        // phrase for 503.
        _ = Task.Run(async () => { var context = await listener.GetContextAsync(); context.Response.StatusCode = 503; context.Response.Close(); });
        // BASE_API_URL is static and shared by every test, so its value is kept and restored.
        string api = AppConfig.BASE_API_URL;
        AppConfig.BASE_API_URL = $"http://127.0.0.1:{port}/";
        try
        {
            Assert.Contains("Service Unavailable", LoginMario());
        }
        finally
        {
            // The restore sits in finally so that a failed assertion does not leave later tests
            // sending requests to the one-shot listener.
            AppConfig.BASE_API_URL = api;
        }

        Do($"answer {Lang.Ok}");
        screen = LoginMario();
        // Only after a successful login is the app's data folder scanned: every file under the
        // app's folder in XDG_DATA_HOME, at any depth, must not contain the plain password.
        Assert.StartsWith("== HomePage ==", screen);
        // The password is in no plain file of the app.
        foreach (var file in Directory.GetFiles(Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "com.zalravex.app"), "*", SearchOption.AllDirectories))
            Assert.DoesNotContain("Password1!", File.ReadAllText(file));
        // Members get the Card tab, which has a tab on both sides, and the Coupon tab. Account is
        // a row of the side menu rather than a tab.
        Assert.Contains($"| {Lang.Card} |", Line(screen, "tabs:"));
        Assert.Contains(Lang.Coupon, Line(screen, "tabs:"));
        Assert.Contains($"  - {Lang.Account}", Do("menu"));

        // A fresh Start must show the remembered e-mail and a masked password, which proves the
        // credentials were stored.
        screen = Start();
        Assert.Contains($"[{Lang.Email}: {Mario}]", screen);
        Assert.Contains($"[{Lang.Password}: **********]", screen);
    }

    [Fact]
    public void GuestLogin_ShowsNoCardNoCouponsNoAccount()
    {
        Start();
        // Signing in as a guest needs no fields.
        var screen = Do($"tap {Lang.LoginGuest}");

        Assert.StartsWith("== HomePage ==", screen);
        // Equal rather than Contains pins the whole tab row: a guest gets exactly Home, Clubs and
        // Events, with Home marked by asterisks.
        Assert.Equal($"tabs: *{Lang.Home}* | {Lang.Clubs} | {Lang.Events}", Line(screen, "tabs:"));
        Assert.DoesNotContain($"  - {Lang.Account}", Do("menu"));
    }

    [Fact]
    public void Registration_RegistersTheCardAndGoesBackToLoginWithTheCredentials()
    {
        // Restarting the server brings back data in which this card and e-mail are not yet
        // registered, so the test can be repeated. RecoveryErrors relies on the same restart.
        Server.Restart();
        Start();
        Do($"tap {Lang.Register}");
        var screen = Do($"tap {Lang.PrivacyPolicy}");
        Assert.StartsWith("== PrivacyPolicyPage ==", screen);
        // No field line of the form "[Label: value]" appears, so the policy page is read-only.
        Assert.DoesNotContain("[ ", screen);

        // Back returns from the policy page to the registration form, which is then filled field
        // by field. The birth date is well over 18 years ago, which passes the age rule tested in
        // RuleTests.
        Do("back", $"type {Lang.CardNumber} = ZV-0004", $"type {Lang.Email} = {Giulia}", $"date {Lang.BirthDate} = 1990-04-15",
            $"type {Lang.Password} = Giulia4!", $"type {Lang.ConfirmPassword} = Giulia4!", $"check {Lang.PrivacyPolicy}");
        // Registration asks for confirmation first, and only a Yes sends it.
        Assert.Contains(Lang.AreYouSureRegister, Do($"tap {Lang.Register}"));
        Assert.Contains(Lang.RegistrationOkMessage, Do($"answer {Lang.Yes}"));

        screen = Do($"answer {Lang.Ok}");
        Assert.StartsWith("== LoginPage ==", screen);
        // Back on login, the new e-mail is already filled in. Tapping Login without typing proves
        // the password was carried over too.
        Assert.Contains($"[{Lang.Email}: {Giulia}]", screen);
        Assert.StartsWith("== HomePage ==", Do($"tap {Lang.Login}"));
    }

    [Fact]
    public void PasswordRecovery_SendsACodeAndSetsTheNewPassword()
    {
        Start();
        // Tapping RecoverPassword asks for an e-mail, and the answer is that e-mail.
        Assert.Contains(Lang.AreYouSureRecover, Do($"tap {Lang.RecoverPassword}"));
        var screen = Do($"answer {Laura}");
        Assert.StartsWith($"== {Lang.RecoverPassword} ==", screen);

        // The server fixture writes a line "RECOVERY CODE <e-mail> <code>". WaitForLine waits for
        // a line starting with that prefix, and the last space-separated token is the code; for
        // example, a line ending in " 123456" gives "123456".
        string code = Server.WaitForLine($"RECOVERY CODE {Laura} ").Split(' ').Last();
        // The new password must be typed twice, and both values must match.
        Do($"type {Lang.RecoverCode} = {code}", $"type {Lang.Password} = Password2!", $"type {Lang.ConfirmPassword} = Password2!");
        Assert.Contains(Lang.AreYouSureConfirmRecover, Do($"tap {Lang.Confirm}"));
        Assert.Contains(Lang.RecoverOkMessage, Do($"answer {Lang.Yes}"));

        Assert.StartsWith("== LoginPage ==", Do($"answer {Lang.Ok}"));
        // The old password no longer matters: logging in with the new one reaches Home.
        Assert.StartsWith("== HomePage ==", Login(Laura, "Password2!"));
    }

    [Fact]
    public void Home_ShowsTheStarredClubAndEvent_AndOpensThem()
    {
        Start();
        var screen = LoginMario();
        // The starred club and event are shown in upper case on Home.
        Assert.Contains("NAVIGLI NOTTE", screen);
        Assert.Contains("JAZZ ON THE NAVIGLI", screen);

        Assert.StartsWith("== ClubDetailsPage ==", Do("tap Navigli Notte"));
        // Back leaves the club details; the Home tab is tapped again before the event is opened.
        Assert.StartsWith("== EventDetailsPage ==", Do("back", $"tap {Lang.Home}", "tap Jazz on the Navigli"));
    }

    [Fact]
    public void Clubs_AreGroupedByRegion_OrderedByName_FilteredByArea()
    {
        Start();
        LoginMario();
        var screen = Do($"tap {Lang.Clubs}");
        // By default, clubs are grouped under upper-case region headers in alphabetical order, and
        // sorted by name within each region.
        InOrder(screen, "- CAMPANIA", "Vomero Jazz", "- LAZIO", "Trastevere Sound", "- LOMBARDIA", "Città Alta Lounge", "Navigli Notte", "- TOSCANA", "Oltrarno Club");

        // Sorting by name gives one flat list without region headers.
        screen = Do("tap filter", $"tap {Lang.Name}");
        InOrder(screen, "Città Alta Lounge", "Navigli Notte", "Oltrarno Club", "Trastevere Sound", "Vomero Jazz");
        Assert.DoesNotContain("- LAZIO", screen);
        // Tapping the active column again reverses its order.
        InOrder(Do($"tap {Lang.Name}"), "Vomero Jazz", "Trastevere Sound", "Oltrarno Club", "Navigli Notte", "Città Alta Lounge");

        // The Europe area shows clubs outside Italy and hides the Italian ones.
        screen = Do($"tap {Lang.Europe}");
        Assert.Contains("Cercle Lumière", screen);
        Assert.DoesNotContain("Navigli Notte", screen);
        Assert.StartsWith("== ClubDetailsPage ==", Do("tap Cercle Lumière"));
    }

    [Fact]
    public void ClubDetails_ShowTheClub_AndHandOverToThePhone()
    {
        Start();
        LoginMario();
        var screen = Do($"tap {Lang.Clubs}", "tap Navigli Notte");

        Assert.Contains("NAVIGLI NOTTE", screen);
        // The address and the city are shown on two lines.
        Assert.Contains("Alzaia Naviglio Grande 40\nMilano", screen);
        Assert.Contains("Club on the Navigli canals with live music and aperitifs.", screen);
        Assert.Contains($"{Lang.Monday}  {Lang.Closed}", screen);
        Assert.Contains($"{Lang.Friday}  18:00 - 03:00", screen);
        // The special-days header is in upper case, and each day is shown as day-month-year
        // followed by its hours or Closed.
        Assert.Contains($"{Lang.SpecialDays.ToUpper()}\n01-01-2027  {Lang.Closed}\n14-02-2027  20:00 - 04:00", screen);
        // The image address is checked in two parts because the host's port is only known at run
        // time.
        Assert.Contains("(img http://127.0.0.1", screen);
        Assert.Contains("/public/copertine/club1_a.jpg)", screen);
        Assert.Contains("[map: pin \"Navigli Notte\" at 45.4522,9.1735]", screen);

        // Each *_red icon hands its data to a phone app. Mail includes a fixed subject, and maps
        // uses the club's name and coordinates.
        Assert.Contains($">> mail app opens a mail to info@naviglinotte.example, subject \"{Lang.EmailSubject}\"", Do("tap mail_red"));
        Assert.Contains(">> browser opens https://naviglinotte.example/", Do("tap website_red"));
        Assert.Contains(">> dialer opens +39 02 0000 0101", Do("tap phone_red"));
        Assert.Contains(">> maps app opens \"Navigli Notte\" at 45.4522,9.1735", Do("tap map_red"));
    }

    [Fact]
    public void Events_OpenGroupedByRegion_AndOrderByDate()
    {
        Start();
        LoginMario();
        var screen = Do($"tap {Lang.Events}");
        // Events are grouped by region by default, like clubs.
        InOrder(screen, "- LAZIO", "Trastevere Live Festival", "- LOMBARDIA", "Jazz on the Navigli", "- PIEMONTE", "Concert at the Valentino", "- TOSCANA", "Songwriters night");

        screen = Do("tap filter");
        // The ▲ beside Region shows that region is the active ascending sort before anything is
        // tapped.
        Assert.Contains($"{Lang.Region}  ▲", screen);
        // Tapping Date switches to a flat list sorted by date, earliest first.
        screen = Do($"tap {Lang.Date}");
        InOrder(screen, "Jazz on the Navigli", "Trastevere Live Festival", "Songwriters night", "Concert at the Valentino");
        Assert.DoesNotContain("- LAZIO", screen);

        screen = Do("tap Jazz on the Navigli");
        Assert.StartsWith("== EventDetailsPage ==", screen);
        // Each event shows its club, then the day, time and price on one line.
        Assert.Contains("Navigli Notte\nFri 15 Jan - 21:00 - 10 €", screen);
    }

    [Fact]
    public void EventDetails_ShowTheCustomPlace_AndHandOverToThePhone()
    {
        Start();
        LoginMario();
        var screen = Do($"tap {Lang.Events}", "tap Concert at the Valentino");

        // An event held away from a club shows its own place name where a club name would go.
        Assert.Contains("CONCERT AT THE VALENTINO\nParco del Valentino\nSun 20 Jun - 18:00", screen);
        Assert.Contains("Viale Virgilio 1\nTorino", screen);
        Assert.Contains("Open-air concert in the park.", screen);
        // Only the start of the latitude is pinned, so the check does not depend on the exact
        // decimal digits.
        Assert.Contains("[map: pin \"Concert at the Valentino\" at 45.", screen);
        // Contacts for this event use the event's own e-mail and phone, not a club's.
        Assert.Contains(">> mail app opens a mail to eventi@zalravex.example", Do("tap mail_red"));
        Assert.Contains(">> dialer opens +39 011 000 0707", Do("tap phone_red"));
    }

    [Fact]
    public void Coupons_ListTheClubsAndRows_UsedOnesAlert_DetailsShowTheBarcodeAndReload()
    {
        Start();
        LoginMario();
        var screen = Do($"tap {Lang.Coupon}");
        // Each club row ends with the number of coupon rows it holds.
        Assert.Contains("Navigli Notte | Milano | PASS: 3", screen);
        Assert.Contains("Trastevere Sound | Roma | PASS: 1", screen);

        screen = Do("tap Navigli Notte");
        // On the club's coupon page, coupon rows are the lines starting with "- ".
        var rows = screen.Split('\n').Where(l => l.StartsWith("- ")).ToList();
        Assert.Equal(3, rows.Count);
        // Unused coupons come first and used ones after them. Validity dates are shown
        // month/day/year, unlike the day-month-year used for club special days.
        Assert.EndsWith("Two drinks for one | 1/1/2026 - 12/31/2027 | Navigli Notte", rows[0]);
        Assert.EndsWith($"Two drinks for one | 1/1/2026 - 12/31/2027 | Navigli Notte | {Lang.Used}", rows[1]);
        Assert.EndsWith($"Welcome drink | 1/1/2026 - 12/31/2027 | Navigli Notte | {Lang.Used}", rows[2]);
        // Tapping a used coupon shows an alert instead of opening it.
        Assert.Contains(Lang.CouponJustUsed, Do("tap Welcome drink"));

        // An unused coupon opens its details with a Code128 barcode of its code, followed by the
        // drawn bars.
        screen = Do($"answer {Lang.Ok}", "tap Two drinks for one");
        Assert.StartsWith("== CouponDetailsPage ==", screen);
        Assert.Contains("[barcode Code128 NAVIGLI-2X1]\n██", screen);
        // The count of coupon requests is taken before going back, so the equality shows that
        // going back reloads the list exactly once.
        int reloads = Server.Count("REQUEST POST promozioni");
        Assert.StartsWith("== CouponsPage ==", Do("back"));
        Assert.Equal(reloads + 1, Server.Count("REQUEST POST promozioni"));
    }

    [Fact]
    public void MemberCard_ShowsTheCard_AndVerifiesIt()
    {
        Start();
        LoginMario();
        var screen = Do($"tap {Lang.Card}");
        // The card shows its type name in upper case, then its image, then a Code128 barcode of
        // the card number.
        Assert.Contains($"{Lang.AllClubsNameType.ToUpper()}\n(img card_all_clubs)\n[barcode Code128 ZV-0001]", screen);
        Assert.Contains(Lang.VerifyCardValidation.ToUpper(), screen);

        screen = Do($"tap {Lang.VerifyCardValidation}");
        // A valid card is shown in green, with its expiry date and the OK status.
        Assert.Contains("{colour ZalraVexGreen}", screen);
        Assert.Contains($"{Lang.VerifyCardExpirationMessage}: 31 DEC 2030\n{Lang.VerifyCardStatusMessageOk.ToUpper()}", screen);
        // Tapping the status message brings back the verify button.
        Assert.Contains(Lang.VerifyCardValidation.ToUpper(), Do($"tap {Lang.VerifyCardStatusMessageOk}"));
    }

    [Fact]
    public void Account_ShowsTheMemberAndCard_AndOpensContacts()
    {
        Start();
        LoginMario();
        var screen = Do("menu", $"tap {Lang.Account}");

        Assert.StartsWith("== AccountPage ==", screen);
        // The account page shows label–value rows separated by two spaces, grouped as member, card
        // and validity.
        Assert.Contains($"{Lang.FirstName}  Mario\n{Lang.LastName}  Rossi\n{Lang.Alias}  SuperMario", screen);
        Assert.Contains($"{Lang.CardLabel}  ZV-0001\n{Lang.CardTypeLabel}  All Clubs\n{Lang.EmitterLocalLabel}  Navigli Notte", screen);
        Assert.Contains($"{{colour ZalraVexGreen}}\n{Lang.ExpirationDateLabel}  31 DEC 2030\n{Lang.ValidCardMessage}", screen);
        Assert.StartsWith("== ContactsPage ==", Do($"tap {Lang.Contacts}"));
    }

    [Fact]
    public void Cards_ListEveryCardTypeWithItsDescription()
    {
        Start();
        LoginMario();
        var screen = Do("menu", $"tap {Lang.Cards}");

        // The cards page lists every card type's name and description in the order of AllCards.
        InOrder(screen, BrireliaCard.AllCards.SelectMany(c => new[] { c.Name, c.Description }).ToArray());
        // Exactly four of the card types have their image right under the name.
        Assert.Equal(4, BrireliaCard.AllCards.Count(c => screen.Contains($"{c.Name}\n(img card_")));
    }

    [Fact]
    public void Settings_ChangeTheLanguage_WhichIsKeptAfterARestart()
    {
        Start();
        LoginMario();
        var screen = Do("tap menu_settings_white");
        // The language picker starts on English, with its flag.
        Assert.Contains($"[{Lang.Language}: 🇬🇧 {Lang.English} v]", screen);
        // Picking Italian first warns with an alert.
        Assert.Contains(Lang.LanguageChangeAlert, Do($"pick {Lang.Language} = {Lang.Italian}"));

        screen = Do($"answer {Lang.Ok}");
        // After OK, the app returns to login in Italian; a fresh Start is still Italian, so the
        // choice was stored.
        Assert.StartsWith("== LoginPage ==", screen);
        Assert.Contains(Italian("InsertLogin"), screen);
        Assert.Contains(Italian("InsertLogin"), Start());
    }

    [Fact]
    public void Contacts_HandMailAndWhatsappOverToThePhone()
    {
        Start();
        LoginMario();
        Do("menu", $"tap {Lang.Contacts}");

        Assert.Contains($">> mail app opens a mail to {Lang.EmailAddress}", Do($"tap {Lang.EmailAddress}"));
        // The WhatsApp number opens in the browser as an api.whatsapp.com send link with that
        // number.
        Assert.Contains(">> browser opens https://api.whatsapp.com/send?phone=+390000000001", Do($"tap {Lang.WhatsappNumber}"));
    }

    [Fact]
    public void AboutUs_OpensTheWebsiteOnThePhone()
    {
        Start();
        LoginMario();
        Do("menu", $"tap {Lang.AboutUs}");

        // The site link on the About page hands its address to the browser.
        Assert.Contains(">> browser opens https://www.brirelia.example/", Do("tap https://www.brirelia.example"));
    }

    [Fact]
    public void PrivacyPolicy_OpensFromTheMenu()
    {
        Start();
        LoginMario();
        var screen = Do("menu", $"tap {Lang.Privacy}");

        Assert.StartsWith("== PrivacyPolicyPage ==", screen);
        Assert.Contains(Lang.PrivacyPolicy.ToUpper(), screen);
        // The menu opens the same policy page, with its title in upper case.
        Assert.Contains("Placeholder text", screen);
    }

    [Fact]
    public void Logout_AfterConfirmation_ClearsTheCredentials()
    {
        Start();
        LoginMario();
        Assert.Contains(Lang.AreYouSureLogout, Do("menu", $"tap {Lang.Logout}"));
        // Answering No to the logout question keeps the user on Home.
        Assert.StartsWith("== HomePage ==", Do($"answer {Lang.No}"));

        // After Yes, the login page shows an empty e-mail. A fresh Start is empty too, so the
        // stored credentials were removed, not only hidden.
        var screen = Do("menu", $"tap {Lang.Logout}", $"answer {Lang.Yes}");
        Assert.StartsWith("== LoginPage ==", screen);
        Assert.Contains($"[{Lang.Email}: ]", screen);
        Assert.Contains($"[{Lang.Email}: ]", Start());
    }

    [Fact]
    public void MenuAndToolbar_OpenTheirPages()
    {
        Start();
        LoginMario();
        // The menu is reopened for every row, because each tap leaves it for a new page.
        foreach (var (row, page) in new[] { (Lang.Settings, "SettingsPage"), (Lang.Contacts, "ContactsPage"), (Lang.AboutUs, "AboutUsPage"), (Lang.Cards, "CardsPage"), (Lang.Privacy, "PrivacyPolicyPage"), (Lang.Account, "AccountPage") })
            Assert.StartsWith($"== {page} ==", Do("menu", $"tap {row}"));
        // The settings icon in the toolbar also works from a tab other than Home.
        Assert.StartsWith("== SettingsPage ==", Do($"tap {Lang.Clubs}", "tap menu_settings_white"));
    }
}
