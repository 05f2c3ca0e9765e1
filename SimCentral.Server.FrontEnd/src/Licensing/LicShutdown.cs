/*
 * Releases a session's licenses when its instance shuts down and drops its registration handle.
 * For each product in the shared cached status, session unregistration decides whether the license
 * was checked in, and only then is that product's cached status removed. Initialize must supply
 * the session cache, checkout and registration objects before Close is called.
 */
namespace SimCentral.Server.FrontEnd.Licensing
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using SimCentral.Server.ApplicationServices;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    [Export(typeof(LicShutdown))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LicShutdown
    {
        [ImportingConstructor]
        public LicShutdown(
            ILicInstanceRegistrationShared licInstanceRegistrationShared,
            ILicenseCachedStatusShared licenseCachedStatusShared,
            LicInfoShared licInfoShared)
        {
            this.licInstanceRegistrationShared = licInstanceRegistrationShared;
            this.licenseCachedStatusShared = licenseCachedStatusShared;
            this.licInfoShared = licInfoShared;
        }

        private LicSimSessionCache licSimSessionCache;
        private LicenseCheckOut licenseCheckOut;
        private LicSessionRegistration licSessionRegistration;

        private readonly ILicInstanceRegistrationShared licInstanceRegistrationShared;
        private readonly ILicenseCachedStatusShared licenseCachedStatusShared;
        private readonly LicInfoShared licInfoShared;

        public void Initialize(LicSimSessionCache licSimSessionCache,
                        LicenseCheckOut    licenseCheckOut,
                        LicSessionRegistration licSessionRegistration)
        {
            this.licSimSessionCache = licSimSessionCache;
            this.licenseCheckOut = licenseCheckOut;
            this.licSessionRegistration = licSessionRegistration;
        }

        /// <summary>
        /// Check licenses in on instance shutdown
        /// </summary>
        public bool Close(bool sessionDisposed)
        {
            var didCheckIn = false;

            // Keys are copied first so entries can be removed during the loop. TryGetValue skips
            // any product whose entry is gone by the time it is reached.
            foreach (var productId in this.licenseCachedStatusShared.Data.Keys.ToArray())
            {
                if (!this.licenseCachedStatusShared.Data.TryGetValue(productId, out var licStatus))
                {
                    continue;
                }

                // sessionDisposed decides whether UnregisterLicensedSession removes this session's
                // entry or only marks it inactive.
                didCheckIn = this.licSessionRegistration.UnregisterLicensedSession(sessionDisposed, productId, licStatus);

                if (didCheckIn)
                {
                    // remove license cache
                    this.licenseCachedStatusShared.Data.TryRemove(productId, out var removed);
                }
            }

            // remove handle            
            if (this.licenseCheckOut.Handle != -1)
            {
                this.licInstanceRegistrationShared.UnregisterLicenseInstance(this.licenseCheckOut.Handle);
            }

            this.licenseCheckOut.Handle = -1;

            return didCheckIn;
        }
    }
}
