using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Ixvoto.Utilities.JsonConverters
{
    /// <summary>
    /// Provides a <see cref="JsonConverter"/> for <see cref="Stack{T}"/>, serializing and
    /// deserializing the stack as if it was a <see cref="List{T}"/>.
    /// </summary>
    public class StackConverter<TItem> : StackConverter<Stack<TItem>, TItem> { }

    /// <summary>
    /// Provides a <see cref="JsonConverter"/> for <see cref="Stack{T}"/>, serializing and
    /// deserializing the stack as if it was a <see cref="List{T}"/>.
    /// </summary>
    public class StackConverter<TStack, TItem> : JsonConverter<TStack> where TStack : Stack<TItem>, new()
    {
        /// <summary>
        /// Reads and converts the JSON to type <see cref="Stack{T}"/>.
        /// </summary>
        public override TStack Read(ref Utf8JsonReader reader, System.Type typeToConvert, JsonSerializerOptions options)
        {
            // The JSON array is read in top-first order, the same order Write produces.
            var interim = JsonSerializer.Deserialize<List<TItem>>(ref reader, options);
            if (interim == null)
            {
                // A JSON null gives a null stack.
                return default(TStack);
            }

            TStack output;
            if (typeToConvert == typeof(Stack<TItem>))
            {
                // For a plain Stack, the list count is used as the initial capacity. Derived stack
                // types use their parameterless constructor.
                output = (TStack)(object)new Stack<TItem>(interim.Count);
            }
            else
            {
                output = new TStack();
            }

            // Stacks are LIFO, better to add items in reverse order.
            for (var i = interim.Count - 1; i >= 0; i--)
            {
                output.Push(interim[i]);
            }

            return output;
        }

        /// <summary>
        /// Writes a specified value as JSON.
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        /// <param name="value">The value to convert to JSON.</param>
        /// <param name="options">An object that specifies serialization options to use.</param>
        public override void Write(Utf8JsonWriter writer, TStack value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            // Enumerating a Stack goes from top to bottom, so the first array element is the top
            // item.
            foreach (var item in value)
            {
                JsonSerializer.Serialize(writer, item, options);
            }

            writer.WriteEndArray();
        }
    }
}
