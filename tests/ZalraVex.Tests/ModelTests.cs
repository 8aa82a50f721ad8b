/*
 * Unit tests that call model and helper code directly, without the UI: classifying places into
 * areas, picking a translation for the current language, and turning raw club data into display
 * values. The xUnit collection "app" runs its classes one after another, which matters because one
 * test sets the static Lang.Culture.
 */
using Newtonsoft.Json.Linq;
using ZalraVex.Languages;
using ZalraVex.Model;
using ZalraVex.Server;
using ZalraVex.Utils;
using Xunit;

namespace ZalraVex.Tests;

/// <summary>
/// The model's own rules: areas, translations, and the club data from the server.
/// </summary>
[Collection("app")]
public class ModelTests
{
    [Fact]
    public void WorldLocation_NationFirst_ThenContinent_ElseWorld()
    {
        // Country codes are checked first and without regard to case, so "it" gives Italy even
        // with a European continent. Otherwise the continent decides ("eu" gives Europe), and
        // anything else, including nulls, gives World.
        Assert.Equal(WorldLocation.Italy, SupportMethods.GetWorldLocation("it", "EU"));
        Assert.Equal(WorldLocation.Europe, SupportMethods.GetWorldLocation("FR", "eu"));
        Assert.Equal(WorldLocation.World, SupportMethods.GetWorldLocation("US", "NA"));
        Assert.Equal(WorldLocation.World, SupportMethods.GetWorldLocation(null, null));
        // An event with no continent has a null area rather than World, unlike GetWorldLocation
        // called with nulls.
        Assert.Null(new EventCustomInfo(new EventInfoModel()).WorldLocation);
        Assert.Equal(WorldLocation.Europe, new EventCustomInfo(new EventInfoModel { continente = "EU" }).WorldLocation);
    }

    [Fact]
    public void Translations_FollowTheLanguage_WithoutFallback()
    {
        var text = new JObject { ["it"] = "Ciao", ["en"] = "Hello" };
        try
        {
            Lang.Culture = new System.Globalization.CultureInfo("it");
            // GetTraduction picks the value whose key matches Lang.Culture's language.
            Assert.Equal("Ciao", text.GetTraduction());
            Lang.Culture = new System.Globalization.CultureInfo("en");
            Assert.Equal("Hello", text.GetTraduction());
            // A missing language gives null with no fallback to another language, and a null
            // object also gives null.
            Assert.Null(new JObject { ["it"] = "Ciao" }.GetTraduction());
            Assert.Null(((JObject)null).GetTraduction());
        }
        finally
        {
            // Setting the culture back to null in finally keeps later tests from running in a
            // forced language.
            Lang.Culture = null;
        }
    }

    /// <summary>
    /// Builds a Club from a raw model with a numeric latitude and a longitude that is not a number,
    /// so every test club shows how bad coordinates are read.
    /// </summary>
    private static Club Club(string hours, ClosureModel closure = null, params SpecialDay[] days) => new(new ClubModel
    {
        latitudine = "45.5", longitudine = "x", orari_apertura = hours, periodo_chiusura = closure, special_days = days.ToList()
    });

    [Fact]
    public void ClubData_HoursClosureAndSpecialDays_AreReadOrKeptRaw()
    {
        // Weekday keys are Italian abbreviations. "chiuso" maps to Closed and "Non definito" maps
        // to Unknown; other hours are kept as written.
        var club = Club("{\"lun\":\"chiuso\",\"mar\":\"Non definito\",\"mer\":\"9-18\",\"gio\":\"9-18\",\"ven\":\"9-18\",\"sab\":\"9-18\",\"dom\":\"9-18\"}",
            new ClosureModel { inizio = "2027-08-01", fine = "2027-08-21" },
            new SpecialDay { giorno = "2027-01-01", orario = "CHIUSO" }, new SpecialDay { giorno = "Natale", orario = "20-04" });

        Assert.Equal(Lang.Closed, club.Openings.Monday);
        Assert.Equal(Lang.Unknown, club.Openings.Tuesday);
        Assert.Equal("9-18", club.Openings.Sunday);
        // Closure dates in year-month-day form are shown as day-month-year.
        Assert.Equal(string.Format(Lang.ClosingPeriodMessage, "01-08-2027", "21-08-2027"), club.Closure.Message);
        // The special day's "CHIUSO" in upper case also maps to Closed; a day that is not a date
        // is kept raw.
        Assert.Equal(("01-01-2027", Lang.Closed), (club.SpecialOpenings[0].Day, club.SpecialOpenings[0].Time));
        Assert.Equal(("Natale", "20-04"), (club.SpecialOpenings[1].Day, club.SpecialOpenings[1].Time));
        // The unreadable longitude becomes 0 instead of failing.
        Assert.Equal((45.5, 0d), (club.Latitude, club.Longitude));
        // A club with no description gets the LOREM_IPSUM placeholder.
        Assert.Equal(AppConfig.LOREM_IPSUM, club.Description);

        // Hours missing any weekday give no Openings at all.
        club = Club("{\"lun\":\"9-18\"}", new ClosureModel { inizio = "agosto", fine = "2027-08-21" });
        Assert.Null(club.Openings);
        // One unreadable closure date leaves both dates raw, even the valid end date.
        Assert.Equal(string.Format(Lang.ClosingPeriodMessage, "agosto", "2027-08-21"), club.Closure.Message);
        Assert.False(club.HasSpecialDays);
        // Hours that are not JSON also give null.
        Assert.Null(Club("not json").Openings);
    }
}
