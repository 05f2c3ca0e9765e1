using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using static CalnoRa.Lic;

// ReSharper disable once CheckNamespace 
namespace SimCentral.Server.FrontEnd.Licensing
{
    // Exported for LicInstanceRegistrationShared, which takes it only when the TestLicenseServer setting is present.
    [System.ComponentModel.Composition.Export(typeof(IFakeLicensingSubsystem))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class FakeLicensingSubsystem : IFakeLicensingSubsystem, ILicensingSubsystem
    {
        #region Additional state variables

        /// <summary>
        /// Call number data
        /// </summary>
        private readonly Dictionary<string, int> methodCallCounter = new Dictionary<string, int>();

        /// <summary>
        /// Flag variable to denote LicensingSubsystem Initialization
        /// </summary>
        private bool isInitialized;

        #region Configurable Variables

        /// <summary>
        /// Maximum allowed seats for the product
        /// </summary>
        private Dictionary<Id, int> limit;

        /// <summary>
        /// Available seats for the product 
        /// </summary>
        private Dictionary<Id, int> store;
        
        /// <summary>
        /// Configurable Behaviours
        /// </summary>
        private bool licensingInformationNotFound;
        private bool licensingInitializationFailed;
        private bool licenseDllNotFound;
        private bool securityHandshakeError;
        private bool licenseExpired;
        private bool isLaaS;
        #endregion //Configurable Variables

        #endregion //Additional state variables
        
        /// <summary>
        /// Starts with an empty store and every failure flag off; the protected constructor leaves
        /// CreateInstance as the way in from outside the type.
        /// </summary>
        protected FakeLicensingSubsystem()
        {
            ConfigureServer(new Dictionary<Id, int>(),
                false,
                false,
                false,
                false,
                false,
                false);
        }
        public static ILicensingSubsystem CreateInstance()
        {
            return new FakeLicensingSubsystem();
        }

        public void ConfigureServer(
            Dictionary<Id, int> licenseStore = null,
            bool licensingInformationNotFound = false,
            bool licensingInitializationFailed = false,
            bool licenseDllNotFound = false,
            bool securityHandshakeError = false,
            bool licenseExpired = false,
            bool isLaaS = false)
        {
            // A null store keeps the current seats and checks and only changes the flags; a
            // non-null store is copied twice, so limit and store stay independent of the caller
            // and of each other, and recorded checks are cleared.
            if (licenseStore != null)
            {
                limit = licenseStore.ToDictionary(a => a.Key, a => a.Value);
                store = limit.ToDictionary(a => a.Key, a => a.Value);
                Checks = new List<Id>();
            }

            this.licensingInformationNotFound = licensingInformationNotFound;
            this.licensingInitializationFailed = licensingInitializationFailed;
            this.licenseDllNotFound = licenseDllNotFound;
            this.securityHandshakeError = securityHandshakeError;
            this.licenseExpired = licenseExpired;
            this.isLaaS = isLaaS;
        }
        
        /// <summary>
        /// Resets both limit and available seats, so any checkouts in progress for that product are
        /// forgotten.
        /// </summary>
        public void InstallLicense(Id productIds, int seats)
        {
            limit[productIds] = seats;
            store[productIds] = seats;
        }
                
        /// <summary>
        /// This method fakes the initialization of the licensing subsystem
        /// </summary>
        public virtual bool InitializeLicensing(LicStatusData status, Func<IEnumerable<string>> getAlternateLoadLibraries)
        {
            // A repeat call succeeds without re-reading the failure flags, so flags changed after
            // the first successful call have no effect until UninitializeLicensing.
            if (isInitialized)
            {
                status.LicenseUserMessage = "Licensing already initialized";
                return true;
            }

            // Only the first failure flag that is set is reported, in this order.
            if (licensingInformationNotFound)
            {
                status.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Unlicensed;
                status.LicenseUserMessage = "Licensing information not found";
                return false;
            }

            if (licensingInitializationFailed)
            {
                status.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Unlicensed;
                status.LicenseUserMessage = "Licensing initialization failed - License unavailable.\n" +
                                            "Please contact your Administrator. - Cannot load library \n";
                return false;
            }

            if (licenseDllNotFound)
            {
                status.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Unlicensed;
                status.LicenseUserMessage = "Licensing dll not found";
                return false;
            }

            status.LicenseUserMessage = "Licensing initialized";
            isInitialized = true;
            return true;
        }

        /// <summary>
        /// This method fakes the uninitialization of the licensing subsystem
        /// </summary>
        public virtual void UninitializeLicensing()
        {
            isInitialized = false;
        }

        /// <summary>
        /// This method fakes a license checkout
        /// </summary>
        /// <param name="productId">productId</param>
        /// <param name="data">licensingInformation</param>
        /// <returns>
        /// true, if a license can be obtained
        /// false, otherwise
        /// </returns>
        public virtual bool CheckoutLicense(Id productId, LicStatusData data)
        {
            // The expiry date is cleared before anything else, so it is empty after every
            // checkout, failed or not.
            LicenseExpiryDate = string.Empty;

            // The call is counted before any failure check, so failed checkouts count too.
            CountMethodCalls();
            // Handshake and expiry failures are checked before seats, so they win even when seats
            // are free.
            if (securityHandshakeError)
            {
                data.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Unlicensed;
                data.LicenseUserMessage = "License unavailable.\n" +
                                            "Please contact your Administrator. - " +
                                            "Bad encryption handshake with vendor daemon. (-33,376)";
                return false;
            }

            if (licenseExpired)
            {
                data.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Unlicensed;
                data.LicenseUserMessage = "License unavailable.\n" +
                                            "Please contact your Administrator. - " +
                                            "Feature has expired. (-10,147)";
                return false;
            }

            int count = GetAvailableSeatCount(productId);
            // The message tells a used-up product (limit above 0) from one that was never
            // installed (limit 0).
            if (count == 0)
            {
                data.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Unlicensed;
                data.LicenseUserMessage = GetLimitSeatCount(productId) > 0 ? 
                    "License unavailable.\n" +
                    "Please contact your Administrator. - Licensed number of users already reached. (-4,132)" :
                    "License unavailable.\n" +
                    "Please contact your Administrator. - License server system does not support this feature. (-18,147)";
                return false;
            }

            // Example: a limit of 3 with 3 free seats leaves 2 after this checkout.
            count--;
            store[productId] = count;
            data.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Licensed;
            data.LicenseUserMessage = "Licensing succeeded";
            return true;
        }

        /// <summary>
        /// This method return the number of times the specified method was called
        /// </summary>
        /// <param name="methodName">method name</param>
        /// <returns>
        /// number representing the number of times the method was called
        /// 0 if the method was never called
        /// </returns>
        public int GetMethodCallCount(string methodName)
        {
            // A query for an unseen name also stores a zero entry for it.
            if (!methodCallCounter.TryGetValue(methodName, out int count))
            {
                methodCallCounter[methodName] = count = 0;
            }
            
            return count;
        }

        /// <summary>
        /// This method counts the number of times a method is called
        /// </summary>
        /// <param name="memberName">obtain the method name</param>
        private void CountMethodCalls([CallerMemberName] string memberName = "")
        {
            // Ensures the entry exists so the += below cannot throw on a first call.
            GetMethodCallCount(memberName);
            methodCallCounter[memberName] += 1;
        }

        /// <summary>
        /// This method fakes the checkin of a license
        /// </summary>
        /// <param name="productId">productId</param>
        /// <param name="data">licensingInformation</param>
        /// <returns>
        /// true, if the license checkin was successful
        /// false, otherwise
        /// </returns>
        public virtual bool CheckinLicense(Id productId, LicStatusData data)
        {
            int limitSeatCount = GetLimitSeatCount(productId);
            int availableSeatCount = GetAvailableSeatCount(productId);

            // Nothing is checked out, so checkin fails; this also covers unknown products, where
            // both counts are 0.
            if (availableSeatCount == limitSeatCount)
            {
                return false;
            }

            availableSeatCount++;
            store[productId] = availableSeatCount;
            // After a successful checkin the status is set to Unlicensed.
            data.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Unlicensed;
            return true;
        }

        public virtual bool CheckLicense(Id productId, LicStatusData data)
        {
            // Every check is recorded and always passes; Checks is null until a non-null store has
            // been configured.
            Checks.Add(productId);
            return true;
        }

        #region Properties

        /// <summary>
        /// Returns the license expiry date
        /// </summary>
        public string LicenseExpiryDate { get; private set; }

        public Action<string> Logger { get; set; }

        /// <summary>
        /// Returns the license checks made by the server
        /// </summary>
        public IList<Id> Checks { get; set; }
        #endregion //Properties
        
        /// <summary>
        /// This method returns the license count for the specified product
        /// </summary>
        /// <param name="productId">productId</param>
        /// <returns>
        /// positive number (&gt;= 1) representing the license seats configured on the server for the product
        /// 0 if the product is not licensed subjected to a seat count
        /// </returns>
        public int GetLimitSeatCount(Id productId)
        {
            // Unknown products report 0 seats instead of throwing.
            if (!limit.TryGetValue(productId, out int seats))
            {
                seats = 0;
            }

            return seats;
        }

        /// <summary>
        /// This method returns the available license count for the specified product
        /// </summary>
        /// <param name="productId">productId</param>
        /// <returns>
        /// positive number (&gt;= 1) representing the available license seats on the server for the product
        /// 0 if the product is not licensed subjected to a seat count or all seats are checked out
        /// </returns>
        public int GetAvailableSeatCount(Id productId)
        {
            if (!store.TryGetValue(productId, out int seats))
            {
                seats = 0;
            }

            return seats;
        }
        public bool IsLaaS()
        {
            return isLaaS;
        }
        public (string securityType, string err) GetSecurityType()
        {
            return ("fake", string.Empty);
        }

        /// <summary>
        /// Returns the live store, so later checkouts show up in it.
        /// </summary>
        public IReadOnlyDictionary<Id, int> GetStore()
        {
            return store;
        }
    }
}
