/*
 * Tests of the rules behind the jobs, driven through the app's screens: the order of field checks
 * on login, registration and recovery; errors that come from the server; card status colours; sort
 * order; and distances. Alerts is the shared step: it checks that a command raised a given alert
 * and returns the screen left after dismissing it. Server request counts show which checks never
 * reach the server.
 */
using ZalraVex.Languages;
using Xunit;

namespace ZalraVex.Tests;

/// <summary>
/// The rules the jobs rest on, driven on the phone: field checks, server errors, card status, list
/// orders and distances.
/// </summary>
public class RuleTests(ServerFixture server) : AppTest(server)
{
    /// <summary>
    /// Fills the field's label into the shared empty-field message.
    /// </summary>
    private static string Empty(string field) => string.Format(Lang.EmptyField, field);

    /// <summary>
    /// The command shows the alert with the message; gives back the screen after its OK.
    /// </summary>
    private string Alerts(string command, string message)
    {
        // The alert must match a title line and a message line exactly; the closing newline stops
        // a longer message from passing as a prefix.
        Assert.Contains($"!! {Lang.Attention}\n  {message}\n", Do(command));
        // The screen after OK is returned so callers can check where the dismissal lands.
        return Do($"answer {Lang.Ok}");
    }

    [Fact]
    public void LoginFieldChecks_StopBeforeTheServer()
    {
        Start();
        // Login requests are counted before and after; equal counts prove that all three checks
        // ran in the app.
        int logins = Server.Count("REQUEST POST loginApi");
        // The checks run in order: an empty e-mail, then a badly formed e-mail, then the second
        // field, which is reported under the CardNumber label.
        Alerts($"tap {Lang.Login}", Empty(Lang.Email));
        Do($"type {Lang.Email} = mario.rossi");
        Alerts($"tap {Lang.Login}", Lang.ErrorNotValidEmail);
        Do($"type {Lang.Email} = {Mario}");
        Alerts($"tap {Lang.Login}", Empty(Lang.CardNumber));
        Assert.Equal(logins, Server.Count("REQUEST POST loginApi"));
    }

    [Fact]
    public void RegistrationFieldChecks_GiveEachMessage()
    {
        Start();
        Do($"tap {Lang.Register}");
        string register = $"tap {Lang.Register}";
        Alerts(register, Empty(Lang.CardNumber));
        Do($"type {Lang.CardNumber} = ZV-0004");
        Alerts(register, Empty(Lang.Email));
        Do($"type {Lang.Email} = giulia");
        Alerts(register, Lang.ErrorNotValidEmail);
        // Someone one day short of 18 is refused.
        Do($"type {Lang.Email} = {Giulia}", $"date {Lang.BirthDate} = {DateTime.Today.AddYears(-18).AddDays(1):yyyy-MM-dd}");
        Alerts(register, Lang.ErrorBirthDateNotValid);
        // Someone who turns 18 exactly today passes, so the age limit includes the birthday
        // itself.
        Do($"date {Lang.BirthDate} = {DateTime.Today.AddYears(-18):yyyy-MM-dd}");
        Alerts(register, Empty(Lang.Password));
        Do($"type {Lang.Password} = Giulia4!", $"type {Lang.ConfirmPassword} = Giulia5!");
        Alerts(register, Lang.ErrorConfirmPassword);
        Do($"type {Lang.ConfirmPassword} = Giulia4!");
        Alerts(register, Lang.ErrorPrivacyPolicy);
        Do($"check {Lang.PrivacyPolicy}");
        Assert.Contains(Lang.AreYouSureRegister, Do(register));
        // Answering No keeps the filled form open.
        Assert.StartsWith($"== {Lang.Register} ==", Do($"answer {Lang.No}"));
    }

    [Fact]
    public void RecoveryErrors_GiveEachMessage()
    {
        // The restart makes sure the e-mail registered by the job test is unregistered again.
        Server.Restart();
        Start();
        string recover = $"tap {Lang.RecoverPassword}";
        Do(recover);
        // An answer with no text counts as an empty e-mail.
        Alerts("answer", Empty(Lang.Email));
        Do(recover);
        Alerts("answer laura", Lang.ErrorNotValidEmail);
        Do(recover);
        // An unknown e-mail and an e-mail that is not yet registered both lead, after OK, to the
        // registration page.
        Assert.StartsWith($"== {Lang.Register} ==", Alerts("answer nobody@zalravex.example", Lang.ErrorUserNotFound));
        Do("back", recover);
        Assert.StartsWith($"== {Lang.Register} ==", Alerts($"answer {Giulia}", Lang.ErrorUserNotRegister));

        // A registered account reaches the recovery page, whose checks run in order: code,
        // password, confirmation.
        Do("back", recover, $"answer {Laura}");
        string confirm = $"tap {Lang.Confirm}";
        Alerts(confirm, Empty(Lang.RecoverCode));
        Do($"type {Lang.RecoverCode} = 000000");
        Alerts(confirm, Empty(Lang.Password));
        Do($"type {Lang.Password} = Password2!", $"type {Lang.ConfirmPassword} = Password9!");
        Alerts(confirm, Lang.ErrorConfirmPassword);
        Do($"type {Lang.ConfirmPassword} = Password2!", confirm);
        // The code passes the app's own checks, so only the server rejects it; its message is
        // shown in the alert unchanged.
        Alerts($"answer {Lang.Yes}", "Wrong recovery code");
    }

