using System;

namespace Ixvoto.Utilities
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Whether the object is of the type (or derives from or implements it).
        /// </summary>
        public static bool IsKindOf(this object value, Type type)
        {
            return value != null && type.IsInstanceOfType(value);
        }

        /// <summary>
        /// Asserts that the object is there.
        /// </summary>
        public static void IsNotNull(this object value)
        {
            AssertUtilities.IsNotNull(value);
        }
    }
}
