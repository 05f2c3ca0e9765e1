using System.ComponentModel.Composition;

namespace SimCentral.Server.FrontEnd.Licensing
{
    /// <summary>
    /// Provides core licensing features to the front-end.
    /// </summary>
    [Export(typeof(ILicenseCheck))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LicenseCheck : ILicenseCheck
    {
        /// <summary>
        /// Speaks to the license subsystem.
        /// </summary>
        public LicShutdown LicShutdown { get; }

        /// <summary>
        /// LicInfoShared property
        /// </summary>
        public LicInfoShared LicInfoShared { get; }

        /// <summary>
        /// Private, so callers outside this class cannot reach check-out directly and must go
        /// through LicBase or LicFeature.
        /// </summary>
        private LicenseCheckOut LicenseCheckOut { get; }

        /// <summary>
        /// Provides access to shared SimSession cache data.
        /// </summary>
        public LicSimSessionCache LicSimSessionCache { get; }

        /// <summary>
        /// Provides access to the Feature Check Logic
        /// </summary>
        public LicFeature LicFeature { get; }

        /// <summary>
        /// Handles licensing for Base type.
        /// </summary>
        public LicBase LicBase { get; }

        /// <summary>
        /// Constructs an instance of <see cref="LicenseCheck"/> using constructor dependency injection.
        /// </summary>
        /// <param name="licSimSessionCache">See <see cref="LicSimSessionCache"/>.</param>
        [ImportingConstructor]
        public LicenseCheck(LicSimSessionCache licSimSessionCache,
                            LicBase licBase,
                            LicFeature licFeature,
                            LicenseCheckOut licenseCheckOut,
                            LicHeartbeat licHeartbeat,
                            LicShutdown licShutdown,
                            LicUnavailCache licUnavailCache,
                            LicThreshold licThreshold,
                            LicSessionRegistration licSessionRegistration,
                            LicInfoShared licInfoShared)
        {
            // MEF creates these parts NonShared, so each LicenseCheck gets its own graph, and the
            // Initialize calls below wire that graph to one shared session cache.
            this.LicSimSessionCache = licSimSessionCache;
            this.LicBase = licBase;
            this.LicFeature = licFeature;
            this.LicenseCheckOut = licenseCheckOut;
            this.LicShutdown = licShutdown;
            this.LicInfoShared = licInfoShared;
            // The Initialize calls only store references, so their order does not matter as long
            // as all of them finish before any check-out runs.
            this.LicShutdown.Initialize(licSimSessionCache, this.LicenseCheckOut, licSessionRegistration);
            
            licSessionRegistration.Initialize(licSimSessionCache);
            this.LicenseCheckOut.Initialize(licSimSessionCache, licHeartbeat, licSessionRegistration);
            licHeartbeat.Initialize(licSimSessionCache, licThreshold);
            this.LicFeature.Initialize(licSimSessionCache, licHeartbeat, licenseCheckOut, licUnavailCache, licBase);
            this.LicBase.Initialize(licSimSessionCache, licHeartbeat, this.LicenseCheckOut);
        }
    }
}
