using System;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// </summary>
    /// <remarks>some hidden interfaces. chrome only</remarks>
    public interface ILoggerInternal
    {
        /// <summary>
        /// Gets the registry values.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <param name="keyName">Name of the key.</param>
        /// <returns></returns>
        Object GetRegistryValue(String keyPath, String keyName);
    }
}
