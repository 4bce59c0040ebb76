// Stand-in for the member portal server the app calls (its real server can't be had here): the content sync,
// sign-in and account endpoints, benefits, claims, billing, provider specialties and the treatment cost estimator
// that UrlConstants names (paths in ROUTES.md). Everything is worked out from the JSON files in data/ (re-read when
// they change); passwords, temporary passwords, MFA codes, sessions and submitted claims live in memory.
// Temporary passwords, MFA codes and username reminders are "delivered" by printing them on this console.
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using SELREBEX.Foundation.Member.DataContracts.Account;

namespace MemberApi;

public static class MemberApiHost
{
    public const string AuthCookie = "MemberAuth", TokenHeader = "X-Auth-Token";

    public static async Task Main(string[] args) => await Build(args).RunAsync();

    /// <summary>Builds the server; `--urls` binds it, `--data DIR` (or MEMBERAPI_DATA) picks another data folder.</summary>
    public static WebApplication Build(string[] args, string dataDir = null)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var store = new Store(dataDir ?? builder.Configuration["data"] ?? Environment.GetEnvironmentVariable("MEMBERAPI_DATA") ?? DefaultDataDir());
        builder.Services.AddSingleton(store);
        var app = builder.Build();
        MapRoutes(app, store);
        return app;
    }

    // The project's own data folder when it exists (so edits are seen live), else the copy beside the binary.
    static string DefaultDataDir()
    {
        var src = typeof(MemberApiHost).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "DataDir")?.Value;
        return src != null && File.Exists(Path.Combine(src, "members.json")) ? src : Path.Combine(AppContext.BaseDirectory, "data");
    }

    static void MapRoutes(WebApplication app, Store store)
    {
        void Map(string method, string path, Func<Ctx, IResult> handler, bool auth = true) =>
            app.MapMethods(path, new[] { method }, async (HttpContext http) =>
            {
                var c = await Ctx.Create(http, store);
                lock (store.Gate)
                {
                    if (auth && !Authenticate(c)) return Json.Ok(new JObject { ["StatusCode"] = 401, ["Message"] = "Sign in required." }, 401);
                    return handler(c);
                }
            });

        // Content links written "~/path" become absolute on the host the app called.
        app.MapGet("/api/content/sync", (HttpContext http) =>
        {
            var content = JObject.Parse(store.ContentText().Replace("\"~/", $"\"{http.Request.Scheme}://{http.Request.Host}/"));
            return Results.Text(new JObject { ["dataSources"] = content["dataSources"], ["dictionaries"] = content["dictionaries"] ?? new JObject() }.ToString(Formatting.None), "application/json");
        });
        app.MapGet("/{**path}", (HttpContext http, string path) =>
        {
            var pages = JObject.Parse(store.ContentText())["webPages"] as JObject;
            var title = (string)pages?["/" + (path ?? "")];
            return title == null ? Results.NotFound() : Results.Content($"<!doctype html><html><head><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1><p>Member portal stand-in page.</p></body></html>", "text/html");
        });

        Map("POST", "/api/account/login", Login, auth: false);
        Map("POST", "/api/account/retrieveprofile", RetrieveProfile, auth: false);
        Map("POST", "/api/account/checkusername", CheckUsername, auth: false);
        Map("POST", "/api/account/resetpassword", ResetPassword, auth: false);
        Map("POST", "/api/account/forgotusername", ForgotUsername, auth: false);
        Map("POST", "/api/account/matchprofileandemail", MatchProfileAndEmail, auth: false);
        Map("POST", "/api/account/submitmfa", SubmitMfa, auth: false);
        Map("POST", "/api/account/requestmfacode", RequestMfaCode, auth: false);
        Map("POST", "/api/account/setpassword", SetPassword, auth: false);
        Map("POST", "/api/account/getidcards", MemberData.IdCards);
        Map("POST", "/api/benefits/getcatalog", MemberData.Catalog);
        Map("POST", "/api/benefits/getbenefits", MemberData.Benefits);
        Map("POST", "/api/benefits/getbenefitdetails", MemberData.BenefitDetails);
        Map("POST", "/api/benefits/getfinancialsummary", MemberData.FinancialSummary);
        Map("POST", "/api/benefits/getroutinevision", MemberData.RoutineVision);
        Map("POST", "/api/benefits/gettierinformation", MemberData.TierInformation);
        Map("POST", "/api/claims/getclaimlist", MemberData.ClaimList);
        Map("POST", "/api/claims/getlatestclaim", MemberData.LatestClaim);
        Map("POST", "/api/claims/getclaimdetails", MemberData.ClaimDetails);
        Map("POST", "/api/claims/getadjusteddetails", MemberData.AdjustedDetails);
        Map("POST", "/api/fundingaccount/submitmedicalclaimform", MemberData.SubmitMedicalClaim);
        Map("POST", "/api/billing/getbillingactivity", MemberData.BillingActivity);
        Map("POST", "/api/healthsparq/getspecialties", Tcn.Specialties);
        Map("GET", "/api/tcn/gettreatmentsummarybystatus", Tcn.TreatmentSummary);
        Map("POST", "/api/tcn/getcatalogdata", Tcn.CatalogData);
        Map("POST", "/api/tcn/getdomesticnetworks", Tcn.DomesticNetworks);
        Map("POST", "/api/tcn/retriveaddresses", Tcn.Addresses);
        Map("POST", "/api/tcn/getcostestimates", Tcn.CostEstimates);
        Map("POST", "/api/tcn/geocoding", Tcn.Geocoding);
        Map("POST", "/api/tcn/treatmententitydetail", Tcn.EntityDetail);
        Map("POST", "/api/tcn/getreferencebyzipcode", Tcn.ReferenceByZipCode);
    }

    // ---- sessions -------------------------------------------------------------------------------------------

    static IEnumerable<string> PresentedTokens(HttpContext h)
    {
        if (h.Request.Cookies.TryGetValue(AuthCookie, out var cookie)) yield return cookie;
        foreach (var name in new[] { TokenHeader, "Authorization", "Auhtorization" })
            foreach (var v in h.Request.Headers[name])
                if (!string.IsNullOrWhiteSpace(v)) yield return v.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? v[7..].Trim() : v.Trim();
    }

    // The cookie wins over headers: a client that only adds headers never replaces an older one.
    static bool Authenticate(Ctx c)
    {
        var ttl = TimeSpan.FromMinutes(c.D.Settings.SessionMinutes);
        foreach (var token in PresentedTokens(c.Http))
            if (c.Store.Sessions.TryGetValue(token, out var s) && DateTime.Now - s.LastSeen < ttl && c.D.Account(s.UserName) is { } a)
            {
                s.LastSeen = DateTime.Now;
                c.Session = s;
                c.Bind(a);
                return true;
            }
        return false;
    }

    static void Issue(Ctx c, AccountData a)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        c.Store.Sessions[token] = c.Session = new Session { Token = token, UserName = a.UserName, Issued = DateTime.Now, LastSeen = DateTime.Now };
        c.Http.Response.Cookies.Append(AuthCookie, token, new CookieOptions { Path = "/", HttpOnly = true, SameSite = SameSiteMode.Lax });
        c.Http.Response.Headers[TokenHeader] = token;
    }

    static IResult LoginResult(Ctx c, LoginStatus status, AccountData signedIn = null, string mfaSession = null)
    {
        var r = new LoginResponseModel { StatusCode = HttpStatusCode.OK, Status = status, MFASessionId = mfaSession };
        if (signedIn != null)
        {
            c.Bind(signedIn);
            Issue(c, signedIn);
            r.UserProfile = MemberData.Profile(c);
            r.UserId = signedIn.UserName;
        }
        return Json.Ok(r);
    }

    // ---- account ----------------------------------------------------------------------------------------------

    static IResult Login(Ctx c)
    {
        var a = c.D.Account(c.S("UserName") ?? c.S("User"));
        if (a == null) return LoginResult(c, St.UsernameNotFound);
        c.Bind(a);
        var st = c.Store.State(a);
        var password = c.S("Password") ?? "";
        if (a.Suspended) return LoginResult(c, St.AccountSuspended);
        var temp = st.TempPassword != null && st.TempExpires > DateTime.Now && password == st.TempPassword;
        if (!temp)
        {
            if (st.Locked) return LoginResult(c, St.PasswordLocked);
            if (password != st.Password)
            {
                if (++st.Failed < c.D.Settings.MaxFailedAttempts) return LoginResult(c, St.InvalidCredentials);
                st.Locked = true;
                Console.WriteLine($"Account {a.UserName} locked after {st.Failed} failed sign-ins");
                return LoginResult(c, St.PasswordLocked);
            }
        }
        st.Failed = 0;
        if (c.Sub.Term < DateTime.Today) return LoginResult(c, St.MemberNotActive);
        if (a.Mfa) return LoginResult(c, temp ? St.MfaRequiredTemp : St.MfaRequired, mfaSession: StartMfa(c, a, st, temp));
        if (temp) { st.MayChangePassword = true; return LoginResult(c, St.Success, a); }
        if (st.ForceChange) return LoginResult(c, St.ForcedChange);
        if ((DateTime.Now - st.PasswordSet).TotalDays > c.D.Settings.PasswordMaxAgeDays) { st.MayChangePassword = true; return LoginResult(c, St.ExpiredPassword); }
        return LoginResult(c, St.Success, a);
    }

    // Biometric sign-in sends only the username: it needs a token this device got from an earlier sign-in of that user.
    static IResult RetrieveProfile(Ctx c)
    {
        var a = c.D.Account(c.S("UserName") ?? c.S("User"));
        if (a == null) return LoginResult(c, St.UsernameNotFound);
        var trusted = PresentedTokens(c.Http).Any(t => c.Store.Sessions.TryGetValue(t, out var s)
            && string.Equals(s.UserName, a.UserName, StringComparison.OrdinalIgnoreCase) && DateTime.Now - s.Issued < TimeSpan.FromDays(c.D.Settings.DeviceTrustDays));
        if (!trusted) return LoginResult(c, St.InvalidCredentials);
        c.Bind(a);
        var st = c.Store.State(a);
        if (a.Suspended) return LoginResult(c, St.AccountSuspended);
        if (st.Locked) return LoginResult(c, St.PasswordLocked);
        if (c.Sub.Term < DateTime.Today) return LoginResult(c, St.MemberNotActive);
        return LoginResult(c, St.Success, a);
    }

    static string StartMfa(Ctx c, AccountData a, AccountState st, bool viaTemp)
    {
        st.MfaSession = Guid.NewGuid().ToString("N");
        st.MfaCode = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        st.MfaExpires = DateTime.Now.AddMinutes(c.D.Settings.MfaCodeMinutes);
        st.MfaFailed = 0;
        st.MfaViaTemp = viaTemp;
        Console.WriteLine($"MFA code for {a.UserName}: {st.MfaCode}");
        return st.MfaSession;
    }

    static IResult SubmitMfa(Ctx c)
    {
        var a = c.D.Account(c.S("username"));
        var st = a == null ? null : c.Store.State(a);
        if (st?.MfaSession == null || st.MfaSession != c.S("mfaSessionid")) return LoginResult(c, St.MfaFailed);
        if (st.MfaCode != c.S("mfaCode")?.Trim() || st.MfaExpires < DateTime.Now)
        {
            if (++st.MfaFailed < c.D.Settings.MfaMaxAttempts) return LoginResult(c, St.MfaFailed);
            st.MfaSession = st.MfaCode = null;
            return LoginResult(c, St.MfaLocked);
        }
        st.MfaSession = st.MfaCode = null;
        if (!st.MfaViaTemp) return LoginResult(c, St.Success, a);
        st.MayChangePassword = true;
        return LoginResult(c, St.MfaResetPassword, a);
    }

    static IResult RequestMfaCode(Ctx c)
    {
        var a = c.D.Account(c.S("username"));
        var st = a == null ? null : c.Store.State(a);
        if (st?.MfaSession == null) return Json.Ok(new RequestOtpResponseModel { StatusCode = HttpStatusCode.OK, IsSent = false });
        return Json.Ok(new RequestOtpResponseModel { StatusCode = HttpStatusCode.OK, IsSent = true, MfaSessionId = StartMfa(c, a, st, st.MfaViaTemp) });
    }

    static IResult CheckUsername(Ctx c)
    {
        var a = c.D.Account(c.S("username"));
        var status = a == null ? St.UsernameNotFound : c.D.SubscriberOf(a.MemeCk).Term < DateTime.Today ? St.UsernameInactive : St.Success;
        return Json.Ok(new CheckUsernameResponseModel { StatusCode = HttpStatusCode.OK, Status = status });
    }

    static IResult ResetPassword(Ctx c)
    {
        var a = c.D.Account(c.S("username"));
        if (a == null || a.Suspended || c.D.SubscriberOf(a.MemeCk).Term < DateTime.Today)
            return Json.Ok(new ResetPasswordResponseModel { StatusCode = HttpStatusCode.OK, IsPasswordReset = false });
        var st = c.Store.State(a);
        const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        st.TempPassword = "Tmp-" + new string(Enumerable.Range(0, 6).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]).ToArray());
        st.TempExpires = DateTime.Now.AddHours(c.D.Settings.TempPasswordHours);
        Console.WriteLine($"Temporary password for {a.UserName}: {st.TempPassword}");
        return Json.Ok(new ResetPasswordResponseModel { StatusCode = HttpStatusCode.OK, IsPasswordReset = true, UserEmail = MaskEmail(a.Email), UserId = a.UserName });
    }

    static IResult ForgotUsername(Ctx c)
    {
        var email = c.S("email")?.Trim();
        var matches = c.D.M.Accounts.Where(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)).ToList();
        var eligible = matches.Where(a => c.D.SubscriberOf(a.MemeCk).Term >= DateTime.Today).ToList();
        var r = new ForgotUserNameResponseModel { StatusCode = HttpStatusCode.OK, HasMatchingId = matches.Count > 0, HasMultipleIds = matches.Count > 1, IsEligible = eligible.Count > 0 };
        if (matches.Count == 1 && eligible.Count == 1)
        {
            Console.WriteLine($"Username reminder for {email}: {matches[0].UserName}");
            r.NotificationIsSent = true;
        }
        return Json.Ok(r);
    }

    static IResult MatchProfileAndEmail(Ctx c)
    {
        string id = c.S("MemberId")?.Trim(), suffix = c.S("Suffix")?.Trim(), email = c.S("Email")?.Trim();
        var a = c.D.M.Accounts.FirstOrDefault(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase)
            && c.D.SubscriberOf(x.MemeCk) is { } s && string.Equals(s.SbsbId, id, StringComparison.OrdinalIgnoreCase)
            && s.Members.First(m => m.MemeCk == x.MemeCk).Suffix == suffix);
        if (a != null) Console.WriteLine($"Username reminder for {email} (member {id}-{suffix}): {a.UserName}");
        return Json.Ok(new MatchUserAndEmailResponseModel { StatusCode = HttpStatusCode.OK, IsMatched = a != null, NotificationIsSent = a != null });
    }

    // Allowed for the signed-in user, or after a sign-in that required a new password (expired, temporary, MFA reset).
    static IResult SetPassword(Ctx c)
    {
        var a = c.D.Account(c.S("Username"));
        if (a == null) return Json.Ok(new JObject { ["StatusCode"] = 401, ["Message"] = "Unknown user." }, 401);
        var st = c.Store.State(a);
        var signedIn = Authenticate(c) && c.Acc.UserName == a.UserName;
        if (!signedIn && !st.MayChangePassword) return Json.Ok(new JObject { ["StatusCode"] = 401, ["Message"] = "Sign in required." }, 401);
        var pw = c.S("NewPassword")?.Trim() ?? "";
        if (!IsStrong(pw, a.UserName)) return LoginResult(c, St.PasswordNeedsUpdate);
        var history = c.D.Settings.PasswordHistory;
        if (pw == st.Password || st.History.Take(history).Contains(pw)) return LoginResult(c, St.PasswordInHistory);
        st.History.Insert(0, st.Password);
        st.Password = pw;
        st.PasswordSet = DateTime.Now;
        st.TempPassword = null;
        st.Locked = st.ForceChange = st.MayChangePassword = false;
        st.Failed = 0;
        Console.WriteLine($"Password changed for {a.UserName}");
        return LoginResult(c, St.Success, a);
    }

    // Same rule the app applies before sending (IsPassword in part 006).
    static bool IsStrong(string pw, string user) =>
        pw.Length >= 8 && pw != "Password1" && pw.Any(char.IsUpper) && pw.Any(char.IsLower) && pw.Any(char.IsDigit)
        && pw.Any(ch => "*%~!@$()-=[]{};:,.?|\"".Contains(ch)) && !pw.Contains(user, StringComparison.OrdinalIgnoreCase);

    static string MaskEmail(string e) => e == null || e.IndexOf('@') < 2 ? e : e[0] + new string('*', e.IndexOf('@') - 1) + e[e.IndexOf('@')..];
}

