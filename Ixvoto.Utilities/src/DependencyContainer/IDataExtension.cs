using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities.DependencyContainer
{
    /// <summary>
    /// Magical method of setting and getting object extensions
    /// </summary>
    /// <remarks>although simple enough to implement within your own class, for most cases, there is an extension method for dataextensions</remarks>
    public interface IDataExtension
    {
        /// <summary>
        /// Gets the extensions.
        /// </summary>
        IReadOnlyDictionary<Type, object> DataExtensions { get; }
        /// <summary>
        /// Lets extensions be looked up by name as well as by type.
        /// </summary>
        IReadOnlyDictionary<string, object> NamedDataExtensions { get; }

        /// <summary>
        /// Adds an extension.
        /// </summary>
        void AddExtension<T>(T dataExtension) where T : class;

        /// <summary>
        /// Get an extension with the specified type
        /// </summary>
        T GetExtension<T>() where T : class;
    }
}
