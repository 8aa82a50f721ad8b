// Stand-in for the membership REST API used by the app (src/Server), for local runs and tests.
// It answers the same routes under /public/index.php/api/ with the same JSON envelope
// { risultato, messaggio, dati } and holds its seed data (seed.json, next to the executable) in
// memory: registrations, recovery codes and password changes last until the process stops.
//
// Run: dotnet run --project stubs/MembershipServer -- --urls http://127.0.0.1:5080
// Stdout lines (read by tests): "LISTENING {url}", "REQUEST {METHOD} {routeName}",
// "RECOVERY CODE {email} {code}" (stands in for the recovery mail).
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

const string Api = "/public/index.php/api/";
string[] userKeys =
{
    "id", "nome", "cognome", "nome_alias", "codice_socio", "data_nascita", "sesso", "stato_nascita", "luogo_nascita",
    "cittadinanza", "tipo_documento", "num_documento", "stato_residenza", "luogo_residenza", "indirizzo_residenza",
    "cap", "telefono", "email", "zalravex_attivazione", "tessera", "bloccato",
};
var jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

// ---- seed data ----
var seedPath = Path.Combine(AppContext.BaseDirectory, "seed.json");
if (!File.Exists(seedPath))
{
    Console.Error.WriteLine($"Seed file not found: {seedPath}");
    Environment.Exit(1);
}
var seed = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
List<JsonObject> Items(string key) => (seed[key]?.AsArray() ?? new JsonArray()).Select(n => n.AsObject()).ToList();
var clubs = Items("locali");
var events = Items("eventi");
var coupons = Items("promozioni");
var members = Items("soci");
foreach (var club in clubs)
{
    // The app expects the opening hours as a JSON string holding an object; the seed keeps an object.
    if (club["orari_apertura"] is JsonObject hours) club["orari_apertura"] = hours.ToJsonString();
}
var recoveryCodes = new Dictionary<string, string>(); // lower-case e-mail -> last code sent
var gate = new object();

