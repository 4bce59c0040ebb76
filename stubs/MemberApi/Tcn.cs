// Treatment cost estimator and provider specialties of the stand-in member portal server, worked out from data/tcn.json
// (treatments with regional prices, providers with locations, ZIP codes) and the member's plan and claims.
using System.Net;
using SELREBEX.Foundation.Member.DataContracts;
using SELREBEX.Foundation.Member.DataContracts.Account;
using SELREBEX.Foundation.Member.DataContracts.HealthSparq;
using SELREBEX.Foundation.Member.DataContracts.TCN.Base;
using SELREBEX.Foundation.Member.DataContracts.TCN.Request;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;

namespace MemberApi;

public static class Tcn
{
    const string ProviderSpecialty = "PROVIDER_SPECIALITY", FacilitySpecialty = "FACILITY_SPECIALITY";

    public static IResult TreatmentSummary(Ctx c) => Json.Ok(new GetTreatmentSummaryByStatusResponseModel
    {
        StatusCode = HttpStatusCode.OK, Errors = new List<ExtendedError>(),
        TreatmentVO = c.D.Tcn.Treatments.Select(t => new Summary
        {
            Id = t.Id, MedicalDocumentId = "MD-" + t.Id, Name = t.Name, ShortDesc = t.ShortDesc, LongDesc = t.LongDesc, LowestRegionLevel = "COUNTY", TreatmentType = t.Type,
            AgeRangeLow = t.AgeLow, AgeRangeHigh = t.AgeHigh, GenderApplicable = t.Gender,
            Aliases = new Alias { TreatmentAliasVO = t.Aliases.Select(a => new TreatmentAliasVO { Text = a }).Prepend(new TreatmentAliasVO { Text = t.Name, TreatmentName = true }).ToList() }
        }).ToList()
    });

    public static IResult CatalogData(Ctx c)
    {
        var tcn = c.D.Tcn;
        var rows = tcn.Treatments.SelectMany(t => t.Specialties.Select(code => tcn.Specialties.First(s => s.Code == code)).Select(s => new CatalogEntry
        {
            Type = s.Type == "F" ? FacilitySpecialty : ProviderSpecialty, Id1 = t.Id, Code1 = t.Id, Desc1 = t.Name, Id2 = s.Code, Code2 = s.Code, Desc2 = s.Name, ClaimOverride = s.ClaimOverride ?? "N"
        })).Concat(tcn.Programs.Where(p => p.Code.Contains("FSERV") || p.Code.Contains("PROVTYP"))
            .Select(p => new CatalogEntry { Type = "PREF", Id2 = p.Code, Code2 = p.Code, Desc2 = p.Name, ClaimOverride = "N" }));
        return Json.Ok(new CatalogDataResponseModel { StatusCode = HttpStatusCode.OK, CatalogData = rows.ToList() });
    }

    public static IResult DomesticNetworks(Ctx c)
    {
        var list = c.Plan.DomesticNetworks.Select(n => new NetworkDataEntry { SbsbCk = c.Sub.SbsbCk, NetworkPrefix = n.Prefix, NetworkDescription = n.Description, NetworkType = n.Type }).ToList();
        return Json.Ok(new NetworkDataResponseModel { StatusCode = HttpStatusCode.OK, TotalRecords = list.Count, NetworkData = list });
    }

    public static IResult Addresses(Ctx c)
    {
        var sub = c.Sub;
        var mailType = sub.MailAddress?.Type ?? sub.Address.Type;
        var addresses = new[] { sub.Address, sub.MailAddress }.Concat(sub.Members.Select(m => m.Address)).Where(a => a != null).GroupBy(a => a.Type).Select(g => g.First())
            .Select(a => new AddressInfo { AddressType = a.Type, Address1 = a.Addr1, Address2 = a.Addr2, City = a.City, State = a.State, Zip = a.Zip, County = a.County }).ToList();
        return Json.Ok(new RetriveAddressInfoResponseModel
        {
            StatusCode = HttpStatusCode.OK, AddressList = addresses,
            MemberList = sub.Members.Select(m => new MemberInfo
            {
                MemeCk = m.MemeCk, FName = m.FName, MidInitial = m.MidInitial, IsAvailableForEditing = c.Me.Rel == "subscriber" || m == c.Me,
                HomeAddressType = m.Address?.Type ?? sub.Address.Type, MailAddressType = m.Address?.Type ?? mailType, IsRequestedUser = m == c.Me
            }).ToList()
        });
    }

