namespace SimCentral.Server.FrontEnd.Licensing
{
    /// <summary>
    /// The licensing parts a session works with (see <see cref="LicenseCheck"/>).
    /// </summary>
    public interface ILicenseCheck
    {
        LicShutdown LicShutdown { get; }

        LicInfoShared LicInfoShared { get; }

        LicSimSessionCache LicSimSessionCache { get; }

        LicFeature LicFeature { get; }

        LicBase LicBase { get; }
    }

    /// <summary>
    /// The process-wide registry of licensed session instances (see <see cref="LicInstanceRegistrationShared"/>).
    /// </summary>
    public interface ILicInstanceRegistrationShared
    {
        ILicensingSubsystem LicensingSubsystem { get; }

        bool IsBaseLicenseCheckedOut();

        int RegisterLicenseInstance(LicSimSessionCache licSimSessionCache);

        void UnregisterLicenseInstance(int handle);
    }

    /// <summary>
    /// What a test reaches of <see cref="LicInstanceRegistrationShared"/> beyond the registry: the subsystem it
    /// hands out and the registered sessions.
    /// </summary>
    public interface ILicInstanceRegistrationSharedForTest
    {
        ILicensingSubsystem LicensingSubsystem { get; set; }

        System.Collections.Generic.Dictionary<int, LicSimSessionCache> LicSimSessionCacheList { get; }
    }

    /// <summary>
    /// The licence status per product shared by every session (see <see cref="LicenseCachedStatusShared"/>).
    /// </summary>
    public interface ILicenseCachedStatusShared
    {
        System.Collections.Concurrent.ConcurrentDictionary<CalnoRa.Lic.Id, LicStatusDataReg> Data { get; }

        LicStatusDataReg GetData(CalnoRa.Lic.Id productId);
    }
}
