using System;
using System.Collections.Generic;
using CalnoRa;

namespace SimCentral.Server.FrontEnd.Licensing
{
    /// <summary>
    /// The licensing subsystem as its callers use it: <see cref="LicensingSubsystem"/> over the licensing library,
    /// <see cref="FakeLicensingSubsystem"/> for a test licence server, and the filter that wraps either.
    /// </summary>
    public interface ILicensingSubsystem
    {
        string LicenseExpiryDate { get; }

        Action<string> Logger { get; set; }

        bool InitializeLicensing(LicStatusData status, Func<IEnumerable<string>> getAlternateLoadLibraries);

        void UninitializeLicensing();

        bool CheckoutLicense(Lic.Id productId, LicStatusData data);

        bool CheckLicense(Lic.Id productId, LicStatusData data);

        bool CheckinLicense(Lic.Id productId, LicStatusData data);

        (string securityType, string err) GetSecurityType();

        bool IsLaaS();
    }

    /// <summary>
    /// The test licence server's set-up, which <see cref="LicInstanceRegistrationShared"/> calls when the
    /// <c>TestLicenseServer</c> setting is present.
    /// </summary>
    public interface IFakeLicensingSubsystem : ILicensingSubsystem
    {
        void ConfigureServer(
            Dictionary<Lic.Id, int> licenseStore = null,
            bool licensingInformationNotFound = false,
            bool licensingInitializationFailed = false,
            bool licenseDllNotFound = false,
            bool securityHandshakeError = false,
            bool licenseExpired = false,
            bool isLaaS = false);

        void InstallLicense(Lic.Id productIds, int seats);
    }

    /// <summary>
    /// The entry points of the licensing library (scintf.dll) and the Windows calls that load it and read its
    /// LicenseInfo.ini, as <see cref="LicensingSubsystem"/> calls them. Each ssi_ call returns nonzero on success and
    /// leaves an error text in its first buffer otherwise.
    /// </summary>
    public interface IScIntfNativeMethods
    {
        IntPtr LoadLibrary(string fileName);

        bool FreeLibrary(IntPtr module);

        int GetPrivateProfileString(string appName, string keyName, string defaultValue, System.Text.StringBuilder returnedString, int size, string fileName);

        int ssi_Intsc(System.Text.StringBuilder securityString, string iniFileName, int timeoutMs);

        int ssi_Opnsc(System.Text.StringBuilder message, int productId);

        int ssi_Chksc(System.Text.StringBuilder message, int productId);

        int ssi_Clssc(System.Text.StringBuilder message, int productId);

        int ssi_Extsc(System.Text.StringBuilder message);

        bool ssi_Expsc(System.Text.StringBuilder message, int productId, ref long days, System.Text.StringBuilder product, System.Text.StringBuilder version, System.Text.StringBuilder vendor, System.Text.StringBuilder type);
    }
}