    [Fact]
    public void CardStatus_ExpiredIsOrange_BlockedIsRed()
    {
        Start();
        Login(Laura, "Password2!");
        var screen = Do($"tap {Lang.Card}");
        // This account has the Young card type, and its card has expired.
        Assert.Contains(Lang.YoungNameType.ToUpper(), screen);
        screen = Do($"tap {Lang.VerifyCardValidation}");
        // An expired card is orange and still shows its expiry date, with the KO status.
        Assert.Contains($"{{colour ZalraVexOrange}}\n{Lang.VerifyCardExpirationMessage}: 30 JUN 2024\n{Lang.VerifyCardStatusMessageKo.ToUpper()}", screen);
        screen = Do("menu", $"tap {Lang.Account}");
        Assert.Contains($"{{colour ZalraVexOrange}}\n{Lang.ExpirationDateLabel}  30 JUN 2024\n{Lang.ExpiredCardMessage}", screen);

        // Start begins again so another account can sign in.
        Start();
        Login(Paolo, "Password3!");
        screen = Do($"tap {Lang.Card}");
        Assert.Contains(Lang.TravelNameType.ToUpper(), screen);
        // A blocked card is red and shows only the blocked message; the Account page leaves out
        // the expiry date entirely.
        Assert.Contains($"{{colour ZalraVexRed}}\n{Lang.BlockedCardMessage}", Do($"tap {Lang.VerifyCardValidation}"));
        screen = Do("menu", $"tap {Lang.Account}");
        Assert.Contains($"{{colour ZalraVexRed}}\n{Lang.BlockedCardMessage}", screen);
        Assert.DoesNotContain(Lang.ExpirationDateLabel, screen);
    }

    [Fact]
    public void ListPages_OrderByTheTappedColumn_AndGroupRegionsEitherWay()
    {
        Start();
        LoginMario();
        var screen = Do($"tap {Lang.Coupon}");
        // Coupons are grouped by region by default, like clubs.
        InOrder(screen, "- LAZIO", "Trastevere Sound", "- LOMBARDIA", "Navigli Notte");
        InOrder(Do("tap filter", $"tap {Lang.Name}"), "Navigli Notte", "Trastevere Sound");
        InOrder(Do($"tap {Lang.Name}"), "Trastevere Sound", "Navigli Notte");
        // After sorting by name, the first Region tap restores region order and the second
        // reverses it, with groups kept.
        InOrder(Do($"tap {Lang.Region}", $"tap {Lang.Region}"), "- LOMBARDIA", "Navigli Notte", "- LAZIO", "Trastevere Sound");

        // On clubs, region is already the active sort, so one tap reverses it: the regions run
        // from Z to A.
        screen = Do($"tap {Lang.Clubs}", "tap filter", $"tap {Lang.Region}");
        InOrder(screen, "- TOSCANA", "- LOMBARDIA", "Città Alta Lounge", "Navigli Notte", "- LAZIO", "- CAMPANIA");
        // Two Date taps sort events latest first, without groups.
        InOrder(Do($"tap {Lang.Events}", "tap filter", $"tap {Lang.Date}", $"tap {Lang.Date}"), "Concert at the Valentino", "Songwriters night", "Trastevere Live Festival", "Jazz on the Navigli");
    }

    [Fact]
    public void Distances_ShowOnlyWithAPosition_InKilometresOrMiles()
    {
        Start();
        LoginMario();
        var screen = Do($"tap {Lang.Clubs}", "tap filter", $"tap {Lang.NearBy}");
        // Without a device position, sorting by nearby shows no distances.
        Assert.DoesNotContain(" km", screen);

        // Start with a position placed in Milan: the nearest club comes first.
        Start("45.4642,9.1900");
        LoginMario();
        screen = Do($"tap {Lang.Clubs}", "tap filter", $"tap {Lang.NearBy}");
        InOrder(screen, "Navigli Notte", "Città Alta Lounge", "Oltrarno Club", "Trastevere Sound", "Vomero Jazz");
        // The pattern accepts a dot or a comma as decimal separator, so the check holds in any
        // culture; the distance here is just over one kilometre.
        Assert.Matches(@"Navigli Notte \| Alzaia Naviglio Grande 40 \| Milano \| 1[.,]\d\d km", screen);

        // Switching the settings to imperial changes the distance unit to miles.
        Do("tap menu_settings_white", $"pick {Lang.MetricSystem} = {Lang.MetricSystemImperial}", "back");
        // Choosing Europe and then Italy re-applies the area filter, and the Bergamo club shows a
        // two-digit distance in miles.
        screen = Do($"tap {Lang.Clubs}", $"tap {Lang.Europe}", $"tap {Lang.Italy}");
        Assert.Matches(@"Città Alta Lounge \| Via Colleoni 12 \| Bergamo \| \d\d[.,]\d\d mi", screen);
    }
}
