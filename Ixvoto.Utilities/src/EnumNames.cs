namespace Ixvoto.Utilities
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// The name an enum value is declared under first. Enums that also carry other names for a
    /// value (the client's names, as aliases) leave <see cref="Enum.ToString()"/> free to return
    /// any of them; what is sent to the other side uses this name instead, so it does not change
    /// with the runtime.
    /// </summary>
    public static class EnumNames
    {
        private static readonly ConcurrentDictionary<Type, Tuple<object, string>[]> Declared = new ConcurrentDictionary<Type, Tuple<object, string>[]>();

        public static string ToDeclaredName<T>(this T value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var type = value.GetType();
            if (!type.IsEnum)
            {
                return value.ToString();
            }

            var fields = Declared.GetOrAdd(type, t => t.GetFields(BindingFlags.Public | BindingFlags.Static)
                .OrderBy(f => f.MetadataToken)
                .Select(f => Tuple.Create(f.GetValue(null), f.Name))
                .ToArray());
            var match = fields.FirstOrDefault(f => f.Item1.Equals(value));
            return match != null ? match.Item2 : value.ToString();
        }
    }
}
