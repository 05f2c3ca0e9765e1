/*
 * Tracks which simulation sessions use each licensed product and checks the product's license back
 * in once no session needs it. Each product's LicStatusDataReg maps session id to an active flag.
 * This class only adds or changes the entry for its own session, whose id comes from the cache
 * given to Initialize. A disposed session is removed from the map. A session released without
 * disposal is marked inactive and keeps its entry until every entry is inactive.
 */
namespace SimCentral.Server.FrontEnd.Licensing
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using CalnoRa;

    [Export(typeof(LicSessionRegistration))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LicSessionRegistration
    {
        [ImportingConstructor]
        public LicSessionRegistration(ILicInstanceRegistrationShared licInstanceRegistrationShared)
        {            
            this.licensingSubsystem = licInstanceRegistrationShared.LicensingSubsystem;
        }

        private LicSimSessionCache licSimSessionCache;
        private readonly ILicensingSubsystem licensingSubsystem;

        public void Initialize(LicSimSessionCache licSimSessionCache)
        {
            this.licSimSessionCache = licSimSessionCache;
        }

        /// <summary>
        /// A true ret registers the session. False releases it as not disposed, which leaves its
        /// entry marked inactive.
        /// </summary>
        public void HandleSessionRegistration(bool ret, Lic.Id productId, LicStatusDataReg data)
        {
            if (ret)
            {
                RegisterLicensedSession(data);
            }
            else
            {
                UnregisterLicensedSession(false, productId, data);
            }
        }

        public void RegisterLicensedSession(LicStatusDataReg data)
        {
            // A session already present, active or inactive, is left unchanged, so registering
            // again does not reactivate an inactive entry.
            if (data.RegisteredSessions.ContainsKey(this.licSimSessionCache.SimSessionId))
            {
                return;
            }

            data.RegisteredSessions.Add(this.licSimSessionCache.SimSessionId, true);
            LogUtilities.DiagLicensing.WriteLine("[{0}] Licensed session registered: {1}", this.licSimSessionCache.SimSessionId, this.licSimSessionCache.SimSessionId);

            // Session lists are logged only once two or more sessions are registered for the
            // product.
            if (data.RegisteredSessions.Count > 1)
            {
                this.ReportSessions(data);
            }
        }

        /// <summary>
        /// Unregister license session
        /// </summary>
        /// <param name="sessionDisposed"></param>
        /// <param name="productId"></param>
        /// <param name="statusDataReg"></param>
        public bool UnregisterLicensedSession(bool sessionDisposed, Lic.Id productId, LicStatusDataReg statusDataReg)
        {
            var didCheckIn = false;

            // A session that never registered for the product releases nothing and gets false.
            if (!statusDataReg.RegisteredSessions.ContainsKey(this.licSimSessionCache.SimSessionId))
            {
                return didCheckIn;
            }

            if (sessionDisposed)
            {
                statusDataReg.RegisteredSessions.Remove(this.licSimSessionCache.SimSessionId);
                LogUtilities.DiagLicensing.WriteLine("[{0}] Licensed session unregistered: {1}", this.licSimSessionCache.SimSessionId, this.licSimSessionCache.SimSessionId);

                // Check-in runs only when this was the last entry. The method then returns true
                // whatever CheckinLicense answered, and a false answer is only logged.
                if (statusDataReg.RegisteredSessions.Count <= 0)
                {
                    didCheckIn = this.licensingSubsystem.CheckinLicense(productId, statusDataReg);

                    if (!didCheckIn)
                    {
                        LogUtilities.LogInfo("[{0}] UnregisterLicensedSession: didCheckIn: {1}", this.licSimSessionCache.SimSessionId, didCheckIn);
                    }

                    didCheckIn = true;
                }
            }
            else
            {
                LogUtilities.DiagLicensing.WriteLine("[{0}] Licensed session unregistering: {1}", this.licSimSessionCache.SimSessionId, this.licSimSessionCache.SimSessionId);

                statusDataReg.RegisteredSessions[this.licSimSessionCache.SimSessionId] = false;

                // Example: with {7: true, 8: false}, session 7 releasing gives {7: false, 8:
                // false}. All entries are now inactive, so the map is cleared and the license
                // checked in.
                if (statusDataReg.RegisteredSessions.All(a => !a.Value))
                {
                    statusDataReg.RegisteredSessions.Clear();

                    didCheckIn = this.licensingSubsystem.CheckinLicense(productId, statusDataReg);

                    if (!didCheckIn)
                    {
                        LogUtilities.LogInfo("[{0}] UnregisterLicensedSession: didCheckIn: {1}", this.licSimSessionCache.SimSessionId, didCheckIn);
                    }

                    didCheckIn = true;
                }
            }

            // Both active and inactive session ids are logged after every release that reaches
            // here.
            this.ReportSessions(statusDataReg);

            return didCheckIn;
        }

        private void ReportSessions(LicStatusDataReg data)
        {
            LogUtilities.DiagLicensing.WriteLine(
                "[{0}] Current licensed sessions.  Active: {1}  Inactive: {2}",
                this.licSimSessionCache.SimSessionId,
                string.Join(",", data.RegisteredSessions.Where(a => a.Value).Select(a => a.Key)),
                string.Join(",", data.RegisteredSessions.Where(a => !a.Value).Select(a => a.Key)));
        }

    }
}
