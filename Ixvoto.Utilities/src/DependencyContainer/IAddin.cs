using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Ixvoto.Utilities.DependencyContainer
{
    /// <summary>
    /// Interface for a class folder and assembly
    /// </summary>
    public interface IAddin
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        /// <remarks>is the name of the folder containing the assemblies</remarks>
        String Name { get; }

        /// <summary>
        /// Gets the assembly list.
        /// </summary>
        /// <value>
        /// The assemblies.
        /// </value>
        IReadOnlyCollection<Assembly> Assemblies { get; }

        /// <summary>
        /// Gets the enabled features.
        /// </summary>
        /// <value>
        /// The enabled features.
        /// </value>
        IEnumerable<String> EnabledFeatures { get; }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        JObject Configuration { get; }

        /// <summary>
        /// Gets the black listed parts.
        /// </summary>
        /// <value>
        /// The black listed parts.
        /// </value>
        IEnumerable<String> BlackListedParts { get; }
    }
}
