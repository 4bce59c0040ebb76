/*
 * Builds the member portal's endpoint addresses as computed properties. Each read joins the
 * current App.ServerHost with a fixed path instead of caching a string. Host trims trailing
 * slashes and Api inserts "/api/", which leaves one slash between the parts when a path has no
 * leading slash. Nested classes group the endpoints by API area. The content sync address takes
 * its host as an argument instead, and CreateAccountPage points to a page outside /api.
 */
namespace Member.NativeApp.Constants
{
    /// <summary>
    /// Addresses of the member portal. Every API address is built on App.ServerHost, so switching
    /// the host reaches every call.
    /// </summary>
    public static class UrlConstants
    {
        public const string OppdUrl = "http://127.0.0.1:5080";

        /// <summary>A setting: the start points it at this machine's server.</summary>
        public static string DmzHost { get; set; } = OppdUrl;

        /// <summary>
        /// Recomputed on every read, so a host changed at runtime applies to the next request. For
        /// example, a host "h/" trims to "h", and Login becomes "h/api/account/login".
        /// </summary>
        public static string Host => App.ServerHost.TrimEnd('/');

        /// <summary>
        /// A path given here must not start with "/", or the result would contain "//". The paths
        /// in this class are lower case and have no leading slash.
        /// </summary>
        private static string Api(string path) => Host + "/api/" + path;

        public static class Content
        {
            /// <summary>
            /// Takes the host explicitly, so content can be synced against a host other than
            /// App.ServerHost; trailing slashes on it are trimmed the same way as in Host.
            /// </summary>
            public static string SyncWithHost(string host) => host.TrimEnd('/') + "/api/content/sync";
        }

        public static class Account
        {
            public static string Login => Api("account/login");
            public static string RetrieveProfile => Api("account/retrieveprofile");
            public static string CheckUsername => Api("account/checkusername");
            public static string ResetPassword => Api("account/resetpassword");
            public static string ForgotUsername => Api("account/forgotusername");
            public static string MatchProfileNadEmail => Api("account/matchprofileandemail");
            public static string SubmitMfa => Api("account/submitmfa");
            public static string RequestMfaCode => Api("account/requestmfacode");
            public static string SetPassword => Api("account/setpassword");
            public static string GetIdCards => Api("account/getidcards");
            /// <summary>
            /// Built on Host directly rather than Api, so this is the register page and not an API
            /// route.
            /// </summary>
            public static string CreateAccountPage => Host + "/register";
        }

        public static class Benefits
        {
            public static string GetCatalog => Api("benefits/getcatalog");
            public static string GetBenefits => Api("benefits/getbenefits");
            public static string GetBenefitDetails => Api("benefits/getbenefitdetails");
            public static string GetFinancialSummary => Api("benefits/getfinancialsummary");
            public static string GetRoutineVision => Api("benefits/getroutinevision");
            public static string GetTierInformation => Api("benefits/gettierinformation");
        }

        public static class Billing
        {
            public static string GetBillingActivity => Api("billing/getbillingactivity");
        }

        public static class Claims
        {
            public static string GetClaimList => Api("claims/getclaimlist");
            public static string GetClaimDetails => Api("claims/getclaimdetails");
            public static string GetAdjustedDetails => Api("claims/getadjusteddetails");
            public static string GetLatestClaim => Api("claims/getlatestclaim");
        }

        public static class FundingAccount
        {
            public static string SubmitMedicalClaimForm => Api("fundingaccount/submitmedicalclaimform");
        }

        public static class HealthSparq
        {
            public static string GetSpecialties => Api("healthsparq/getspecialties");
        }

        /// <summary>
        /// Routes for TCN lookups: treatment summaries, cost estimates, addresses, entity details,
        /// networks, catalog data, ZIP references and geocoding.
        /// </summary>
        public static class Tcn
        {
            public static string GetTreatmentSummaryByStatus => Api("tcn/gettreatmentsummarybystatus");
            public static string GetCostEstimates => Api("tcn/getcostestimates");
            public static string RetriveAddresses => Api("tcn/retriveaddresses");
            public static string TreatmentEntityDetail => Api("tcn/treatmententitydetail");
            public static string GetDomesticNetworks => Api("tcn/getdomesticnetworks");
            public static string GetCatalogData => Api("tcn/getcatalogdata");
            public static string GetReferenceByZipCode => Api("tcn/getreferencebyzipcode");
            public static string Geocoding => Api("tcn/geocoding");
        }
    }
}
