using CalnoRa;

using System.Collections.Concurrent;
using System.ComponentModel.Composition;

namespace SimCentral.Server.FrontEnd.Licensing
{
    /// <summary>
    /// Manages static cache for Licensing code.
    /// </summary>
    [Export(typeof(ILicenseCachedStatusShared))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LicenseCachedStatusShared : ILicenseCachedStatusShared
    {
        /// <summary>
        /// new instance
        /// </summary>
        public LicenseCachedStatusShared()
        {
            // One instance is exported as Shared, so this dictionary is the status store that
            // every session reads and writes concurrently.
            Data = new ConcurrentDictionary<Lic.Id, LicStatusDataReg>();   // cross-thread safety
        }
        /// <summary>
        /// Property Data
        /// </summary>
        public ConcurrentDictionary<Lic.Id, LicStatusDataReg> Data { get; private set; }
        /// <summary>
        /// return a cached product instance status or a new one for further use.
        /// </summary>
        public LicStatusDataReg GetData(Lic.Id productId)
        {
            // The new LicStatusDataReg is built on every call even when the key exists. Only the
            // first one stored is returned, so all callers share one status object per product.
            return Data.GetOrAdd(productId, new LicStatusDataReg());
        }
    }
}
