/*
 * Marker attribute carrying no data, allowed only on classes.
 */
using System;

namespace Ixvoto.Utilities.Utilities
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ProjectDirectoryAccessorAttribute : Attribute
    {
        public ProjectDirectoryAccessorAttribute() : base()
        {}
    }
}
