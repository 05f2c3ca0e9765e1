namespace SimCentral.Client.Shared.Helpers
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Runs an action on each item of a sequence at once (the client's views fill their lists this
    /// way, e.g. a trend window's time units from its time variable's units).
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
