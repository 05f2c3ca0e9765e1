/*
 * Collects a thread's name, managed id, background flag and apartment state into a labelled
 * comma-delimited string, and can write that string to the info log.
 */
using System.Collections.Generic;
using System.Threading;
using Ixvoto.Utilities.Logging;

namespace Ixvoto.Utilities
{
    public static class ThreadUtilities
    {
        public static string GetThreadInformation(string label, Thread thread)
        {
            // Values are stored as object, so the id, flag and apartment state are formatted later
            // by DictionaryUtilities.
            var dict = new Dictionary<string, object>
            {
                {"Name", thread.Name},
                {"ManagedThreadId", thread.ManagedThreadId},
                {"IsBackground", thread.IsBackground},
                {"GetApartmentState()", thread.GetApartmentState()}
            };

            return DictionaryUtilities.ToStringCommaDelimited(label, dict);
        }

        public static void LogThreadInformation(string label, Thread thread)
        {
            LogUtilities.LogInfo(GetThreadInformation(label, thread));
        }
    }
}
