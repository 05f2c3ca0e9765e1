namespace Ixvoto.Utilities
{
    /// <summary>
    /// Shared by settings and counters so that both expose the same on/off switch.
    /// </summary>
    public interface IZaldeLinPerfCounterSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether [enable counters].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable counters]; otherwise, <c>false</c>.
        /// </value>
        bool EnableCounters { get; set; }
    }
}