/// <summary>LoginStatus values by the names the callers use; the first name the enum defines wins.</summary>
public static class St
{
    static LoginStatus Pick(params string[] names)
    {
        foreach (var n in names)
            if (Enum.GetNames(typeof(LoginStatus)).Contains(n)) return (LoginStatus)Enum.Parse(typeof(LoginStatus), n);
        return (LoginStatus)(-1);
    }
    public static readonly LoginStatus
        Success = Pick("Success", "Ok"),
        InvalidCredentials = Pick("InvalidCredentials", "InvalidCredential", "UsernameOrPasswordIncorrect", "InvalidPassword"),
        UsernameNotFound = Pick("UsernameNotFound", "UserNotFound"),
        UsernameInactive = Pick("UsernameInactive", "UserIsInactive", "MemberNotActive"),
        PasswordLocked = Pick("SuspendedUserPassword", "UserIsLocked"),
        AccountSuspended = Pick("SuspendedUserAccount", "AccountDisabled", "UserIsLocked"),
        MemberNotActive = Pick("MemberNotActive", "UserIsInactive"),
        ExpiredPassword = Pick("ExpiredPassword", "UserPasswordExpired"),
        ForcedChange = Pick("LoginRequiringPasswordChange", "UserForcePasswordChange"),
        MfaRequired = Pick("MultiFactorAuthenticationLocked", "RequireMfa", "MFARequired", "UserHasMfa"),
        MfaRequiredTemp = Pick("RequireMfa", "MFARequired", "MultiFactorAuthenticationLocked", "UserHasMfa"),
        MfaFailed = Pick("MFAFailed", "MfaNotMatch"),
        MfaLocked = Pick("AccountDisabled", "MfaIsLocked"),
        MfaResetPassword = Pick("MFASuspendedResetPassword", "ForceResetPassword"),
        PasswordInHistory = Pick("PasswordInHistory", "Failed_PasswordInHistory"),
        PasswordNeedsUpdate = Pick("PasswordUpdateRequired", "Failed_PasswordNeedsUpdate");
}

