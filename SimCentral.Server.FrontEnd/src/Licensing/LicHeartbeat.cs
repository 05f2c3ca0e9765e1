/*
 * Sends a heartbeat license check for one product on behalf of a simulation session and logs the
 * subsystem's response. The product's shared cached status object is handed to the subsystem, and
 * the status and user message read from it afterwards are what get logged. Initialize must run
 * first, since both the threshold gate and the session id used in log lines come from the objects
 * it stores.
 */
namespace SimCentral.Server.FrontEnd.Licensing
{
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.Logging;
    using CalnoRa;

    using SimCentral.Server.ApplicationServices;
    using SimCentral.Server.SimulationBuilding;

    using NextGenServices.Contract;
    using SimCentral.Server.Repository.Interfaces;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Solver.Interfaces;

    [Export(typeof(LicHeartbeat))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LicHeartbeat
    {
        /// <summary>
        /// The subsystem is the one held by the shared registration when this part is built.
        /// </summary>
        [ImportingConstructor]
        public LicHeartbeat(ILicInstanceRegistrationShared licInstanceRegistrationShared,
                            ILicenseCachedStatusShared licenseCachedStatusShared)
        {
            this.licenseCachedStatusShared = licenseCachedStatusShared;
            this.licensingSubsystem = licInstanceRegistrationShared.LicensingSubsystem;
        }

        private LicSimSessionCache licSimSessionCache;
        private LicThreshold licThreshold;

        private readonly ILicenseCachedStatusShared licenseCachedStatusShared;
        private readonly ILicensingSubsystem licensingSubsystem;
        /// <summary>
        /// Read on each use, so it throws if Initialize has not supplied the session cache.
        /// </summary>
        private int SimSessionId => this.licSimSessionCache.SimSessionId;

		#pragma warning disable 1591

        public void Initialize(LicSimSessionCache licSimSessionCache,
                               LicThreshold   licThreshold)
        {
            this.licSimSessionCache = licSimSessionCache;
            this.licThreshold      = licThreshold;
        }
		#pragma warning restore 1591

        /// <summary>
        ///     Check specified license
        /// </summary>
        /// <param name="productId"></param>
        public void CheckLicense(Lic.Id productId)
        {
            // The subsystem is contacted only when SetCacheTime returns true for productId;
            // otherwise the call does nothing and logs nothing.
            if (!this.licThreshold.SetCacheTime(productId))
            {
                return;
            }

            var data = this.licenseCachedStatusShared.GetData(productId);
            // A successful check is written only to the licensing diagnostic channel. A failed one
            // is logged as a warning with the same fields.
            if (this.licensingSubsystem.CheckLicense(productId, data))
            {
                LogUtilities.DiagLicensing.WriteLine("[{0}] [Product Id:{1}] License Check (heartbeat) response: {2}, {3}", SimSessionId, productId, data.ServerLicenseStatus, data.LicenseUserMessage);
                return;
            }

            LogUtilities.LogWarning("[{0}] [Product Id:{1}] License Check (heartbeat) response: {2}, {3}", SimSessionId, productId, data.ServerLicenseStatus, data.LicenseUserMessage);
        }
    }
}
