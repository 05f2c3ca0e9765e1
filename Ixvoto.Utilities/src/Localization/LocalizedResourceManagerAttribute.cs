using System;

namespace Ixvoto.Utilities.Localization
{
    /// <summary>
    /// Attribute that can be used at the assembly level to track resource managers used for localized resources
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class LocalizedResourceManagerAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedResourceManagerAttribute" /> class
        /// </summary>
        /// <param name="resourceManagerClass">Type of class containing resource manager</param>
        public LocalizedResourceManagerAttribute(Type resourceManagerClass)
        {
            // The referenced type is expected to be an RESX-generated class with a static
            // resourceMan field, which ResourceManagerPatcher replaces.
            ResourceManagerClass = resourceManagerClass;
        }

        /// <summary>
        /// Gets the class containing the resource manager
        /// </summary>
        public Type ResourceManagerClass { get; private set; }
    }
}
