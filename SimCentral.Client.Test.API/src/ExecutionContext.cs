using System.Collections.Generic;

namespace SimCentral.Client.Test.API
{
    /// <summary>
    /// What the managers' calls report besides their results: the errors of the calls made.
    /// </summary>
    internal static class ExecutionContext
    {
        public static List<string> ErrorString { get; } = new List<string>();
    }
}
