/*
 * Holds licensing state shared by every session in the process. That state is the base license
 * currently held, the bypass flags, and helpers for the expiry countdown and for the base licenses
 * approved for LaaS. The part is created once (CreationPolicy.Shared), so a base change made
 * through one session's LicFeature is seen by all the others.
 */
namespace SimCentral.Server.FrontEnd.Licensing
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.Shared;

    [Export(typeof(LicInfoShared))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LicInfoShared
    {
        /// <summary>
        /// The same key names both the environment variable and the appSettings entry.
        /// </summary>
        private const string LaasApprovedBaseLicenses = "LaasApprovedBaseLicenses";

        /// <summary>
        /// Stays null until the first successful GetLaasApprovedBaseLicenses call and is not
        /// refreshed afterwards.
        /// </summary>
        private IReadOnlyList<int> laasApprovedBaseLicensesCache;
        private readonly ISystemEnvironment sysEnv;
        private readonly ILicensingSubsystem licensingSubsystem;

#pragma warning disable 1591

        [ImportingConstructor]
        public LicInfoShared(ILicensingSubsystem licensingSubsystem, ISystemEnvironment sysEnv)
        {
            this.licensingSubsystem = licensingSubsystem;
            this.sysEnv = sysEnv;
        }
#pragma warning restore 1591

        /// <summary>
        /// Unknown when no base is recorded. LicFeature reads this to choose between the
        /// equivalence check, the upgrade walk and a direct checkout.
        /// </summary>
        internal BaseLicense.Id     LicenseBaseProductId   { get; set; }

         /// <summary>
        /// Protected bypass flag, only for Dev Builds.
        /// </summary>
        public        bool          Bypass                 { get; set; }

        public        bool          BypassUntilData        { get; set; }       

        /// <summary>
        /// Calculate number of days between today and expiry date
        /// </summary>        
        public string GetNoOfDaysLeftForLicenseExpiry()
        {
            // Stays empty when the subsystem reports no expiry date, so callers can receive a
            // string that is not a number.
            var expiryDays = string.Empty;

            if (!string.IsNullOrEmpty(licensingSubsystem.LicenseExpiryDate))
            {
                var currentDate = DateTime.Today;
                // Counts whole days only: an expiry ten days after today gives "10", and a past
                // date gives a negative count.
                var diffDays = DateTime.Parse(licensingSubsystem.LicenseExpiryDate, CultureInfo.InvariantCulture) - currentDate;
                expiryDays = diffDays.Days.ToString(CultureInfo.InvariantCulture);
            }

            return expiryDays;
        }

        public IReadOnlyList<int> GetLaasApprovedBaseLicenses()
        {
            if (this.laasApprovedBaseLicensesCache != null)
            {
                return this.laasApprovedBaseLicensesCache;
            }

            // Lookup order is the environment variable, then appSettings, then CloudPackage alone
            // as the default.
            var licensesStr = this.sysEnv.GetEnvironmentVariable(LaasApprovedBaseLicenses) ?? ConfigurationManager.AppSettings[LaasApprovedBaseLicenses] ?? FormattableString.Invariant($"{(int)BaseLicense.Id.CloudPackage}");
            {
                // Entries are ';'-separated integers with blanks skipped, so "3;;7;" gives [3, 7].
                // A non-numeric entry makes int.Parse throw before the cache is set, so the next
                // call tries again.
                this.laasApprovedBaseLicensesCache = licensesStr.Split(';').Where(a => !string.IsNullOrWhiteSpace(a)).Select(a => int.Parse(a, CultureInfo.InvariantCulture)).ToList();
                LogUtilities.LogInfo($"{LaasApprovedBaseLicenses}: '{{0}}'", string.Join(",", licensesStr));
            }
            return this.laasApprovedBaseLicensesCache;
        }
    }
}
