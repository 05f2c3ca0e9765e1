using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Ixvoto.Utilities.JsonConverters
{
    /// <summary>
    /// Provides a factory for a <see cref="StackConverter{TItem}"/>.
    /// </summary>
    public class StackConverterFactory : JsonConverterFactory
    {
        /// <summary>
        /// When overridden in a derived class, determines whether the converter instance can convert the specified object type.
        /// </summary>
        public override bool CanConvert(Type typeToConvert)
        {
            // Matches Stack<T> and any type that derives from it.
            return GetStackItemType(typeToConvert) != null;
        }

        /// <summary>
        /// Creates a new <see cref="StackConverter{TStack, TItem}" /> for the provided stack type.
        /// </summary>
        public override JsonConverter CreateConverter(Type typeToConvert, System.Text.Json.JsonSerializerOptions options)
        {
            var itemType = GetStackItemType(typeToConvert);
            // typeToConvert is passed as TStack, so derived stacks are rebuilt as their own type.
            // They must have a parameterless constructor.
            return (JsonConverter)Activator.CreateInstance(
                typeof(StackConverter<,>).MakeGenericType(typeToConvert, itemType));
        }

        /// <summary>
        /// Returns null if the type is not stack
        /// </summary>
        private static Type GetStackItemType(Type type)
        {
            // Walks up the base types until a closed Stack<> is found, or null is reached at
            // object.
            while (type != null)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Stack<>))
                {
                    return type.GetGenericArguments()[0];
                }

                type = type.BaseType;
            }

            return null;
        }
    }
}
