/*
 * Process-wide registry that picks the licensing subsystem and tracks the simulation sessions that
 * hold licenses. Whichever subsystem is chosen, the real one or the fake test server, is wrapped
 * in the shared filter and exposed as LicensingSubsystem for other licensing parts to take. Each
 * session receives an integer handle from RegisterLicenseInstance, and licensing is uninitialized
 * once the registry becomes empty on unregistration.
 */
namespace SimCentral.Server.FrontEnd.Licensing
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.ApplicationServices;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using CalnoRa;

    [Export(typeof(ILicInstanceRegistrationShared))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LicInstanceRegistrationShared : ILicInstanceRegistrationShared, ILicInstanceRegistrationSharedForTest
    {
        public ILicensingSubsystem LicensingSubsystem { get; set; }      

        public Dictionary<int, LicSimSessionCache>  LicSimSessionCacheList { get; } = new Dictionary<int, LicSimSessionCache>();

        /// <summary>
        /// Incremented before use, so the first handle issued is 1001 and each later one is larger.
        /// </summary>
        private int nextHandle = 1000;

        /// <summary>
        /// Takes the subsystem directly. Unlike the importing constructor, it sets no Logger.
        /// </summary>
        public LicInstanceRegistrationShared(
            ILicensingSubsystem licensingSubsystem,
            LicensingSubsystemFilterShared licensingSubsystemFilterShared)
        {
            licensingSubsystemFilterShared.SetImplementation(licensingSubsystem);
            this.LicensingSubsystem = licensingSubsystemFilterShared;
        }

        [ImportingConstructor]
        public LicInstanceRegistrationShared(
            Lazy<ILicensingSubsystem> licensingSubsystem, 
            Lazy<IFakeLicensingSubsystem> fakeLicensingSubsystem,
            LicensingSubsystemFilterShared licensingSubsystemFilterShared)
        {
            // The mere presence of the TestLicenseServer appSetting selects the fake server. Only
            // the chosen Lazy is evaluated, so the other implementation is not constructed here.
            var testLicenseServer = ConfigurationManager.AppSettings["TestLicenseServer"];            
            if (testLicenseServer == null)
            {
                licensingSubsystemFilterShared.SetImplementation(licensingSubsystem.Value);
                this.LicensingSubsystem = licensingSubsystemFilterShared;
            }
            else
            {
                var fakeLicensing = fakeLicensingSubsystem.Value;
                fakeLicensing.ConfigureServer(ParseTestLicenseServerCfg(testLicenseServer));               
                licensingSubsystemFilterShared.SetImplementation(fakeLicensing);
                this.LicensingSubsystem = licensingSubsystemFilterShared;
            }

            // Subsystem log text is routed to the licensing diagnostic channel.
            this.LicensingSubsystem.Logger = s => LogUtilities.DiagLicensing.WriteLine("{0}", s);
        }

        internal static Dictionary<Lic.Id, int> ParseTestLicenseServerCfg(string testLicenseServerCfg)
        {
            // Each entry is a numeric Lic.Id, and repeated ids are counted: "5;5;9" yields {5: 2,
            // 9: 1}.
            var licGroup =
            testLicenseServerCfg
                .Split(';')
                .Where(a => !string.IsNullOrWhiteSpace(a))
                .Select(a => (Lic.Id)int.Parse(a, CultureInfo.InvariantCulture))
                .Aggregate(new Dictionary<Lic.Id, int>(), (a, id) => { a[id] = a.ContainsKey(id) ? a[id] + 1 : 1; return a; });
            return licGroup;
        }

        /// <summary>
        /// Check if base license already checked out
        /// </summary>
        /// <returns></returns>
        public bool IsBaseLicenseCheckedOut()
        {
            // True as soon as any registered session's cache has a non-null LicCacheBase.
            return LicSimSessionCacheList.Values.Any(licSimSessionCache => licSimSessionCache.LicCacheBase != null);
        }

        /// <summary>
        /// Register license instance
        /// </summary>
        /// <param name="licSimSessionCache"></param>
        /// <returns></returns>
        public int RegisterLicenseInstance(LicSimSessionCache licSimSessionCache)
        {
            this.nextHandle++;
            LicSimSessionCacheList.Add(this.nextHandle, licSimSessionCache);
            return this.nextHandle;
        }

        /// <summary>
        /// Unregister license instance
        /// </summary>
        public void UnregisterLicenseInstance(int handle)
        {
            // Removing an unknown handle does nothing, but if the registry is empty afterwards,
            // licensing is still uninitialized.
            LicSimSessionCacheList.Remove(handle);        
            if (LicSimSessionCacheList.Count == 0)
            {
                LicensingSubsystem.UninitializeLicensing();
            }
        }       
    }
}
