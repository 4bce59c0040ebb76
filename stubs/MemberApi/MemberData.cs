// Member data of the stand-in member portal server: profile, ID cards, benefits, financial summary, claims, billing.
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using SELREBEX.Foundation.Member.DataContracts.Account;
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using SELREBEX.Foundation.Member.DataContracts.Billing.Activitites;
using SELREBEX.Foundation.Member.DataContracts.Billing.Balance;
using SELREBEX.Foundation.Member.DataContracts.Claims;
using UM = SELREBEX.Foundation.Member.DataContracts.UserModels;

namespace MemberApi;

public static class MemberData
{
    static readonly CultureInfo Us = CultureInfo.GetCultureInfo("en-US");
    public static string Money(decimal v) => "$" + v.ToString(v % 1 == 0 ? "#,0" : "#,0.00", Us);
    static IResult NotFound(object model) { ((dynamic)model).StatusCode = HttpStatusCode.NotFound; return Json.Ok(model); }

    // ---- profile -----------------------------------------------------------------------------------------------

    public static UM.MemberUserProfile Profile(Ctx c)
    {
        var (a, sub, me, plan, g) = (c.Acc, c.Sub, c.Me, c.Plan, c.Group);
        var st = c.Store.State(a);
        List<UM.Eligibility> Elig() => plan.Products.Select(p => new UM.Eligibility
        {
            ProductId = ProductId(plan, p), Cat = p, EffDt = sub.EffectiveDate, AccumEffDt = sub.EffectiveDate, TermDt = sub.Term,
            EligInd = sub.Term >= DateTime.Today, EligibilityReason = sub.Term >= DateTime.Today ? "ACTIVE" : "TERMINATED"
        }).ToList();
        var address = new List<UM.Address> { sub.Address };
        if (sub.MailAddress != null) address.Add(sub.MailAddress);
        var props = (string name, params (string Key, string Val)[] p) => new UM.AdditionalEligibility { Name = name, Properties = p.Select(x => new UM.EligProperty { Key = x.Key, Val = x.Val }).ToList() };
        var eligibility = new List<UM.AdditionalEligibility>
        {
            props("PROGRAM", ("TYPE", sub.ProgramType), ("STATENISLAND", sub.StatenIsland ? "true" : "false")),
            props("REIMBURSEMENT_FORMS", ("FITNESS", sub.Fitness ? "true" : "false"))
        };
        if (sub.HraAnnual > 0)
            eligibility.Add(props("HRA", ("Active", "true"), ("EFF_DT", sub.EffectiveDate.ToString("yyyy-MM-dd")), ("TERM_DT", sub.Term.ToString("yyyy-MM-dd")),
                ("ANNUAL", sub.HraAnnual.ToString(CultureInfo.InvariantCulture)), ("BALANCE", HraBalance(c).ToString(CultureInfo.InvariantCulture))));
        return new UM.MemberUserProfile
        {
            BasicUserProfile = new UM.BasicUserProfile
            {
                StatusCode = HttpStatusCode.OK, UserId = a.UserName, UserName = a.UserName, ContactId = "CT" + me.MemeCk, IsActive = sub.Term >= DateTime.Today,
                FirstName = me.FName, MiddleInitial = me.MidInitial, LastName = me.LName, Email = a.Email, CellPhone = sub.Phone, ZipCode = sub.Address?.Zip,
                LastPwdChangeDateTime = st.PasswordSet, ForcePwdChange = st.ForceChange || st.MayChangePassword, MfaEnabled = a.Mfa, PersonId = "PR" + me.MemeCk,
                RelatedAccounts = new List<UM.RelatedAccountsModel> { new()
                {
                    ConstituentType = ConstituentType.Member, Role = AccountRole.Member, EmailValidationCompleted = true, SbsbId = sub.SbsbId, Suffix = me.Suffix,
                    MemeCk = me.MemeCk, Dob = me.Dob, EligibilityEffectiveDt = sub.EffectiveDate, EligibilityTermDt = sub.Term, GrgrId = g.Id, EligibilityIndicator = sub.Term >= DateTime.Today
                } }
            },
            ExtendedProfile = new UM.ExtendedProfile
            {
                CoreEligibility = new UM.ExtendedProfileDetails
                {
                    Group = new UM.Group { Id = g.Id, Name = g.Name, Ck = g.Ck, BillLevel = g.BillLevel, Size = g.Size },
                    Plan = new UM.Plan { IdPlanName = plan.Id, PlanType = plan.PlanType, ProductType = plan.ProductType, MetalTier = plan.MetalTier, ProductSubType = plan.Name },
                    Phone = new UM.Phone { Home = sub.Phone }, Address = address, CustSvcInfo = c.D.Settings.CustomerService,
                    Members = sub.Members.Select(m => new UM.Member
                    {
                        RequestedMember = m == me, SbsbId = sub.SbsbId, SbsbCk = sub.SbsbCk, Suffix = m.Suffix, MemeCk = m.MemeCk, FName = m.FName, LName = m.LName,
                        MidInitial = m.MidInitial ?? "", Gender = m.Gender, Dob = m.Dob, Rel = m.Rel, RelType = m.Rel == "subscriber" ? "Subscriber" : m.Rel == "spouse" ? "Spouse" : "Dependent",
                        Privacy = m == me || m.Privacy, PrivacyDesc = m == me || m.Privacy ? null : "This member has restricted access to their health information.",
                        PersonId = "PR" + m.MemeCk, Eligibility = Elig()
                    }).ToList(),
                    Products = plan.Products.Select(p => new UM.Product
                    {
                        ProductId = ProductId(plan, p), Cat = p, LobId = plan.ProductType, LobDesc = plan.ProductType + " " + p, PlanId = plan.Id, FacetsPlanName = plan.Name,
                        ProductDesc = $"{plan.Name} {p}", ClassId = "C001", DedType = plan.FinancialType, PlanType = plan.PlanType
                    }).ToList()
                }
            },
            AdditionalExtendedProfile = new UM.AdditionalExtendedProfile
            {
                AdditionalElig = new UM.AdditionalExtendedProfileDetails
                {
                    MemberDet = new UM.MemberDetails { SbsbCk = sub.SbsbCk, SbsbId = sub.SbsbId, Suffix = me.Suffix, GrgrId = g.Id, MemeCk = me.MemeCk },
                    Eligibility = eligibility
                }
            },
            SSOLinks = plan.DentalVendor == null ? new List<UM.RetrieveSSOLinkMuleResponseModel>() : new List<UM.RetrieveSSOLinkMuleResponseModel>
                { new() { Id = plan.DentalVendor, Name = "Dental partner", Uri = c.BaseUrl + "/sso/delta-dental", Description = "Dental claims, dentists and ID cards" } },
            Benefits = plan.Products, IsPriorToElig = sub.EffectiveDate > DateTime.Today, EligibilityStartDate = sub.EffectiveDate,
            IsMedicalProductAvailable = plan.Has("Medical") && sub.Term >= DateTime.Today, ProgramType = sub.ProgramType
        };
    }

