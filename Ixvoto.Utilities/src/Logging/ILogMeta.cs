using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// </summary>
    /// <remarks>
    /// Everything is run thru the json formatter, which should also take care about escaping weird things
    /// </remarks>
    public interface ILogMeta
    {
        /// <summary>
        /// Determines whether [has tag] [the specified tag].
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns></returns>
        bool HasTag(String tag);

        /// <summary>
        /// Tags collection
        /// </summary>
        IEnumerable<String> Tags { get; }

        /// <summary>
        /// Gets when when was created.
        /// </summary>
        DateTime Created { get; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <remarks>logger implementation will deal with what to do with an exception, and pass it down as a string here</remarks>
        String Message { get; }

        /// <summary>
        /// Gets a value indicating whether [bypass trace].
        /// </summary>
        /// <value>
        /// <c>true</c> if [bypass trace]; otherwise, <c>false</c>.
        /// </value>
        bool BypassTrace { get; }
    }
}
