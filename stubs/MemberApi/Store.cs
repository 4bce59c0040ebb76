// Data files of the stand-in member portal server (data/*.json) and the state it keeps in memory.
using Newtonsoft.Json;
using UM = SELREBEX.Foundation.Member.DataContracts.UserModels;

namespace MemberApi;

public class Settings
{
    public int MaxFailedAttempts = 5, PasswordMaxAgeDays = 180, PasswordHistory = 5, TempPasswordHours = 24, MfaCodeMinutes = 10,
        MfaMaxAttempts = 5, SessionMinutes = 30, DeviceTrustDays = 30, BenefitPeriodDays = 365;
    public UM.CustSvcInfo CustomerService;
}
public class GroupData { public string Id, Ck, Name, BillLevel, Size; }
public class PersonData
{
    public string MemeCk, Suffix, FName, MidInitial, LName, Gender, Rel;
    public DateTime Dob; public bool Privacy = true; public UM.Address Address;
}
public class SubscriberData
{
    public string SbsbId, SbsbCk, GroupId, PlanId, ProgramType, Phone;
    public DateTime EffectiveDate; public DateTime? TermDate; public decimal HraAnnual; public bool Fitness, StatenIsland;
    public UM.Address Address, MailAddress; public List<PersonData> Members = new();
    public DateTime Term => TermDate ?? new DateTime(9999, 12, 31);
    public bool Active => EffectiveDate <= DateTime.Today && Term >= DateTime.Today;
}
public class AccountData
{
    public string UserName, Password, Email, MemeCk; public int PasswordSetDaysAgo;
    public bool Mfa, Locked, Suspended, ForceChange; public List<string> History = new();
}
public class MembersFile { public Settings Settings = new(); public List<GroupData> Groups = new(); public List<SubscriberData> Subscribers = new(); public List<AccountData> Accounts = new(); }

public class NetworkShare { public decimal IndDed, FamDed, IndOop, FamOop, Coins; }
public class BenefitDef { public string Id, Name, Label, Category, Product, Limit; public List<string> Places = new(), Notes; }
public class RxTier { public int Tier; public string Retail, Mail; }
public class RxData { public string Deductible, PreventiveCarveout; public bool ShowTier5, ShowPreventive; public List<RxTier> Tiers = new(); public List<SELREBEX.Foundation.Member.DataContracts.Benefits.ModalWindow> Modals; }
public class VisionRule { public string Type; public List<string> Codes = new(); public int Allowed = 1, PeriodMonths = 12; }
public class DomesticNetwork { public string Prefix, Description, Type; }
public class PlanData
{
    public string Id, Name, PlanType, ProductType, MetalTier, Network, FinancialType, DentalVendor;
    public bool IsCopayNew; public decimal CopayFirstLimit, Discount, OonAllowedRate;
    public List<string> Products = new(); public NetworkShare Inn = new(), Oon = new();
    public List<DomesticNetwork> DomesticNetworks = new(); public Dictionary<string, string> CostShares = new();
    public RxData Rx; public List<VisionRule> Vision;
    public bool Has(string product) => Products.Contains(product, StringComparer.OrdinalIgnoreCase);
    // "spec" of a benefit in a network: free | copay:N | copayded:N | coins | none.
    public string Share(string benefitId, string network)
    {
        if (!CostShares.TryGetValue(benefitId ?? "", out var s)) return "none";
        var parts = s.Split('|');
        return network == "OON" ? (parts.Length > 1 ? parts[1] : "none") : parts[0];
    }
}
public class PlansFile { public List<BenefitDef> Benefits = new(); public List<PlanData> Plans = new(); }

public class LineData { public string Code, Name, Explanation, Status; public decimal Billed, Copay, Coins, Ded, HraPaid, NotCovered; public decimal? Allowed; }
public class AdjustmentData { public int DaysAgo; public decimal Billed, Allowed, YourResponsibility; }
public class ClaimData
{
    public string ClaimId, MemeCk, Type = "Medical", Status, Network = "INN", ProviderId, ProviderName, ProviderTin, PharmacyName, Authorization;
    public int DaysAgo, Days = 1, ProcessedAfter = 10; public int? PaidAfter; public DateTime? From, Received;
    public decimal ThirdPartyPaid; public List<LineData> Lines = new(); public List<AdjustmentData> Adjustments = new();
    public DateTime Start => From ?? DateTime.Today.AddDays(-DaysAgo);
    public DateTime End => Start.AddDays(Math.Max(1, Days) - 1);
    public bool IsPending => string.Equals(Status, "Pending", StringComparison.OrdinalIgnoreCase);
    public bool IsPaid => string.Equals(Status, "Paid", StringComparison.OrdinalIgnoreCase);
    public DateTime? Processed => IsPending ? null : Start.AddDays(ProcessedAfter);
    public decimal PlanPaid(LineData l) => IsPaid ? Math.Max(0, (l.Allowed ?? 0) - l.Copay - l.Coins - l.Ded) : 0;
    public decimal MemberShare(LineData l) => l.Copay + l.Coins + l.Ded;
}
public class InvoiceData { public string Number; public int MonthsAgo; public decimal? Amount; }
public class PaymentData { public int MonthsAgo, Day = 1; public decimal Amount; public string Method, Confirmation, Check; public bool Reversal; }
public class BillingData { public string SbsbId; public decimal MonthlyPremium; public int DueInDays = 24; public bool IsEFT, IsAutoPayment; public List<InvoiceData> Invoices = new(); public List<PaymentData> Payments = new(); }