    static string ProductId(PlanData plan, string product) => $"{plan.Id}-{product.ToUpperInvariant()[..3]}";

    // ---- ID cards ----------------------------------------------------------------------------------------------

    public static IResult IdCards(Ctx c)
    {
        var members = c.Me.Rel == "subscriber" ? c.Sub.Members : new List<PersonData> { c.Me };
        var cards = members.Select(m =>
        {
            var id = c.Sub.SbsbId + m.Suffix;
            var lines = new[]
            {
                c.Plan.Name, $"Member: {m.FName} {m.LName}", $"Member ID: {id}", $"Group: {c.Group.Id} {c.Group.Name}",
                $"Plan: {c.Plan.Id} ({c.Plan.ProductType}, {c.Plan.MetalTier})", $"Coverage since {c.Sub.EffectiveDate:MM/dd/yyyy}",
                $"PCP {Money(Copay(c.Plan, "pcpVisit"))}  Specialist {Money(Copay(c.Plan, "specialistVisit"))}  ER {Money(Copay(c.Plan, "emergencyRoom"))}",
                $"Member services {c.D.Settings.CustomerService?.TollFreePhoneNum}"
            };
            var text = new Dictionary<string, string> { ["Title"] = "Member ID card", ["Description"] = string.Join("\n", lines) };
            return new IdCardInfo
            {
                CardRecordId = $"{id}-{c.Plan.Id}", CardFront = $"{id}-front.png", CardBack = $"{id}-back.png",
                Base64Front = Convert.ToBase64String(Png(340, 214, (x, y) => y < 44 ? (0x1b, 0x80, 0xb1) : y > 190 ? (0xe6, 0xee, 0xf3) : (0xff, 0xff, 0xff), text)),
                Base64Back = Convert.ToBase64String(Png(340, 214, (x, y) => y is > 20 and < 56 ? (0x33, 0x33, 0x33) : (0xf4, 0xf4, 0xf4),
                    new() { ["Description"] = $"Claims: PO Box 1200, New York NY 10008\nMember services {c.D.Settings.CustomerService?.TollFreePhoneNum}" })),
                Pdf = Convert.ToBase64String(Pdf(lines))
            };
        }).ToList();
        return Json.Ok(new IdCardsResponseModel { StatusCode = HttpStatusCode.OK, Format = "png", Encoding = "base64", Cards = cards, MemberId = c.Sub.SbsbId + c.Me.Suffix, GroupId = c.Group.Id });
    }

