/*
 * Chooses and checks out a base license for a front-end or scripting connection, and records the
 * product that succeeded in the shared LicInfoShared. CheckOutBaseLicense first reads the
 * per-session cache. On a cached success it only re-checks the heartbeat; otherwise it builds a
 * candidate list and tries each candidate through LicenseCheckOut until one succeeds. Initialize
 * must run before CheckOutBaseLicense, because the cache, heartbeat and checkout collaborators
 * stay null until then; LicenseCheck calls it from its own constructor.
 */
using Ixvoto.Utilities.Logging;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Server.Shared;
using System.Collections.Generic;
using static Ixvoto.Utilities.Logging.LogUtilities;

namespace SimCentral.Server.FrontEnd.Licensing
{
    /// <summary>
    /// Provides licensing features to the front-end.
    /// </summary>
    [Export(typeof(LicBase))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LicBase
    {
        /// <summary>
        /// Static, so it is shared by every LicBase instance. After the first UpdateBypass call it
        /// is true, which suppresses the bypass log lines on all later calls from any instance.
        /// </summary>
        private static bool handleBypassReportOnce;
        /// <summary>
        /// Built lazily the first time a checkout is tried while no base license is registered,
        /// then reused for the life of this instance.
        /// </summary>
        private IReadOnlyList<BaseLicense.Info> baseLicensesToCheck;

        private LicSimSessionCache licSimSessionCache;
        private LicHeartbeat licHeartbeat;
        private LicenseCheckOut licenseCheckOut;

        private readonly LicInfoShared licInfoShared;
        private readonly ILicInstanceRegistrationShared licInstanceRegistrationShared;
        private readonly ILicensingSubsystem licensingSubsystem;

        /// <summary>
        /// See <see cref="LicBase"/>.
        /// </summary>
        /// <param name="LicInfoShared">See <see cref="LicInfoShared"/>.</param>
        /// <param name="licInstanceRegistrationShared">See <see cref="ILicInstanceRegistrationShared"/>.</param>
        [ImportingConstructor]
        public LicBase(LicInfoShared LicInfoShared, ILicInstanceRegistrationShared licInstanceRegistrationShared)
        {
            this.licInfoShared = LicInfoShared;
            this.licInstanceRegistrationShared = licInstanceRegistrationShared;
            this.licensingSubsystem = licInstanceRegistrationShared.LicensingSubsystem;
        }

        /// <summary>
        /// Call to initialize dependencies
        /// </summary>
        /// <param name="licSimSessionCache"></param>
        /// <param name="licHeartbeat"></param>
        /// <param name="licenseCheckOut"></param>
        public void Initialize(LicSimSessionCache licSimSessionCache,                               
                               LicHeartbeat licHeartbeat,
                               LicenseCheckOut licenseCheckOut)
        {
            // These stay null until this call, and CheckOutBaseLicense dereferences all three.
            this.licSimSessionCache = licSimSessionCache;
            this.licHeartbeat = licHeartbeat;
            this.licenseCheckOut = licenseCheckOut;
        }

        /// <summary>
        /// CheckOut the licenses required for base type
        /// </summary>
        /// <param name="isDevBuild"></param>
        /// <param name="noLicenseBypass"></param>
        /// <param name="isScriptingConnection"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        public bool CheckOutBaseLicense(bool isDevBuild, bool noLicenseBypass, bool isScriptingConnection, out string userMessage)
        {            
            // Refreshes the shared Bypass flag on every call; this method does not read the flag
            // afterwards.
            UpdateBypass(isDevBuild, noLicenseBypass);
            // Only a cached true short-circuits. A null or false cache value falls through to a
            // full checkout attempt, so an earlier failure is retried.
            if (licSimSessionCache.LicCacheBase.HasValue)
            {
                if (licSimSessionCache.LicCacheBase.Value)
                {
                    userMessage = "Licensing succeeded";
                    // With Id.None no base product has been recorded yet, so there is nothing to
                    // heartbeat.
                    if (licInfoShared.LicenseBaseProductId != BaseLicense.Id.None)
                        licHeartbeat.CheckLicense(licInfoShared.LicenseBaseProductId.ToLicenseId());
                    return true;
                }
            }

            bool baseLicOut = this.CheckOutTheRequiredBaseLicense(out userMessage, isScriptingConnection);

            // The result is cached even when false; per the check above, a false value only leads
            // to another attempt next time.
            licSimSessionCache.LicCacheBase = baseLicOut;
            if (baseLicOut)
                LogInfo("License - base type: true.  '{0}'", userMessage);
            else
                LogInfo("License - base type check for '{0}' = false.  '{1}'", licInfoShared.LicenseBaseProductId, userMessage);

            return baseLicOut;
        }

        /// <summary>
        /// Updates info shared bypass value.
        /// </summary>
        /// <param name="isDevBuild"></param>
        /// <param name="noLicenseBypass"></param>
        public void UpdateBypass(bool isDevBuild, bool noLicenseBypass)
        {
            // A dev build forces bypass on, but noLicenseBypass below overrides it. For example,
            // isDevBuild=true with noLicenseBypass=true leaves Bypass false.
            if (isDevBuild)
                licInfoShared.Bypass = true;

            if (licInfoShared.Bypass)
            {
                if (noLicenseBypass)
                {
                    licInfoShared.Bypass = false;

                    if (!handleBypassReportOnce)
                        LogInfo("NoLicenseBypass feature switch is true.  Disabling License Bypass");
                }

                if (licInfoShared.Bypass && !handleBypassReportOnce)
                    LogInfo("License is being bypassed.");
            }
            // Set whether or not bypass was active, so the messages above can only be logged on
            // the very first call.
            handleBypassReportOnce = true;
        }

        /// <summary>
        /// Attempts to check out license using order based on connection type.
        /// </summary>
        /// <param name="userMessage"></param>
        /// <param name="isScriptingConnection"></param>
        /// <returns></returns>
        private bool CheckOutTheRequiredBaseLicense(out string userMessage, bool isScriptingConnection)
        {
            IList<BaseLicense.Info> baseLicensesToCheckForConnection;
            // Once a base license is registered as checked out, only the product already recorded
            // in LicInfoShared is retried, so later sessions stay on that product. If that id has
            // no CheckOrder entry, the list is empty and the fixed failure message is returned.
            if (licInstanceRegistrationShared.IsBaseLicenseCheckedOut())
            {
                baseLicensesToCheckForConnection = BaseLicense.CheckOrder
                                                              .Where(info => info.Id == licInfoShared.LicenseBaseProductId)
                                                              .ToList();
            }
            else
            { 
                if (this.baseLicensesToCheck == null)
                    this.baseLicensesToCheck = CalculateBaseLicensesToCheckList();

                // Filters the cached list by connection type on each call; the cached list itself
                // is not changed.
                baseLicensesToCheckForConnection = GetBaseLicensesToCheckForConnection(isScriptingConnection);
            }
            return CheckOutBasedOnOrder(out userMessage, baseLicensesToCheckForConnection);
        }

        /// <summary>
        ///  Checks out license for first success within licenses to check list.
        /// </summary>
        /// <param name="userMessage"></param>
        /// <param name="baseLicensesToCheckForConnection"></param>
        /// <returns></returns>
        private bool CheckOutBasedOnOrder(out string userMessage, IList<BaseLicense.Info> baseLicensesToCheckForConnection)
        {
            // Order matters: the first success returns immediately and later entries are never
            // tried. Each attempt overwrites userMessage.
            foreach (BaseLicense.Info baseInfo in baseLicensesToCheckForConnection)
            {
                bool baseLicOut = CheckOutBaseTypeLicense(baseInfo.Id, out userMessage);
                LogInfo("CheckOutTheRequiredBaseLicense - '{0}' result: {1}", baseInfo.Id, baseLicOut);

                if (baseLicOut)
                    return baseLicOut;
            }

            // Replaces whatever message the last failed attempt produced. This is also the message
            // when the candidate list is empty.
            string serverError = "License unavailable.\nPlease contact your Administrator. - License server system does not support this feature. (-18,147)";
            userMessage = serverError;
            return false;
        }

        /// <summary>
        /// Gets the list of base license info to check based on connection.
        /// </summary>
        /// <param name="isScriptingConnection"></param>
        /// <returns></returns>
        private IList<BaseLicense.Info> GetBaseLicensesToCheckForConnection(bool isScriptingConnection)
        {
            IList<BaseLicense.Info> baseLicensesToCheckForConnection;
            if (isScriptingConnection)
            {
                // HasFlag means a license that supports both Scripting and FrontEnd appears in
                // both filtered lists.
                baseLicensesToCheckForConnection = this.baseLicensesToCheck.Where(info => info.ConnectionSupport.HasFlag(BaseLicense.ConnectionSupport.Scripting))
                                                                                 .ToList();
            }
            else
            {
                baseLicensesToCheckForConnection = this.baseLicensesToCheck.Where(info => info.ConnectionSupport.HasFlag(BaseLicense.ConnectionSupport.FrontEnd))
                                                                                 .ToList();
            }

            return baseLicensesToCheckForConnection;
        }

        /// <summary>
        /// Sorts base licenses based on server environment.
        /// </summary>
        /// <returns></returns>
        private IReadOnlyList<BaseLicense.Info> CalculateBaseLicensesToCheckList()
        {
            // Default: ordering using BaseLicense.CheckOrder.
            IEnumerable<BaseLicense.Info> baseLicenseProdIdsToCheck = BaseLicense.CheckOrder;
            // Under LaaS the order follows the approved list rather than CheckOrder. Approved ids
            // with no CheckOrder entry map to null and are dropped. For example, approved [5, 2]
            // yields the info for 5 and then the info for 2, provided both exist in CheckOrder.
            if (this.licensingSubsystem.IsLaaS())
            {
                baseLicenseProdIdsToCheck = licInfoShared.GetLaasApprovedBaseLicenses()
                                                    .Select(id => BaseLicense.CheckOrder.FirstOrDefault(info => id == (int)info.Id))
                                                    .Where(info => info != null);
            }

            // Materialized here so the cached list does not re-run the LINQ query or re-read the
            // approved licenses later.
            return baseLicenseProdIdsToCheck.ToList();
        }        

        internal bool CheckOutBaseTypeLicense(BaseLicense.Id prodBaseId, out string userMessage)
        {
            // On success LicenseCheckOut.CheckOutLicense also starts heartbeat checking for the
            // product. Exceptions are logged and rethrown, so they propagate out of
            // CheckOutBaseLicense.
            bool baseLicOut = this.licenseCheckOut.CheckOutLicense(prodBaseId.ToLicenseId(), out userMessage);

            LogInfo("Checking {0}", prodBaseId);
            if (baseLicOut)
            {
                LogInfo("SimSession.LicenseBaseProductId is {0}", prodBaseId);
                // The recorded product drives the heartbeat check on cached success and the
                // single-product retry path used once a base license is registered.
                this.licInfoShared.LicenseBaseProductId = prodBaseId;
            }
            return baseLicOut;
        }
    }
}