// ---- host ----
var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
if (string.IsNullOrWhiteSpace(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
var app = builder.Build();
app.Lifetime.ApplicationStarted.Register(() =>
{
    foreach (var url in app.Urls) Log($"LISTENING {url}");
});

// Every API request is logged; a request without the ARCOKEY header is refused.
app.Use(async (ctx, next) =>
{
    var path = ctx.Request.Path.Value ?? "";
    if (path.StartsWith(Api, StringComparison.OrdinalIgnoreCase))
    {
        Log($"REQUEST {ctx.Request.Method} {path.Substring(Api.Length)}");
        if (string.IsNullOrWhiteSpace(ctx.Request.Headers["ARCOKEY"].ToString()))
        {
            await Reply(false, "Missing API key", null, 401).ExecuteAsync(ctx);
            return;
        }
    }
    await next();
});

app.MapPost(Api + "loginApi", async (HttpRequest req) =>
{
    var body = await ReadBody(req);
    lock (gate)
    {
        var member = Authenticate(body);
        return member == null
            ? Reply(false, "Wrong e-mail or password")
            : Reply(true, "Login OK", LoginData(member, IsTrue(Str(body, "add_eventi_standalone"))));
    }
});

app.MapGet(Api + "loginGuest", (HttpRequest req) =>
{
    lock (gate) return Reply(true, "Guest login OK", LoginData(null, IsTrue(req.Query["add_eventi_standalone"].ToString())));
});

app.MapPost(Api + "registrazioneApi", async (HttpRequest req) =>
{
    var body = await ReadBody(req);
    string card = Str(body, "tessera")?.Trim(), email = Str(body, "email")?.Trim();
    string birthDate = Str(body, "data_nascita")?.Trim(), password = Str(body, "password");
    if (string.IsNullOrEmpty(card) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(birthDate) || string.IsNullOrEmpty(password))
        return Reply(false, "Missing required fields");
    lock (gate)
    {
        var member = members.FirstOrDefault(m => string.Equals(Str(m["tessera"], "codice_tessera"), card, StringComparison.OrdinalIgnoreCase));
        if (member == null || Str(member, "data_nascita") != birthDate) return Reply(false, "Card code or birth date not valid");
        if (Str(member, "password") != null) return Reply(false, "This card is already registered");
        var owner = FindMember(email);
        if (owner != null && owner != member) return Reply(false, "E-mail already in use");
        member["email"] = email;
        member["password"] = password;
        if (string.IsNullOrEmpty(Str(member, "zalravex_attivazione")))
            member["zalravex_attivazione"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        return Reply(true, "Registration completed");
    }
});

app.MapPost(Api + "sendCodeResetPsw", async (HttpRequest req) =>
{
    var body = await ReadBody(req);
    var email = Str(body, "email")?.Trim();
    lock (gate)
    {
        var member = FindMember(email);
        if (member == null) return Reply(false, "NOT_FOUND");
        if (Str(member, "password") == null) return Reply(false, "NOT_REGISTER");
        var code = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6", CultureInfo.InvariantCulture);
        recoveryCodes[email.ToLowerInvariant()] = code;
        Log($"RECOVERY CODE {email} {code}");
        return Reply(true, "Recovery code sent");
    }
});

app.MapPost(Api + "resetPsw", async (HttpRequest req) =>
{
    var body = await ReadBody(req);
    string email = Str(body, "email")?.Trim(), newPassword = Str(body, "new_psw"), code = Str(body, "code")?.Trim();
    lock (gate)
    {
        var member = FindMember(email);
        if (member == null || string.IsNullOrEmpty(code)
            || !recoveryCodes.TryGetValue(email.ToLowerInvariant(), out var expected) || expected != code)
            return Reply(false, "Wrong recovery code");
        if (string.IsNullOrEmpty(newPassword)) return Reply(false, "Missing new password");
        recoveryCodes.Remove(email.ToLowerInvariant());
        member["password"] = newPassword;
        return Reply(true, "Password updated");
    }
});

app.MapPost(Api + "promozioni", async (HttpRequest req) =>
{
    var body = await ReadBody(req);
    lock (gate)
    {
        var member = Authenticate(body);
        return member == null ? Reply(false, "Wrong e-mail or password") : Reply(true, "OK", CouponsOf(member));
    }
});

app.MapFallback(() => Reply(false, "Unknown route", null, 404));

app.Run();

// ---- helpers ----
static void Log(string line)
{
    Console.WriteLine(line);
    Console.Out.Flush();
}

IResult Reply(bool ok, string message, JsonNode data = null, int status = 200)
{
    var envelope = new JsonObject { ["risultato"] = ok, ["messaggio"] = message, ["dati"] = data };
    return Results.Text(envelope.ToJsonString(jsonOptions), "application/json; charset=utf-8", statusCode: status);
}

static async Task<JsonObject> ReadBody(HttpRequest req)
{
    try { return await JsonNode.ParseAsync(req.Body) as JsonObject ?? new JsonObject(); }
    catch (JsonException) { return new JsonObject(); }
}

// String value of a field (numbers and booleans as their JSON text), null when missing.
static string Str(JsonNode node, string key) => node is JsonObject o && o[key] is JsonNode v ? v.ToString() : null;

static int Int(JsonNode node, string key) => int.TryParse(Str(node, key), out var v) ? v : 0;

static bool IsTrue(string value) => value != null && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1");

JsonObject FindMember(string email) => string.IsNullOrEmpty(email) ? null
    : members.FirstOrDefault(m => string.Equals(Str(m, "email"), email, StringComparison.OrdinalIgnoreCase));

JsonObject Authenticate(JsonObject body)
{
    var member = FindMember(Str(body, "email")?.Trim());
    var password = Str(member, "password");
    return password != null && password == Str(body, "password") ? member : null;
}

// The member in the UserModel shape: internal fields (password) are never sent.
JsonObject UserJson(JsonObject member)
{
    var user = new JsonObject();
    foreach (var key in userKeys) user[key] = member[key]?.DeepClone();
    return user;
}

// The member's coupons in the CouponModel shape, with "usate" taken from the member's assignment.
JsonArray CouponsOf(JsonObject member)
{
    var list = new JsonArray();
    foreach (var coupon in coupons)
    {
        var assignment = coupon["assegnazioni"]?.AsArray().FirstOrDefault(a => Int(a, "id_socio") == Int(member, "id"));
        if (assignment == null) continue;
        var item = coupon.DeepClone().AsObject();
        item.Remove("assegnazioni");
        item["usate"] = Int(assignment, "usate");
        list.Add(item);
    }
    return list;
}

// Approved events of existing clubs, plus approved standalone events (own info_evento, no club) when asked.
JsonArray VisibleEvents(bool withStandalone)
{
    var clubIds = clubs.Select(c => Int(c, "id")).ToHashSet();
    return new JsonArray(events
        .Where(e => IsTrue(Str(e, "approvato")))
        .Where(e => clubIds.Contains(Int(e, "id_locale")) || (withStandalone && e["info_evento"] is JsonObject))
        .Select(e => e.DeepClone()).ToArray());
}

JsonObject LoginData(JsonObject member, bool withStandalone) => new()
{
    ["socio"] = member == null ? null : UserJson(member),
    ["locali"] = new JsonArray(clubs.Select(c => c.DeepClone()).ToArray()),
    ["eventi"] = VisibleEvents(withStandalone),
    ["promozioni"] = member == null ? new JsonArray() : CouponsOf(member),
};
