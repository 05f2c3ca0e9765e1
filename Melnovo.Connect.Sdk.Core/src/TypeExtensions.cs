/*
 * Reflection helpers that tell whether a type can hold null and whether it is a Nullable wrapper
 * around an enum.
 */
using System;
using System.Reflection;

namespace Melnovo.Connect.Sdk.Core
{
    /// <summary>
    /// Adds more informative information for the Enum type.
    /// </summary>
    public static class TypeExtensions
    {
        public static bool IsNullable(this Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // True for every reference type and for Nullable<T>. False for plain structs and plain
            // enums.
            return !type.IsValueType || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>));
        }

        public static bool IsNullableEnum(this Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            // The IsValueType check rules out reference types, so only Nullable<T> reaches
            // GetUnderlyingType, which returns null for other types.
            return type.IsNullable() && type.GetTypeInfo().IsValueType && Nullable.GetUnderlyingType(type).GetTypeInfo().IsEnum;
        }
    }
}