    static (double Lat, double Lon)? Locate(TcnFile tcn, string zip)
    {
        zip = zip?.Trim();
        if (string.IsNullOrEmpty(zip)) return null;
        var exact = tcn.Zips.FirstOrDefault(z => z.Zip == zip[..Math.Min(5, zip.Length)]);
        if (exact != null) return (exact.Lat, exact.Lon);
        var near = tcn.Zips.Where(z => zip.Length >= 3 && z.Zip.StartsWith(zip[..3])).ToList();
        return near.Count == 0 ? null : (near.Average(z => z.Lat), near.Average(z => z.Lon));
    }

    public static IResult Geocoding(Ctx c)
    {
        var at = Locate(c.D.Tcn, c.S("PostalCode") ?? c.Sub.Address.Zip);
        return Json.Ok(at == null ? new GeocodingResponseModel { StatusCode = HttpStatusCode.NotFound } : new GeocodingResponseModel { StatusCode = HttpStatusCode.OK, Latitude = at.Value.Lat, Longitude = at.Value.Lon });
    }

    public static IResult ReferenceByZipCode(Ctx c)
    {
        var zip = c.S("ReferenceRecord")?.Trim() ?? "";
        var list = c.D.Tcn.Zips.Where(z => z.Zip == zip).Select(z => $"{z.County}, {z.City}, {z.State}").Distinct().ToList();
        return Json.Ok(new StateResponseModel { StatusCode = HttpStatusCode.OK, CountyCityStateList = list });
    }

