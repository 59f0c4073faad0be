// Stand-in for Syncfusion.Licensing (SyncfusionLicenseProvider).
// The key is kept; no key is valid here, as with an unlicensed copy, and that changes nothing else.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        internal static string LicenseKey { get; private set; }

        public static void RegisterLicense(string licenseKey) => LicenseKey = licenseKey;
    }
}
