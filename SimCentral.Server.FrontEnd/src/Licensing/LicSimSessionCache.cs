using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Linq;
using CalnoRa;

namespace SimCentral.Server.FrontEnd.Licensing
{
    /// <summary>
    /// How a feature licence is available to a session.
    /// </summary>
    public enum LicensesAvailableStatus
    {
        NotAvailable = 0,
        AvailableThroughBundle,
        LicenseCheckedOut,
        LicenseUnavailable,
    }

    /// <summary>
    /// One session's licensing state: its id, the base licence result and the availability of each product
    /// (every <see cref="Lic.Id"/> starts <see cref="LicensesAvailableStatus.NotAvailable"/>).
    /// </summary>
    [Export(typeof(LicSimSessionCache))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LicSimSessionCache
    {
        public int SimSessionId { get; set; }

        public bool? LicCacheBase { get; set; }

        public ConcurrentDictionary<Lic.Id, LicensesAvailableStatus> LicensesAvailable { get; } =
            new ConcurrentDictionary<Lic.Id, LicensesAvailableStatus>(
                Enum.GetValues(typeof(Lic.Id)).Cast<Lic.Id>().Distinct().ToDictionary(id => id, id => LicensesAvailableStatus.NotAvailable));
    }

    /// <summary>
    /// Throttles the heartbeat: a product is checked again only once <see cref="Interval"/> has passed since its last
    /// check in this session.
    /// </summary>
    [Export(typeof(LicThreshold))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LicThreshold
    {
        private readonly ConcurrentDictionary<Lic.Id, DateTime> lastChecks = new ConcurrentDictionary<Lic.Id, DateTime>();

        public TimeSpan Interval { get; set; } = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Returns true (and records the time) when the product is due for a check.
        /// </summary>
        public bool SetCacheTime(Lic.Id productId)
        {
            var now = DateTime.UtcNow;
            if (this.lastChecks.TryGetValue(productId, out var last) && now - last < this.Interval)
            {
                return false;
            }

            this.lastChecks[productId] = now;
            return true;
        }
    }

    /// <summary>
    /// Remembers a product found unavailable, so that throttled feature checks within <see cref="Interval"/> answer
    /// with the same message instead of asking the licence server again.
    /// </summary>
    [Export(typeof(LicUnavailCache))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LicUnavailCache
    {
        private readonly ConcurrentDictionary<Lic.Id, (DateTime time, string message)> unavailable =
            new ConcurrentDictionary<Lic.Id, (DateTime time, string message)>();

        public TimeSpan Interval { get; set; } = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Runs <paramref name="check"/> (empty result: licensed, else the failure message) unless a failure of the
        /// product is cached, and returns its result.
        /// </summary>
        public string UnavailCacheProcessing(Lic.Id productId, Func<string> check)
        {
            if (this.unavailable.TryGetValue(productId, out var cached) && DateTime.UtcNow - cached.time < this.Interval)
            {
                return cached.message;
            }

            var result = check();
            if (string.IsNullOrEmpty(result))
            {
                this.unavailable.TryRemove(productId, out _);
            }
            else
            {
                this.unavailable[productId] = (DateTime.UtcNow, result);
            }

            return result;
        }
    }
}
