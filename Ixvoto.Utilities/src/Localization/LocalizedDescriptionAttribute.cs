using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Ixvoto.Utilities.Localization
{
    /// <summary>
    /// Attribute class that provides a localized version of the <see cref="System.ComponentModel.DescriptionAttribute"/>
    /// This attribute allows the localized string to be held in a resources file rather
    /// than hard coded
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// This is created once per attribute instance and then reused for every Description
        /// lookup.
        /// </summary>
        private readonly ResourceManager resource;

        /// <summary>
        /// Gets or sets resource key
        /// </summary>
        public string ResourceKey { get; private set; }

        /// <summary>
        /// Gets or sets resource type
        /// </summary>
        public Type ResourceType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedDescriptionAttribute" /> class.
        /// </summary>
        /// <param name="resourceKey">the resource key</param>
        /// <param name="resourceType">the public instance of resource manager</param>
        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
        {
            ResourceKey = resourceKey;
            ResourceType = resourceType;
            this.resource = new ResourceManager(resourceType);
        }

        /// <summary>
        /// Gets the localized description based on the current culture
        /// </summary>
        public override string Description
        {
            get
            {
                // The lookup uses the UI culture at the moment of the call, so results follow
                // later culture changes.
                string description = this.resource.GetString(ResourceKey, CultureInfo.CurrentUICulture);
                // A missing or empty text shows as the key in double brackets, for example
                // "[[MyKey]]", so gaps are visible in the UI.
                return string.IsNullOrEmpty(description) ? string.Format(CultureInfo.InvariantCulture, "[[{0}]]", ResourceKey) : description;
            }
        }
    }
}
