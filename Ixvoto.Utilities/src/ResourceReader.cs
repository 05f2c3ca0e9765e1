/*
 * Reads a static property, public or not, by name from a type and casts its value to T.
 */
using System;
using System.Reflection;

namespace Ixvoto.Utilities
{
    public static class ResourceReader
    {
        public static T? Read<T>(Type resourceType, string resourceName)
        {
            // A null type or name, or a missing property, yields default(T) instead of an
            // exception; a value of the wrong type still makes the cast throw.
            if (resourceType is not null && resourceName is not null)
            {
                var prop = resourceType.GetProperty(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (prop != null)
                {
                    return (T)prop.GetValue(null, null);
                }
                else
                {
                    return default(T);
                }
            }
            return default(T);
        }
    }
}