    static double Miles(double lat1, double lon1, double lat2, double lon2)
    {
        double R(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(R(lat2 - lat1) / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(R(lon2 - lon1) / 2), 2);
        return 3958.8 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
    }

    static bool Matches(IEnumerable<string> filter, IEnumerable<string> values) => filter == null || !filter.Any() || filter.Intersect(values ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase).Any();

    /// <summary>Providers and places in the member's network that perform the treatment, nearest first, one page at a time.</summary>
    public static IResult EntityDetail(Ctx c)
    {
        var req = c.As<TreatmentEntityDetailRequestModel>();
        var tcn = c.D.Tcn;
        var t = tcn.Treatments.FirstOrDefault(x => x.Id == req.TreatmentId.ToString());
        if (t == null) return Json.Ok(new TreatmentEntityDetailResponseModel { StatusCode = HttpStatusCode.NotFound, Entities = new List<Entity>() });
        var loc = req.Location ?? new Location { TargetDistanceInMiles = 25 };
        var radius = loc.TargetDistanceInMiles > 0 ? loc.TargetDistanceInMiles : 25;
        var name = req.EntitySearchBy?.Name?.Trim();
        var found = tcn.Providers
            .Where(p => p.Networks.Contains(c.Plan.Network) && p.Specialties.Intersect(t.Specialties).Any())
            .Where(p => Matches(req.EntityCode, new[] { p.Code }) && Matches(req.Specialty, p.Specialties) && Matches(req.DomesticNetwork?.SelectMany(d => d.Split(',')), p.DomesticNetworks)
                && Matches(req.Network, p.Programs) && Matches(req.Gender, new[] { p.Gender ?? "" }) && Matches(req.Language, p.Language))
            .Where(p => string.IsNullOrEmpty(name) || (p.Code == "P" && p.FullName.Contains(name, StringComparison.OrdinalIgnoreCase)))
            .Select(p => (p, Places: p.Locations.Select(l => (l, Miles: Math.Round(Miles(loc.Latitude, loc.Longitude, l.Lat, l.Lon), 1))).Where(x => x.Miles <= radius).OrderBy(x => x.Miles).ToList()))
            .Where(x => x.Places.Count > 0).OrderBy(x => x.Places[0].Miles).ThenBy(x => x.p.FullName).ToList();
        var page = req.PaginationDetails ?? new PaginationDetails();
        var start = Math.Max(1, page.StartIndex);
        var programs = tcn.Programs.ToDictionary(p => p.Code, p => p.Name);
        var entities = found.Skip(start - 1).Take(Math.Max(0, page.EndIndex - start + 1)).Select(x => new Entity
        {
            EntityCode = x.p.Code, Id = x.p.Id, FullName = x.p.FullName, Type = x.p.Type, Gender = x.p.Gender, Language = x.p.Language, Email = x.p.Email, BirthDate = x.p.BirthDate,
            Network = c.Plan.Network, DomesticNetwork = x.p.DomesticNetworks.Where(d => c.Plan.DomesticNetworks.Any(n => n.Prefix.Split(',').Contains(d))).ToList(), Specialty = x.p.Specialties,
            Affiliation = x.p.Affiliations.Select(id => tcn.Providers.FirstOrDefault(f => f.Id == id)).Where(f => f != null).Select(f => new Affilation { Id = f.Id, Name = f.FullName, Network = c.Plan.Network }).ToList(),
            PracticeLocation = x.Places.Select(l => new PracticeLocation
            {
                GroupName = l.l.GroupName, Address1 = l.l.Address1, Address2 = l.l.Address2, City = l.l.City, State = l.l.State, ZipCode = l.l.ZipCode, Country = "US",
                DistanceFromLocation = l.Miles, HandicapIndicator = l.l.Handicap, AcceptingNewPatient = l.l.Accepting, GeoCoordinates = new Position { Latitude = l.l.Lat, Longitude = l.l.Lon },
                Attribute = x.p.Programs.Select(code => new LocationAttribute { Key = code, Value = "Y", DisplayName = programs.GetValueOrDefault(code, code) })
                    .Prepend(new LocationAttribute { Key = "PHONE", Value = l.l.Phone, DisplayName = l.l.GroupName }).ToList()
            }).ToList()
        }).ToList();
        return Json.Ok(new TreatmentEntityDetailResponseModel { StatusCode = HttpStatusCode.OK, TotalRecords = found.Count, Entities = entities });
    }

    /// <summary>
    /// Regional (and, for compared providers, provider) estimate of a treatment: prices from tcn.json times the region's factor,
    /// the plan's network discount, then the member's remaining deductible, coinsurance/copays, out-of-pocket cap and HRA.
    /// </summary>
    public static IResult CostEstimates(Ctx c)
    {
        var req = c.As<GetCostEstimatesRequestModel>();
        var tcn = c.D.Tcn;
        var t = tcn.Treatments.FirstOrDefault(x => x.Id == req.TreatmentId);
        var member = c.Visible.FirstOrDefault(m => m.MemeCk == (req.MemberKey ?? c.Me.MemeCk));
        IResult Error(string code, string text) => Json.Ok(new GetCostEstimatesResponseModel
            { StatusCode = HttpStatusCode.OK, HasErrors = true, Errors = new List<ExtendedError> { new() { Code = code, Description = text } } });
        if (t == null) return Error("TREATMENT_NOT_FOUND", "No treatment with that id.");
        if (member == null) return Error("MEMBER_NOT_FOUND", "The member is not part of this household.");
        if (!c.Plan.Has("Medical") || c.Sub.Term < DateTime.Today) return Error("NO_MEDICAL_COVERAGE", "The member has no active medical coverage.");
        var age = DateTime.Today.Year - member.Dob.Year - (DateTime.Today.DayOfYear < member.Dob.DayOfYear ? 1 : 0);
        if (age < t.AgeLow || age > t.AgeHigh || (t.Gender is "F" or "M" && member.Gender != t.Gender))
            return Error("MEMBER_NOT_ELIGIBLE", $"{t.Name} applies to {(t.Gender is "F" or "M" ? (t.Gender == "F" ? "women" : "men") + " " : "")}ages {t.AgeLow}-{t.AgeHigh}.");
        var zip = string.IsNullOrWhiteSpace(req.ZipCode) ? c.Sub.Address.Zip : req.ZipCode.Trim();
        var region = tcn.Regions.FirstOrDefault(r => zip.Length >= 3 && r.Zip3.Contains(zip[..3])) ?? new RegionData { Name = "National average", Level = "NATIONAL", Factor = 1 };
        var hraLeft = c.Sub.HraAnnual > 0 ? MemberData.HraBalance(c) : 0;
        var summaries = new List<EstimateSummary> { Estimate(c, t, member, region, "INN", "REGIONAL_IN_NETWORK", _ => 1, null, null, hraLeft) };
        if (c.Plan.OonAllowedRate > 0) summaries.Add(Estimate(c, t, member, region, "OON", "REGIONAL_OUT_OF_NETWORK", _ => 1, null, null, 0));
        foreach (var p in req.Providers?.ProvidersCompared ?? Enumerable.Empty<Provider>())
        {
            var vo = p?.ProviderInputVO;
            var doctor = tcn.Providers.FirstOrDefault(x => x.Id == vo?.PhysicianId);
            var place = tcn.Providers.FirstOrDefault(x => x.Id == vo?.FacilityId);
            if (doctor == null && place == null) continue;
            summaries.Add(Estimate(c, t, member, region, "INN", "PROVIDER_IN_NETWORK",
                s => (s.Type == "FACILITY" ? place ?? doctor : doctor ?? place).PriceFactor, doctor?.Id, place?.Id, hraLeft));
        }
        return Json.Ok(new GetCostEstimatesResponseModel
        {
            StatusCode = HttpStatusCode.OK, HasErrors = false, Errors = new List<ExtendedError>(),
            GetCostEstimatesReturn = new GetCostEstimatesReturn
            {
                CostEstimate = new CostEstimate
                {
                    EstimateSummaries = summaries, MemberKey = member.MemeCk, TreatmentId = int.Parse(t.Id), RequestId = Guid.NewGuid().ToString("N"),
                    Region = new Region { Level = region.Level, Name = region.Name }, ClaimErrors = new List<Error>(),
                    HealthCareAccounts = c.Sub.HraAnnual > 0 ? new List<HealthCareAccount> { new() { AccountType = "HRA", AccountBalance = hraLeft } } : new List<HealthCareAccount>()
                }
            }
        });
    }

    static EstimateSummary Estimate(Ctx c, TreatmentData t, PersonData member, RegionData region, string network, string type,
        Func<TcnService, decimal> priceFactor, string physicianId, string facilityId, decimal hraLeft)
    {
        var plan = c.Plan;
        var (dedLeft, oopLeft) = MemberData.Remaining(c, member, network);
        var rate = (network == "OON" ? plan.Oon : plan.Inn).Coins / 100m;
        var services = new List<Service>();
        var i = 0;
        foreach (var s in t.Services)
        {
            var charge = Math.Round(s.Price * region.Factor * priceFactor(s), 2);
            var spec = plan.Share(s.Benefit, network);
            var allowed = spec == "none" ? 0 : Math.Round(charge * (network == "OON" ? plan.OonAllowedRate : 1 - plan.Discount), 2);
            decimal ded = 0, coins = 0, copay = 0;
            var fixedCopay = spec.Contains(':') ? decimal.Parse(spec[(spec.IndexOf(':') + 1)..], System.Globalization.CultureInfo.InvariantCulture) : 0;
            if (spec == "coins" || spec.StartsWith("copayded:")) { ded = Math.Min(dedLeft, allowed); dedLeft -= ded; }
            if (spec == "coins") coins = Math.Round((allowed - ded) * rate, 2);
            if (spec.StartsWith("copay")) copay = Math.Min(fixedCopay, allowed - ded);
            // The out-of-pocket maximum caps what the member pays; coinsurance gives way first, then copay, then deductible.
            var over = Math.Max(0, ded + coins + copay - oopLeft);
            var cutCoins = Math.Min(coins, over); coins -= cutCoins; over -= cutCoins;
            var cutCopay = Math.Min(copay, over); copay -= cutCopay; over -= cutCopay;
            ded -= Math.Min(ded, over);
            var share = ded + coins + copay;
            oopLeft -= share;
            var notCovered = spec == "none" ? charge : network == "OON" ? charge - allowed : 0;
            var hra = Math.Min(hraLeft, share);
            hraLeft -= hra;
            services.Add(new Service
            {
                Name = s.Name, Type = s.Type, ProviderId = s.Type == "FACILITY" ? facilityId ?? physicianId : physicianId ?? facilityId, NetworkInd = network == "INN" ? "Y" : "N",
                ChargeAmount = charge, AllowedAmount = allowed, DiscountAmount = charge - allowed - (spec == "none" ? charge : 0), HealthPlanCovers = allowed, HealthPlanPays = allowed - share,
                DeductibleApplied = ded, CoInsurance = coins, CoPay = copay, MemberNotCovered = notCovered, HraAutoPayment = hra, OutOfPocketAmount = share + notCovered - hra,
                ClaimErrors = new List<Error>(), ServiceLines = new List<ServiceLine> { new() { ServiceLineVOId = ++i, Description = $"{s.Name} ({s.Code})", ChargeAmt = charge, UnitsOfService = 1 } }
            });
        }
        decimal Sum(Func<Service, decimal?> f) => services.Sum(x => f(x) ?? 0);
        var benefits = c.D.P.Benefits.Where(b => t.Services.Any(s => s.Benefit == b.Id)).ToList();
        return new EstimateSummary
        {
            Type = type, PhysicianID = physicianId, FacilityID = facilityId, Services = services, ClaimErrors = new List<Error>(),
            CostSummaryText = $"{t.Name} for {member.FName}, {(network == "INN" ? "in-network" : "out-of-network")} prices in {region.Name}",
            PreAuthRequired = benefits.Any(b => b.Notes?.Any(n => n.StartsWith("Prior authorization required.")) == true),
            ReferralRequired = plan.ProductType == "HMO" && t.Services.Any(s => s.Benefit == "specialistVisit"),
            EstimateTotal = new EstimateTotal
            {
                TotalChargeAmount = Sum(x => x.ChargeAmount), TotalAllowedAmount = Sum(x => x.AllowedAmount), TotalDiscountAmount = Sum(x => x.DiscountAmount),
                TotalHealthPlanCovers = Sum(x => x.HealthPlanCovers), TotalHealthPlanPays = Sum(x => x.HealthPlanPays), TotalDeductibleApplied = Sum(x => x.DeductibleApplied),
                TotalCoInsurance = Sum(x => x.CoInsurance), TotalCoPay = Sum(x => x.CoPay), TotalMemberNotCovered = Sum(x => x.MemberNotCovered),
                TotalHRAAutoPayment = Sum(x => x.HraAutoPayment), TotalOutOfPocketAmount = Sum(x => x.OutOfPocketAmount)
            }
        };
    }

    /// <summary>Specialties of the plan's network providers near a place: a state ("NY"), a ZIP code (within Radius miles) or a city.</summary>
    public static IResult Specialties(Ctx c)
    {
        var tcn = c.D.Tcn;
        var plan = c.D.P.Plans.FirstOrDefault(p => p.Id == c.S("PlanId")) ?? c.Plan;
        var where = c.S("Location")?.Trim() ?? "";
        var radius = int.TryParse(c.S("Radius"), out var r) && r > 0 ? r : 25;
        var at = where.Length == 5 && where.All(char.IsDigit) ? Locate(tcn, where) : null;
        bool Near(LocationData l) => at != null ? Miles(at.Value.Lat, at.Value.Lon, l.Lat, l.Lon) <= radius
            : where.Length == 2 ? string.Equals(l.State, where, StringComparison.OrdinalIgnoreCase) : string.Equals(l.City, where, StringComparison.OrdinalIgnoreCase);
        var counts = tcn.Providers.Where(p => p.Code == "P" && p.Networks.Contains(plan.Network) && p.Locations.Any(Near))
            .SelectMany(p => p.Specialties).GroupBy(s => s).ToDictionary(g => g.Key, g => g.Count());
        var list = tcn.Specialties.Where(s => counts.ContainsKey(s.Code)).Select(s => new SpecialtiesModel { Name = s.Name, Code = s.Code });
        var sort = c.S("Sort");
        list = sort is "2" or "FREQUENCY" ? list.OrderByDescending(s => counts[s.Code]).ThenBy(s => s.Name) : sort is "0" or "DEFAULT" ? list : list.OrderBy(s => s.Name);
        return Json.Ok(new SpecialtiesResponseModel { StatusCode = HttpStatusCode.OK, Specialties = list.ToList() });
    }
}
