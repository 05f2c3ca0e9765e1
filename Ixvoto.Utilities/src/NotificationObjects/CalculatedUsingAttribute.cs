/*
 * Marks a property or method as calculated from the named properties. It may be applied several
 * times, and NotificationObjectMapper reads it through IRelatedPropertiesAttribute to build its
 * calculated mappings.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Ixvoto.Utilities.NotificationObjects
{
    [MeansImplicitUse, CLSCompliant(false)]
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class CalculatedUsingAttribute : Attribute, IRelatedPropertiesAttribute
    {
        public IReadOnlyList<string> Properties { get; }

        public CalculatedUsingAttribute(params string[] properties)
        {
            Properties = properties;
        }
    }
}
