using System;
using System.Globalization;
using System.Linq.Expressions;
using Ixvoto.Utilities.Logging;

namespace Ixvoto.Utilities
{
    public static class DiagnosticUtilities
    {
        /// <summary>
        /// The name of the variable or member read by the expression: () => expected gives
        /// "expected".
        /// </summary>
        public static string GetVariableName<T>(Expression<Func<T>> expression)
        {
            return expression.Body is MemberExpression member ? member.Member.Name : expression.Body.ToString();
        }

        public static void LogConstruction(Type type)
        {
            LogUtilities.LogDebug("Constructed " + type.FullName);
        }

        /// <summary>
        /// Logs a construction with the number of live instances of the type.
        /// </summary>
        public static void LogConstruction(Type type, int instanceCount)
        {
            LogUtilities.LogDebug(string.Format(CultureInfo.InvariantCulture, "Constructed {0} ({1} live)", type.FullName, instanceCount));
        }

        public static void LogCompressionDetailsStart(string operation, string item, string process, string state)
        {
            LogUtilities.LogInfo("{0} {1}: {2} {3}", operation, item, process, state);
        }

        /// <summary>
        /// Logs both sizes and the ratio of the second to the first.
        /// </summary>
        public static void LogCompressionDetailsEnd(string operation, string item, string process, string state, long sizeBefore, long sizeAfter)
        {
            var ratio = sizeBefore == 0 ? 0.0 : (double)sizeAfter / sizeBefore;
            LogUtilities.LogInfo(string.Format(CultureInfo.InvariantCulture, "{0} {1}: {2} {3}, {4:N0} -> {5:N0} bytes (ratio {6:0.000})",
                operation, item, process, state, sizeBefore, sizeAfter, ratio));
        }
    }
}