public class ZipData { public string Zip, City, County, State; public double Lat, Lon; }
public class RegionData { public string Name, Level; public decimal Factor = 1; public List<string> Zip3 = new(); }
public class SpecialtyData { public string Code, Name, Type, ClaimOverride; }
public class ProgramData { public string Code, Name; }
public class TcnService { public string Name, Type, Code, Benefit; public decimal Price; }
public class TreatmentData
{
    public string Id, Name, ShortDesc, LongDesc, Type, Gender = "B"; public int AgeLow, AgeHigh = 120;
    public List<string> Aliases = new(), Specialties = new(); public List<TcnService> Services = new();
}
public class LocationData { public string GroupName, Address1, Address2, City, State, ZipCode, Phone, Handicap, Accepting; public double Lat, Lon; }
public class ProviderData
{
    public string Code, Id, FullName, Type, Gender, Email; public DateTime? BirthDate; public decimal PriceFactor = 1;
    public List<string> Language = new(), Networks = new(), DomesticNetworks = new(), Specialties = new(), Programs = new(), Affiliations = new();
    public List<LocationData> Locations = new();
}
public class TcnFile
{
    public List<ZipData> Zips = new(); public List<RegionData> Regions = new(); public List<SpecialtyData> Specialties = new();
    public List<ProgramData> Programs = new(); public List<TreatmentData> Treatments = new(); public List<ProviderData> Providers = new();
}

/// <summary>One snapshot of the data files; never changed by the handlers.</summary>
public class Data
{
    public MembersFile M; public PlansFile P; public List<ClaimData> Claims; public List<BillingData> Billing; public TcnFile Tcn;
    public Settings Settings => M.Settings ?? new Settings();
    public AccountData Account(string user) => M.Accounts.FirstOrDefault(a => string.Equals(a.UserName, user?.Trim(), StringComparison.OrdinalIgnoreCase));
    public SubscriberData SubscriberOf(string memeCk) => M.Subscribers.FirstOrDefault(s => s.Members.Any(m => m.MemeCk == memeCk));
    public PlanData Plan(string id) => P.Plans.First(p => p.Id == id);
    public GroupData Group(string id) => M.Groups.First(g => g.Id == id);
}

public class Session { public string Token, UserName; public DateTime Issued, LastSeen; }

/// <summary>What changes while the server runs (kept in memory only).</summary>
public class AccountState
{
    public string Password, TempPassword, MfaSession, MfaCode; public List<string> History = new();
    public DateTime PasswordSet, TempExpires, MfaExpires; public int Failed, MfaFailed;
    public bool Locked, ForceChange, MayChangePassword, MfaViaTemp;
}

public class SubmittedClaim
{
    public string ClaimId, SbsbId, PatientMemberId, MemeCk; public DateTime Received;
    public Dictionary<string, string> Fields = new(); public List<(string Name, string ContentType, byte[] Bytes)> Files = new();
    public ClaimData Claim;
}

public class Store
{
    readonly Dictionary<string, (DateTime Stamp, object Value)> cache = new();
    readonly Dictionary<string, AccountState> states = new(StringComparer.OrdinalIgnoreCase);
    public readonly object Gate = new();
    public readonly Dictionary<string, Session> Sessions = new();
    public readonly List<SubmittedClaim> Submitted = new();
    public string DataDir { get; }

    public Store(string dataDir) => DataDir = dataDir;

    // Files are re-read whenever they change on disk, so an edited file (e.g. the maintenance flag) is seen at once.
    T Read<T>(string name)
    {
        var path = Path.Combine(DataDir, name);
        var stamp = File.GetLastWriteTimeUtc(path);
        lock (cache)
        {
            if (cache.TryGetValue(name, out var c) && c.Stamp == stamp) return (T)c.Value;
            var value = JsonConvert.DeserializeObject<T>(File.ReadAllText(path), new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Include });
            cache[name] = (stamp, value);
            return value;
        }
    }

    public Data Load() => new()
    {
        M = Read<MembersFile>("members.json"), P = Read<PlansFile>("plans.json"), Claims = Read<List<ClaimData>>("claims.json"),
        Billing = Read<List<BillingData>>("billing.json"), Tcn = Read<TcnFile>("tcn.json")
    };

    public string ContentText() => File.ReadAllText(Path.Combine(DataDir, "content.json"));

    public AccountState State(AccountData a)
    {
        lock (Gate)
        {
            if (!states.TryGetValue(a.UserName, out var s))
                states[a.UserName] = s = new AccountState
                {
                    Password = a.Password, PasswordSet = DateTime.Now.AddDays(-a.PasswordSetDaysAgo),
                    History = new List<string>(a.History ?? new()), Locked = a.Locked, ForceChange = a.ForceChange
                };
            return s;
        }
    }

    /// <summary>For tests: the temporary password or MFA code last issued to a user (also printed on the console).</summary>
    public string TemporaryPassword(string user) { lock (Gate) return states.TryGetValue(user, out var s) ? s.TempPassword : null; }
    public string MfaCode(string user) { lock (Gate) return states.TryGetValue(user, out var s) ? s.MfaCode : null; }
}
