/*
 * Marks a property or method as depending on the named properties. It may repeat, and
 * NotificationObjectMapper's GetPropertiesMapping and GetMethodsMapping read it to build
 * dependency maps.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Ixvoto.Utilities.NotificationObjects
{
    [MeansImplicitUse, CLSCompliant(false)]
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class DependsOnAttribute : Attribute, IRelatedPropertiesAttribute
    {
        public IReadOnlyList<string> Properties { get; }

        public DependsOnAttribute(params string[] properties)
        {
            Properties = properties;
        }
    }
}