    static decimal Copay(PlanData plan, string benefit) =>
        plan.Share(benefit, "INN") is var s && (s.StartsWith("copay:") || s.StartsWith("copayded:")) ? decimal.Parse(s[(s.IndexOf(':') + 1)..], CultureInfo.InvariantCulture) : 0;

    static byte[] Png(int w, int h, Func<int, int, (int R, int G, int B)> pixel, Dictionary<string, string> text)
    {
        var raw = new byte[h * (w * 3 + 1)];
        for (int y = 0, i = 0; y < h; y++, i++)
            for (var x = 0; x < w; x++) { var (r, g, b) = pixel(x, y); raw[++i] = (byte)r; raw[++i] = (byte)g; raw[++i] = (byte)b; }
        using var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal)) zs.Write(raw);
        using var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        void Chunk(string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian((uint)data.Length)); png.Write(body); png.Write(BigEndian(Crc(body)));
        }
        Chunk("IHDR", BigEndian((uint)w).Concat(BigEndian((uint)h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
        foreach (var t in text) Chunk("tEXt", Encoding.Latin1.GetBytes(t.Key + "\0" + t.Value));
        Chunk("IDAT", z.ToArray());
        Chunk("IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

    static uint Crc(byte[] data)
    {
        var crc = 0xFFFFFFFFu;
        foreach (var b in data)
        {
            crc ^= b;
            for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
        }
        return ~crc;
    }

    static byte[] Pdf(IEnumerable<string> lines)
    {
        var text = new StringBuilder("BT /F1 12 Tf 50 740 Td 18 TL\n");
        foreach (var l in lines) text.Append('(').Append(l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
        text.Append("ET");
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>", $"<< /Length {text.Length} >>\nstream\n{text}\nendstream"
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++) { offsets.Add(pdf.Length); pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n"); }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    // ---- benefits ----------------------------------------------------------------------------------------------

    static IEnumerable<BenefitDef> PlanBenefits(Ctx c) => c.D.P.Benefits.Where(b => c.Plan.Has(b.Product) && c.Plan.CostShares.ContainsKey(b.Id));

    static BenefitCatalogEntryResponseModel Entry(BenefitDef b) => new()
        { Id = b.Id, Label = b.Label, Name = b.Name, Category = b.Category, CategoryUrl = "/benefits/" + b.Category.ToLowerInvariant().Replace(' ', '-') };

    public static IResult Catalog(Ctx c) => Json.Ok(new BenefitCatalogResponseModel
        { StatusCode = HttpStatusCode.OK, Benefits = PlanBenefits(c).Where(b => b.Product == "Medical").Select(Entry).ToList() });

    public static IResult Benefits(Ctx c)
    {
        var categories = c.List("Categories") ?? new List<string>();
        var benefits = PlanBenefits(c).Where(b => categories.Contains(b.Category, StringComparer.OrdinalIgnoreCase)).ToList();
        return Json.Ok(new BenefitsResponseModel
        {
            StatusCode = HttpStatusCode.OK, Benefits = benefits.Select(Entry).ToList(), IsFirstCopayPlanType = c.Plan.CopayFirstLimit > 0, IsCopayNew = c.Plan.IsCopayNew,
            FirstBenefits = benefits.GroupBy(b => b.Category).ToDictionary(gr => gr.First().Id, gr => Details(c.Plan, gr.First(), "INN"))
        });
    }

    public static IResult BenefitDetails(Ctx c)
    {
        var b = PlanBenefits(c).FirstOrDefault(x => x.Id == c.S("Benefit"));
        return b == null ? NotFound(new BenefitDetailsResponseModel()) : Json.Ok(Details(c.Plan, b, c.S("NetworkType") == "OON" ? "OON" : "INN"));
    }

    // The cost-share table of one benefit in one network, worded as the plan documents word it.
    static BenefitDetailsResponseModel Details(PlanData plan, BenefitDef b, string network)
    {
        var spec = plan.Share(b.Id, network);
        var n = network == "OON" ? plan.Oon : plan.Inn;
        var amount = spec.Contains(':') ? Money(decimal.Parse(spec[(spec.IndexOf(':') + 1)..], CultureInfo.InvariantCulture)) : null;
        var dedApplies = spec is "coins" || spec.StartsWith("copayded:");
        var ded = (decimal v) => dedApplies && v > 0 ? Money(v) : "N/A";
        var coins = spec == "coins" ? n.Coins + "%" : "None";
        var (cost, aggregated, inFull) = spec switch
        {
            "free" => ("None", "None", "Y"),
            "none" => ("None", "None", "N"),
            "coins" => ("None", n.IndDed > 0 ? $"{n.Coins}% after deductible" : $"{n.Coins}%", n.Coins == 0 && n.IndDed == 0 ? "Y" : "N"),
            _ when spec.StartsWith("copayded:") => (amount, $"{amount} copay after deductible", "N"),
            _ => (amount, $"{amount} copay", "N")
        };
        if (spec == "coins" && n.Coins == 0 && n.IndDed == 0) aggregated = "None";
        return new BenefitDetailsResponseModel
        {
            StatusCode = HttpStatusCode.OK, Id = b.Id,
            PlacesOfServices = b.Places.Select(pos => new PlaceOfServiceResponseModel
            {
                Id = pos,
                Coverage = spec == "none" ? BenefitCoverageStatus.NotCovered : b.Limit != null ? BenefitCoverageStatus.CoveredWithLimitations : BenefitCoverageStatus.Covered,
                Limitations = b.Limit,
                Notes = b.Notes ?? new List<string>(),
                Liabilities = new List<Liability>
                {
                    new() { Id = LiabilityType.SingleDeductible, Value = ded(n.IndDed) }, new() { Id = LiabilityType.FamilyDeductible, Value = ded(n.FamDed) },
                    new() { Id = LiabilityType.CostShare, Value = cost }, new() { Id = LiabilityType.Colns, Value = coins },
                    new() { Id = LiabilityType.AggregatedCostShare, Value = aggregated }, new() { Id = LiabilityType.CoveredInFull, Value = inFull }
                }
            }).ToList()
        };
    }

    // ---- accumulators and financial summary ----------------------------------------------------------------------

    public static IEnumerable<ClaimData> AllClaims(Ctx c) => c.D.Claims.Concat(c.Store.Submitted.Select(s => s.Claim));

    /// <summary>Deductible, member share and allowed amounts met in the benefit period, for some members, in one network.</summary>
    public static (decimal Ded, decimal Oop, decimal Allowed) Met(Ctx c, IEnumerable<string> memeCks, string network)
    {
        var since = DateTime.Today.AddDays(-c.D.Settings.BenefitPeriodDays);
        var lines = AllClaims(c).Where(x => x.IsPaid && x.Network == network && x.Start >= since && memeCks.Contains(x.MemeCk) && x.Type is "Medical" or "Pharmacy")
            .SelectMany(x => x.Lines.Select(l => (x.Type, l))).ToList();
        return (lines.Where(t => t.Type == "Medical").Sum(t => t.l.Ded), lines.Sum(t => t.l.Copay + t.l.Coins + t.l.Ded), lines.Where(t => t.Type == "Medical").Sum(t => t.l.Allowed ?? 0));
    }

    /// <summary>What is left of the deductible and the out-of-pocket maximum for one member, as the plan's type counts it.</summary>
    public static (decimal Ded, decimal Oop) Remaining(Ctx c, PersonData m, string network)
    {
        var n = network == "OON" ? c.Plan.Oon : c.Plan.Inn;
        var mine = Met(c, new[] { m.MemeCk }, network);
        var family = Met(c, c.Sub.Members.Select(x => x.MemeCk), network);
        var single = c.Sub.Members.Count == 1;
        decimal Left(decimal ind, decimal fam, decimal metInd, decimal metFam) =>
            single ? Math.Max(0, ind - metInd)
            : c.Plan.FinancialType.Contains("Aggregate") ? Math.Max(0, fam - metFam)
            : Math.Min(Math.Max(0, ind - metInd), Math.Max(0, fam - metFam));
        return (Left(n.IndDed, n.FamDed, mine.Ded, family.Ded), Left(n.IndOop, n.FamOop, mine.Oop, family.Oop));
    }

    static DeductibleDetailsProgressResponseModel Progress(decimal allowed, decimal met) => new()
    {
        AllowedAmount = (double)allowed, TotalAmountMet = (double)Math.Min(met, allowed),
        Remaining = (double)Math.Max(0, allowed - met), Progress = allowed > 0 ? (double)Math.Min(1, met / allowed) : 0
    };

    public static IResult FinancialSummary(Ctx c)
    {
        var plan = c.Plan;
        if (!plan.Has("Medical")) return NotFound(new FinancialSummaryResponseModel());
        FinancialSummaryEntryResponseModel Entry(string network)
        {
            var n = network == "OON" ? plan.Oon : plan.Inn;
            var (mine, family) = (Met(c, new[] { c.Me.MemeCk }, network), Met(c, c.Sub.Members.Select(m => m.MemeCk), network));
            return new FinancialSummaryEntryResponseModel
            {
                IndividualDeductible = Progress(n.IndDed, mine.Ded), FamilyDeductible = Progress(n.FamDed, family.Ded),
                IndividualOutOfPocketMax = Progress(n.IndOop, mine.Oop), FamilyOutOfPocketMax = Progress(n.FamOop, family.Oop), IsCombinedWithInn = false
            };
        }
        CopayOverviewResponseModel copay = null;
        if (plan.CopayFirstLimit > 0)
        {
            var (mine, family) = (Met(c, new[] { c.Me.MemeCk }, "INN"), Met(c, c.Sub.Members.Select(m => m.MemeCk), "INN"));
            copay = new CopayOverviewResponseModel
            {
                FirstCopaymentPhase = Progress(plan.CopayFirstLimit, mine.Allowed),
                IndividualDeductiblePhase = Progress(plan.Inn.IndDed, mine.Ded), FamilyDeductiblePhase = Progress(plan.Inn.FamDed, family.Ded),
                IndividualSecondCopaymentPhase = Progress(plan.Inn.IndOop, mine.Oop), FamilySecondCopaymentPhase = Progress(plan.Inn.FamOop, family.Oop)
            };
        }
        return Json.Ok(new FinancialSummaryResponseModel
        {
            StatusCode = HttpStatusCode.OK, Type = plan.FinancialType, InNetworkDeductibles = Entry("INN"), OutOfNetworkDeductibles = plan.Oon.IndOop > 0 ? Entry("OON") : null,
            Copay = copay, IsCopayNew = plan.IsCopayNew, IsFirstCopayPlanType = plan.CopayFirstLimit > 0,
            IsIndividual = c.Sub.Members.Count == 1 || plan.FinancialType.StartsWith("individual"), ModalList = new List<ModalWindow>()
        });
    }

    public static decimal HraBalance(Ctx c) =>
        Math.Max(0, c.Sub.HraAnnual - AllClaims(c).Where(x => x.Start >= DateTime.Today.AddDays(-c.D.Settings.BenefitPeriodDays) && c.Sub.Members.Any(m => m.MemeCk == x.MemeCk))
            .SelectMany(x => x.Lines).Sum(l => l.HraPaid));

    public static IResult RoutineVision(Ctx c)
    {
        var member = c.Visible.FirstOrDefault(m => m.MemeCk == c.S("MemeCk"));
        if (member == null || c.Plan.Vision == null || !c.Plan.Has("Vision")) return NotFound(new RoutineVisionCoverageResponseModel());
        var used = AllClaims(c).Where(x => x.MemeCk == member.MemeCk && x.IsPaid && x.Type == "Vision").SelectMany(x => x.Lines.Select(l => (x.Start, l.Code))).ToList();
        var accumulators = c.Plan.Vision.Select(rule =>
        {
            var since = DateTime.Today.AddMonths(-rule.PeriodMonths);
            var dates = used.Where(u => u.Start > since && rule.Codes.Contains(u.Code)).Select(u => u.Start).OrderBy(d => d).ToList();
            var details = dates.Count >= rule.Allowed
                ? $"Used {dates.Count} of {rule.Allowed} on {dates.Last():MMM d, yyyy}. Next available {dates.First().AddMonths(rule.PeriodMonths):MMM d, yyyy}."
                : $"{rule.Allowed - dates.Count} of {rule.Allowed} available every {rule.PeriodMonths} months" + (dates.Count > 0 ? $" (last used {dates.Last():MMM d, yyyy})." : ".");
            return new VisionAccumulatorModel { TypeOfVisionService = rule.Type, ServiceUsedDetails = details };
        }).ToList();
        return Json.Ok(new RoutineVisionCoverageResponseModel { StatusCode = HttpStatusCode.OK, VisionCoverage = new RoutineVisionCoverageModel { VisionAccumulators = accumulators } });
    }

    public static IResult TierInformation(Ctx c)
    {
        var rx = c.Plan.Rx;
        if (rx == null || !c.Plan.Has("Pharmacy")) return NotFound(new RxInformationResponseModel());
        return Json.Ok(new RxInformationResponseModel
        {
            StatusCode = HttpStatusCode.OK, PreventiveDrugDeductibleCarveout = rx.PreventiveCarveout, IsShownTier5 = rx.ShowTier5, IsShownPreventiveDrugs = rx.ShowPreventive,
            RxDeductibleValue = rx.Deductible, ModalList = rx.Modals ?? new List<ModalWindow>(),
            Items = rx.Tiers.SelectMany(t => new[] { new RxInformationItem { Tier = t.Tier, Value = t.Retail }, new RxInformationItem { Tier = t.Tier, Value = t.Mail, IsLabel90Days = true } }).ToList()
        });
    }

    // ---- claims ------------------------------------------------------------------------------------------------

    static IEnumerable<ClaimData> VisibleClaims(Ctx c) { var ids = c.Visible.Select(m => m.MemeCk).ToHashSet(); return AllClaims(c).Where(x => ids.Contains(x.MemeCk)); }

    public static IResult ClaimList(Ctx c)
    {
        var asked = c.List("MemeCks");
        DateTime from = (c.Date("StartDate") ?? DateTime.Today.AddYears(-1)).Date, to = (c.Date("EndDate") ?? DateTime.Today).Date;
        var claims = VisibleClaims(c).Where(x => (asked == null || asked.Contains(x.MemeCk)) && x.End >= from && x.Start <= to).OrderByDescending(x => x.Start).ThenBy(x => x.ClaimId);
        return Json.Ok(new ClaimsListMuleResponseModel
        {
            StatusCode = HttpStatusCode.OK,
            ClaimLists = claims.Select(x => new ClaimListEntryMuleResponseModel
            {
                ClaimId = x.ClaimId, ClaimStatus = x.Status, ClaimType = x.Type, MemeCk = x.MemeCk, SbsbId = c.Sub.SbsbId, Suffix = c.Sub.Members.First(m => m.MemeCk == x.MemeCk).Suffix,
                ProviderId = x.ProviderId, ProviderName = x.ProviderName, ProviderTin = x.ProviderTin, DateOfServiceStart = x.Start, DateOfServiceEnd = x.End,
                DateOfPayment = x.IsPaid && x.PaidAfter != null ? x.Start.AddDays(x.PaidAfter.Value) : null, ChargeAmount = x.Lines.Sum(l => l.Billed),
                PaidAmount = x.IsPending ? null : x.Lines.Sum(x.PlanPaid), GroupId = c.Group.Id, GroupName = c.Group.Name,
                TotalCopay = x.Lines.Sum(l => l.Copay), TotalCoinsurance = x.Lines.Sum(l => l.Coins), TotalDeductible = x.Lines.Sum(l => l.Ded),
                TotalHRAPaid = x.Lines.Sum(l => l.HraPaid), ClaimProcessDate = x.Processed
            }).ToList()
        });
    }

    /// <summary>The most recently processed claim the member may see, for the home page.</summary>
    public static IResult LatestClaim(Ctx c)
    {
        var x = VisibleClaims(c).Where(k => k.Processed != null).OrderByDescending(k => k.Processed).FirstOrDefault();
        var member = x == null ? null : c.Sub.Members.First(m => m.MemeCk == x.MemeCk);
        return Json.Ok(new LatestClaimResponseModel
        {
            StatusCode = HttpStatusCode.OK,
            LatestClaim = x == null ? null : new LatestClaimEntryResponseModel
            {
                SbsbId = c.Sub.SbsbId, Suffix = member.Suffix, ClaimType = x.Type, ProcessedDate = x.Processed?.ToString("MM/dd/yyyy"), MemberName = member.FName,
                ProviderName = x.ProviderName, ClaimNumber = x.ClaimId, ClaimStatus = x.Status, ResponsibilityAmount = (double)x.Lines.Sum(l => x.MemberShare(l) + l.NotCovered - l.HraPaid)
            }
        });
    }

    public static IResult ClaimDetails(Ctx c)
    {
        var x = VisibleClaims(c).FirstOrDefault(k => k.ClaimId == c.S("ClaimId"));
        if (x == null) return NotFound(new ClaimsDetailsResponseModel());
        var processed = !x.IsPending;
        return Json.Ok(new ClaimsDetailsResponseModel
        {
            StatusCode = HttpStatusCode.OK, Id = x.ClaimId, ViewAdjustment = x.Adjustments?.Count > 0, HraEligible = c.Sub.HraAnnual > 0,
            DocumentUid = processed ? "EOB-" + x.ClaimId : null, ClaimProcessedDate = x.Processed,
            AmountBilled = x.Lines.Sum(l => l.Billed), DisallowedAmount = processed ? x.Lines.Sum(l => l.Billed - (l.Allowed ?? 0)) : null,
            SELREBEXPaid = processed ? x.Lines.Sum(x.PlanPaid) : null, HRAPaid = x.Lines.Sum(l => l.HraPaid), ThirdPartyPaid = x.ThirdPartyPaid, RebateAmount = 0,
            OutOfPocket = processed ? x.Lines.Sum(l => x.MemberShare(l) + l.NotCovered - l.HraPaid) : null,
            LineItems = x.Lines.Select((l, i) => new ClaimLineItemResponseModel
            {
                Id = $"{x.ClaimId}-{i + 1}", Status = l.Status ?? x.Status, Name = l.Name, MedicalName = x.Type == "Pharmacy" ? null : l.Name, PharmacyName = x.PharmacyName,
                DateOfService = x.Start.ToString("MM/dd/yyyy"), AmountBilled = l.Billed, AllowedAmount = processed ? l.Allowed : null, PlanPaid = processed ? x.PlanPaid(l) : null,
                SelrebexHRAPaidAmount = l.HraPaid, ExplanationCode = l.Explanation, CapitationPaymentIndicator = c.Plan.ProductType == "HMO" ? "Y" : "N", Authorization = x.Authorization
            }).ToList()
        });
    }

    public static IResult AdjustedDetails(Ctx c)
    {
        var x = VisibleClaims(c).FirstOrDefault(k => k.ClaimId == c.S("ClaimId"));
        if (x == null) return NotFound(new AdjustedClaimListResponseModel());
        return Json.Ok(new AdjustedClaimListResponseModel
        {
            StatusCode = HttpStatusCode.OK,
            LineItems = (x.Adjustments ?? new()).Select((a, i) => new AdjustedDetailsResponseModel
            {
                AmountBilled = a.Billed, AllowedAmount = a.Allowed, YourResponsibility = a.YourResponsibility, DateAdjusted = DateTime.Today.AddDays(-a.DaysAgo),
                DocumentUid = $"EOB-{x.ClaimId}-A{i + 1}", ClaimType = x.Type, ClaimId = x.ClaimId
            }).ToList()
        });
    }

    /// <summary>Stores a medical claim sent from the app's form; it then shows in the claim list as "Pending".</summary>
    public static IResult SubmitMedicalClaim(Ctx c)
    {
        var f = c.Form;
        var reply = (bool ok, bool attachFailed, JObject data, string message) => Json.Ok(new JObject
            { ["StatusCode"] = ok ? 200 : 400, ["IsSubmitted"] = ok, ["IsAttachFailed"] = attachFailed, ["FormData"] = data, ["Message"] = message });
        if (f == null) return reply(false, false, null, "A multipart form is expected.");
        string V(string k) => f.TryGetValue(k, out var v) ? v.ToString() : null;
        var patient = c.Sub.Members.FirstOrDefault(m => string.Equals(c.Sub.SbsbId + m.Suffix, V("PatientMemberId"), StringComparison.OrdinalIgnoreCase));
        if (patient == null || !c.Visible.Contains(patient)) return reply(false, false, null, "The patient is not a member of this household.");
        var lines = new List<LineData>();
        DateTime? first = null, last = null;
        for (var i = 0; V($"MemberDateOfServiceFrom{i}") is { } fromText; i++)
        {
            if (!DateTime.TryParseExact(fromText, "MM/dd/yyyy", Us, DateTimeStyles.None, out var from)) return reply(false, false, null, $"Procedure {i + 1}: bad date of service.");
            var to = DateTime.TryParseExact(V($"MemberDateOfServiceTo{i}"), "MM/dd/yyyy", Us, DateTimeStyles.None, out var t) ? t : from;
            if (!decimal.TryParse(V($"Charges{i}"), NumberStyles.Number, CultureInfo.InvariantCulture, out var charge)) return reply(false, false, null, $"Procedure {i + 1}: bad charges.");
            first = first == null || from < first ? from : first;
            last = last == null || to > last ? to : last;
            lines.Add(new LineData { Code = V($"ProcedureCode{i}"), Name = V($"ProcDescription{i}") is { Length: > 0 } d ? d : V($"ProcedureCode{i}"), Billed = charge });
        }
        if (lines.Count == 0) return reply(false, false, null, "At least one procedure is required.");
        var s = new SubmittedClaim
        {
            ClaimId = $"W{DateTime.Now:yyMMdd}{c.Store.Submitted.Count + 1:D3}", SbsbId = c.Sub.SbsbId, PatientMemberId = V("PatientMemberId"), MemeCk = patient.MemeCk, Received = DateTime.Now,
            Fields = f.Keys.ToDictionary(k => k, k => f[k].ToString())
        };
        var attachFailed = false;
        foreach (var file in f.Files)
        {
            using var ms = new MemoryStream();
            file.CopyTo(ms);
            if (ms.Length == 0) attachFailed = true; else s.Files.Add((file.FileName, file.ContentType, ms.ToArray()));
        }
        s.Claim = new ClaimData
        {
            ClaimId = s.ClaimId, MemeCk = patient.MemeCk, Type = "Medical", Status = "Pending", Network = "OON", ProviderName = V("ProviderName"), ProviderTin = V("ProviderNPIorTIN"),
            ProviderId = V("ProviderNPIorTIN"), From = first, Days = (int)(last.Value - first.Value).TotalDays + 1, Received = s.Received, Lines = lines
        };
        c.Store.Submitted.Add(s);
        Console.WriteLine($"Medical claim {s.ClaimId} received for {V("PatientName")} ({s.PatientMemberId}): {lines.Count} procedure(s), {Money(lines.Sum(l => l.Billed))}, {s.Files.Count} attachment(s)");
        return reply(true, attachFailed, new JObject { ["ClaimId"] = s.ClaimId, ["PatientMemberId"] = s.PatientMemberId, ["Procedures"] = lines.Count, ["Attachments"] = s.Files.Count }, null);
    }

    // ---- billing -----------------------------------------------------------------------------------------------

    public static IResult BillingActivity(Ctx c)
    {
        var b = c.D.Billing.FirstOrDefault(x => x.SbsbId == c.Sub.SbsbId);
        if (b == null || !string.Equals(c.Group.BillLevel, "individual", StringComparison.OrdinalIgnoreCase)) return NotFound(new BillingActivityResponseModel());
        var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        var invoices = b.Invoices.Select(i => (Data: i, Issued: month.AddMonths(-i.MonthsAgo), Amount: i.Amount ?? b.MonthlyPremium))
            .Select(i => (i.Data, i.Issued, i.Amount, Due: i.Issued.AddDays(b.DueInDays - 1))).OrderBy(i => i.Issued).ToList();
        var payments = b.Payments.Select(p => (Data: p, Date: month.AddMonths(-p.MonthsAgo).AddDays(p.Day - 1))).Where(p => p.Date <= DateTime.Today).OrderBy(p => p.Date).ToList();
        decimal Paid(DateTime until) => payments.Where(p => p.Date <= until).Sum(p => p.Data.Reversal ? -p.Data.Amount : p.Data.Amount);
        var totalPaid = Paid(DateTime.Today);
        // Payments settle the oldest invoices first.
        var unpaid = new List<(InvoiceData Data, DateTime Issued, decimal Amount, DateTime Due, decimal Open)>();
        var credit = totalPaid;
        foreach (var i in invoices) { var open = Math.Max(0, i.Amount - Math.Max(0, credit)); credit -= i.Amount; if (open > 0) unpaid.Add((i.Data, i.Issued, i.Amount, i.Due, open)); }
        var overdue = unpaid.Where(u => u.Due < DateTime.Today).ToList();
        var latest = invoices.Last();
        var lastPayment = payments.LastOrDefault(p => !p.Data.Reversal);
        var transactions = invoices.Select(i => new ActivityResponseModel
        {
            Type = "Invoice", InvoiceNumber = i.Data.Number, Date = i.Issued, StartDate = i.Issued.AddMonths(1), EndDate = i.Issued.AddMonths(2).AddDays(-1), DueDate = i.Due,
            MonthlyPremium = b.MonthlyPremium, AmountTotal = i.Amount, NetDue = invoices.Where(k => k.Issued <= i.Issued).Sum(k => k.Amount) - Paid(i.Issued.AddDays(-1)),
            DocumentId = i.Data.Number, DocumentUid = "DOC-" + i.Data.Number
        }).Concat(payments.Select(p => new ActivityResponseModel
        {
            Type = p.Data.Reversal ? "Reversal" : "Payment", Date = p.Date, ReceiptCreateDate = p.Date, PaymentMethodDesc = p.Data.Method, ReceiptAmount = p.Data.Amount,
            ConfirmationNumber = p.Data.Confirmation, CheckNumber = p.Data.Check, IsPaymentByCheck = p.Data.Check != null, IsReversalPayment = p.Data.Reversal
        })).OrderByDescending(t => t.Date).ToList();
        return Json.Ok(new BillingActivityResponseModel
        {
            StatusCode = HttpStatusCode.OK, IsErrorAlertShown = overdue.Count > 0, Transactions = transactions,
            Invoices = invoices.Select(i => new InvoiceDocumentResponseModel { DocumentId = i.Data.Number, DocumentUid = "DOC-" + i.Data.Number, DueDate = i.Due }).ToList(),
            Balance = new BillingBalanceResponseModel
            {
                CurrentBalance = invoices.Sum(i => i.Amount) - totalPaid, CurrentInvoiceAmount = latest.Amount, CurrentInvoiceDueDate = latest.Due,
                DueDate = unpaid.FirstOrDefault().Data != null ? unpaid.First().Due : latest.Due.AddMonths(1), DocumentId = latest.Data.Number, DocumentUid = "DOC-" + latest.Data.Number,
                LastPaymentAmount = lastPayment.Data?.Amount, LastPaymentDate = lastPayment.Data != null ? lastPayment.Date : null,
                PaymentOverdueFlag = overdue.Count > 0, PaymentOverdueAmount = overdue.Sum(u => u.Open),
                NextDueDate = unpaid.FirstOrDefault(u => u.Due >= DateTime.Today).Data != null ? unpaid.First(u => u.Due >= DateTime.Today).Due : latest.Due.AddMonths(1),
                IsEFT = b.IsEFT, IsAutoPayment = b.IsAutoPayment
            }
        });
    }
}