/// <summary>One request: its JSON body (or form), the data snapshot and, once signed in, the member it is for.</summary>
public class Ctx
{
    public HttpContext Http; public Store Store; public Data D; public JObject Body = new(); public IFormCollection Form;
    public Session Session; public AccountData Acc; public SubscriberData Sub; public PersonData Me; public PlanData Plan; public GroupData Group;

    public static async Task<Ctx> Create(HttpContext http, Store store)
    {
        var c = new Ctx { Http = http, Store = store, D = store.Load() };
        if (http.Request.HasFormContentType) c.Form = await http.Request.ReadFormAsync();
        else
        {
            var text = (await new StreamReader(http.Request.Body).ReadToEndAsync()).Trim();
            if (text.StartsWith('{')) c.Body = JObject.Parse(text);
        }
        return c;
    }

    public string BaseUrl => $"{Http.Request.Scheme}://{Http.Request.Host}";
    public JToken Get(string key) => Body.GetValue(key, StringComparison.OrdinalIgnoreCase) is { Type: not JTokenType.Null } t ? t : null;
    public string S(string key) => Get(key) is { } t ? (t.Type == JTokenType.Date ? ((DateTime)t).ToString("o") : t.ToString()) : null;
    public DateTime? Date(string key) => Get(key) is { } t && (t.Type == JTokenType.Date || DateTime.TryParse(t.ToString(), out _)) ? (DateTime)t : null;
    public List<string> List(string key) => Get(key) is JArray a ? a.Select(x => x.ToString()).ToList() : null;
    public T As<T>() => Body.ToObject<T>();

    public void Bind(AccountData a)
    {
        Acc = a;
        Sub = D.SubscriberOf(a.MemeCk);
        Me = Sub.Members.First(m => m.MemeCk == a.MemeCk);
        Plan = D.Plan(Sub.PlanId);
        Group = D.Group(Sub.GroupId);
    }

    /// <summary>Household members whose data the signed-in member may see.</summary>
    public List<PersonData> Visible => Sub.Members.Where(m => m == Me || m.Privacy).ToList();
}

public static class Json
{
    // Newtonsoft defaults, as the app's JsonClient reads them; computed get-only members are left out.
    public static readonly JsonSerializerSettings Settings = new() { ContractResolver = new WritableOnly(), DateTimeZoneHandling = DateTimeZoneHandling.Unspecified };
    public static IResult Ok(object o, int status = 200) => Results.Text(JsonConvert.SerializeObject(o, Settings), "application/json", Encoding.UTF8, status);

    class WritableOnly : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization ms)
        {
            var p = base.CreateProperty(member, ms);
            if (!p.Writable && !(p.DeclaringType?.Name.Contains("AnonymousType") ?? false)) p.ShouldSerialize = _ => false;
            return p;
        }
    }
}
