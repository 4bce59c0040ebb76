// Stand-in for Plugin.Fingerprint: a sensor set by MEMBERAPP_FINGERPRINT (none/touch/face) and MEMBERAPP_FINGERPRINT_RESULT (ok/fail) or CrossFingerprint.Set (no registry serves it here).
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum AuthenticationType { None, Fingerprint, Face }

    public enum FingerprintAuthenticationResultStatus { Succeeded, Failed, Canceled, FallbackRequested, NotAvailable }

    public sealed class FingerprintAuthenticationResult
    {
        internal FingerprintAuthenticationResult(FingerprintAuthenticationResultStatus status) => Status = status;

        public FingerprintAuthenticationResultStatus Status { get; }

        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static FingerprintSensor Current { get; } = new FingerprintSensor();

        public static void Set(AuthenticationType type, bool succeeds)
        {
            Current.Type = type;
            Current.Succeeds = succeeds;
        }
    }

    public sealed class FingerprintSensor
    {
        internal AuthenticationType Type = Environment.GetEnvironmentVariable("MEMBERAPP_FINGERPRINT") switch
        {
            "touch" => AuthenticationType.Fingerprint,
            "face" => AuthenticationType.Face,
            _ => AuthenticationType.None
        };

        internal bool Succeeds = Environment.GetEnvironmentVariable("MEMBERAPP_FINGERPRINT_RESULT") != "fail";

        public Task<AuthenticationType> GetAuthenticationTypeAsync() => Task.FromResult(Type);

        /// <summary>
        /// Ignores allowAlternativeAuthentication, so only the sensor type set here decides
        /// availability.
        /// </summary>
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication) => Task.FromResult(Type != AuthenticationType.None);

        /// <summary>
        /// Shows no prompt: it writes the reason and outcome to the console and follows Succeeds,
        /// where the plugin asks the user on the device.
        /// </summary>
        public Task<FingerprintAuthenticationResult> AuthenticateAsync(string reason)
        {
            if (Type == AuthenticationType.None)
                return Task.FromResult(new FingerprintAuthenticationResult(FingerprintAuthenticationResultStatus.NotAvailable));
            Console.WriteLine($"[Fingerprint] {reason}: {(Succeeds ? "ok" : "fail")}");
            return Task.FromResult(new FingerprintAuthenticationResult(Succeeds ? FingerprintAuthenticationResultStatus.Succeeded : FingerprintAuthenticationResultStatus.Failed));
        }
    }
}
