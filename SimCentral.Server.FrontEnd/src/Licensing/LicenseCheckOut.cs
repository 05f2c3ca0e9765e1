using Ixvoto.Utilities.Logging;
using CalnoRa;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using static Ixvoto.Utilities.Logging.LogUtilities;

namespace SimCentral.Server.FrontEnd.Licensing
{
    /// <summary>
    /// Used to check license in/out and control heart beat.
    /// </summary>
    [Export(typeof(LicenseCheckOut))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LicenseCheckOut
    {
        /// <summary>
        /// Default value for License Handle.
        /// </summary>
        public const int InvalidHandle = -1;

        /// <summary>
        /// Reference to thread safe cache
        /// </summary>
        private LicSimSessionCache licSimSessionCache;

        /// <summary>
        /// Due to scope of this feature, this class is able to do additional book-keeping as well.
        /// </summary>
        private LicHeartbeat licHeartbeat;

        /// <summary>
        /// Reference to SessionRegistration handler.
        /// </summary>
        private LicSessionRegistration licSessionRegistration;

        /// <summary>
        /// Access to static data cached across sim sessions.
        /// </summary>
        private readonly ILicenseCachedStatusShared licenseCachedStatusShared;

        private readonly ILicInstanceRegistrationShared licInstanceRegistrationShared;
        private readonly ILicensingSubsystem licensingSubsystem;

        /// <summary>
        /// 40 retries at 250 ms each means a session waits up to about 10 seconds for another
        /// session's check to finish.
        /// </summary>
        private int retries;
        private int delayMs;

        /// <summary>
        /// License instance handles.
        /// </summary>
        public int Handle { get; set; } = InvalidHandle;

        /// <summary>
        /// See <see cref="LicenseCheckOut"/>.
        /// </summary>
        /// <param name="licenseCachedStatusShared"></param>
        /// <param name="licInstanceRegistrationShared"></param>
        [ImportingConstructor]
        public LicenseCheckOut(ILicenseCachedStatusShared licenseCachedStatusShared,                              
                               ILicInstanceRegistrationShared licInstanceRegistrationShared)
        {            
            this.licenseCachedStatusShared = licenseCachedStatusShared;
            this.licInstanceRegistrationShared = licInstanceRegistrationShared;
            this.licensingSubsystem = licInstanceRegistrationShared.LicensingSubsystem;
            this.retries = 40;
            this.delayMs = 250;
        }

        /// <summary>
        /// Call to initialize with required dependencies.
        /// </summary>
        /// <param name="licSimSessionCache">See <see cref="LicSimSessionCache"/>.</param>
        public void Initialize(LicSimSessionCache licSimSessionCache,
                               LicHeartbeat licHeartbeat,
                               LicSessionRegistration licSessionRegistration)
        {
            this.licSimSessionCache = licSimSessionCache;
            this.licHeartbeat = licHeartbeat;
            this.licSessionRegistration = licSessionRegistration;
            
        }

        /// <summary>
        /// Sets the Retries and Delay values.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="delay"></param>
        public void SetRetryIterations(int value,int delay)
        {
            this.retries = value;
            this.delayMs = delay;
        }

        /// <summary>
        /// Performs a license check in (return to pool).
        /// </summary>
        /// <param name="productId">hasp product Id</param>
        /// <param name="userMessage">returned messages</param>
        /// <returns>true if license is checked in</returns>
        public bool CheckInLicense(Lic.Id productId, out string userMessage)
        {
            try {
                LicStatusDataReg statusReg = this.licenseCachedStatusShared.GetData(productId);
                // Check-in is allowed only for a product this process's shared status shows as
                // Licensed. Anything else throws.
                if (statusReg.ServerLicenseStatus != LicensingSubsystem.ServerLicensed.Licensed) {
                    throw new InvalidOperationException($"Cannot Check-in.  Licenses is not checked-out: '{productId}'");
                }

                bool checkedIn = this.licensingSubsystem.CheckinLicense(productId, statusReg);

                LogUtilities.DiagLicensing.WriteLine( "[{0}] [Product Id:{1}] License CheckIn response: {2}, {3}, didCheckIn: {4}",
                    this.licSimSessionCache.SimSessionId,
                    productId,
                    statusReg.ServerLicenseStatus,
                    statusReg.LicenseUserMessage,
                    checkedIn
                );

                userMessage = statusReg.LicenseUserMessage;
                // Registration is updated even when the check-in fails, so the failure reaches the
                // registration handler.
                this.licSessionRegistration.HandleSessionRegistration(checkedIn, productId, statusReg);

                return checkedIn;
            }
            catch (Exception ex) {
                LogError(ex);
                // The exception is logged and then rethrown unchanged to the caller.
                throw;
            }
        }
        /// <summary>
        /// Performs a license check out (use license from pool).
        /// </summary>
        /// <param name="productId">hasp product Id</param>
        /// <param name="userMessage">returned licenseUserMessage</param>
        /// <returns>licenseUserMessage</returns>
        public bool CheckOutLicense(Lic.Id productId, out string userMessage)
        {
            try
            {
                LicStatusDataReg statusReg = this.licenseCachedStatusShared.GetData(productId);
                bool checkedOut = this.CheckOutLicenseWithMsg(productId, statusReg, out userMessage);
                if (checkedOut)
                    this.licHeartbeat.CheckLicense(productId);                
                return checkedOut;
            }
            catch (Exception ex)
            {
                LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Performs a license check out (use license from pool).
        /// </summary>
        /// <param name="productId">hasp product Id</param>
        /// <param name="userMessage">License manager error msg.</param>
        /// <returns>True when the feature has been checked out.</returns>
        private bool CheckOutLicenseWithMsg(Lic.Id productId, LicStatusDataReg data, out string userMessage)
        {
            // A product already Licensed in the shared cache is reused without contacting the
            // server again.
            bool didCheckout =  (data.ServerLicenseStatus == LicensingSubsystem.ServerLicensed.Licensed)
                                || this.CheckOutLicenseReg(productId, data);

            // A blank message on success is replaced, so callers always receive text. A message
            // from the server is kept.
            if (didCheckout && string.IsNullOrEmpty(data.LicenseUserMessage))
            {
                data.LicenseUserMessage = "Licensing succeeded";                
            }
            userMessage = data.LicenseUserMessage;
            this.licSessionRegistration.HandleSessionRegistration(didCheckout, productId, data);
            return didCheckout;
        }

        /// <summary>
        /// Detects whether to wait for other sim session licensing check to finish, then calls code to do single-threaded check out.
        /// </summary>
        private bool CheckOutLicenseReg(Lic.Id productId, LicStatusDataReg data)
        {
            // A timeout returns false without changing the status, which leaves it
            // LicenseBeingChecked for the session still running.
            if (this.WaitForOtherSessionTimedOut(data))
                return false;

            // Another session either finished while this one waited or already holds a final
            // state, so its result is reused instead of starting a new check.
            if (data.ServerLicenseStatus != LicensingSubsystem.ServerLicensed.NotLicensed)
                return data.ServerLicenseStatus == LicensingSubsystem.ServerLicensed.Licensed;

            // Marking the status before any server call makes other sessions wait in
            // WaitForOtherSessionTimedOut. Testing and setting the status are not atomic.
            data.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.LicenseBeingChecked;
            
            try
            {
                // A handle is registered once per LicenseCheckOut instance and then reused for
                // later products.
                if (this.Handle == InvalidHandle)
                    this.Handle = licInstanceRegistrationShared.RegisterLicenseInstance(this.licSimSessionCache);

                bool didInit = this.licensingSubsystem.InitializeLicensing(data, this.GetAlternateLoadLibraries);
                
                this.ReportLicInitResult(data, didInit);
                if (!didInit)
                    return false;

                bool didCheckout = this.licensingSubsystem.CheckoutLicense(productId, data);

                LogUtilities.DiagLicensing.WriteLine( "[{0}] [Product Id:{1}] License CheckOut response: {2}, {3}, didCheckout: {4}",
                    this.licSimSessionCache.SimSessionId,
                    productId,
                    data.ServerLicenseStatus,
                    data.LicenseUserMessage,
                    didCheckout
                );
            }
            catch (Exception ex)
            {
                // Any exception moves the status off LicenseBeingChecked, so waiting sessions stop
                // waiting and do not retry a status stuck mid-check.
                data.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Unlicensed;

                LogUtilities.DiagLicensing.WriteLine(  "[{0}]  [Product Id:{1}] License CheckOut failure: {2}", 
                    this.licSimSessionCache.SimSessionId,
                    productId,
                    data.ServerLicenseStatus);
                LogUtilities.DiagLicensing.WriteLine(ex);
                throw;
            }

            // The result comes from the status the subsystem wrote, not from the didCheckout
            // value. When didInit is false, the status is left as the subsystem set it.
            return (data.ServerLicenseStatus == LicensingSubsystem.ServerLicensed.Licensed);
        }

        /// <summary>
        /// Log messages for license initialization.
        /// </summary>
        /// <param name="didInit"></param>
        private void ReportLicInitResult(LicStatusDataReg data, bool didInit)
        {
            // A repeat initialization is not logged, to keep one entry per real initialization.
            if (string.Equals(data.LicenseUserMessage,"Licensing already initialized",StringComparison.OrdinalIgnoreCase))
                return;

            string secMessage = string.Empty;
            if (data.ServerLicenseStatus != LicensingSubsystem.ServerLicensed.NotLicensed)
            {
                (string type, string secMessageStatic) = this.licensingSubsystem.GetSecurityType();
                if (string.IsNullOrEmpty(secMessageStatic))
                    secMessage = $"isLaaS: {this.licensingSubsystem.IsLaaS()}, wss_Security type: {type}";
            }

            LogUtilities.LogInfo("InitializeLicensing: didInit: '{0}', Msg: '{1}', secMessage: '{2}'", didInit, data.LicenseUserMessage ?? string.Empty, secMessage);
        }

        /// <summary>
        /// Tests for other sim session time-out and returns true if it timed out (does not assume successs).
        /// </summary>
        private bool WaitForOtherSessionTimedOut(LicStatusDataReg statusDataReg)
        {
            // Polls the shared status. With retries at zero there is no wait, and any current
            // LicenseBeingChecked state counts as timed out.
            for (int iTry = 0; statusDataReg.ServerLicenseStatus == LicensingSubsystem.ServerLicensed.LicenseBeingChecked && iTry < this.retries; iTry++)
                Thread.Sleep(this.delayMs);

            return statusDataReg.ServerLicenseStatus == LicensingSubsystem.ServerLicensed.LicenseBeingChecked;
        }

        /// <summary>
        /// Provides a mechanism to specify alternative libraries to load.
        /// </summary>
        /// <returns><see cref="IEnumerable{T}"/> of the alternative libraries to load.</returns>
        protected virtual IEnumerable<string> GetAlternateLoadLibraries()
        {
            // Subclasses may override this to provide extra libraries. The default is an empty
            // sequence.
            return Array.Empty<string>();
        }
    }
}
