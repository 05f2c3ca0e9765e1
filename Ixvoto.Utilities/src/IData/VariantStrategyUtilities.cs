/*
 * Turns one error info, or a sequence of them, into JSON text whose items carry the declared name
 * of the error type and the tooltip. It builds anonymous objects and passes them to
 * JsonUtil.GetJsonString; a null argument yields an empty string.
 */
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Ixvoto.Utilities.IData
{
    /// <summary>
    /// Utility class containing useful functions for variant error handling
    /// </summary>
    public static class VariantStrategyUtilities
    {
        /// <returns>tooltip string provided by errorInfo</returns>
        public static string GetErrorDetails<T>(this IErrorInfo<T> errorInfo)
        {
            if (errorInfo == null)
            {
                return string.Empty;
            }

            var jsonUtil = new JsonUtil();
            var errorDetails = new
            {
                ErrorType = errorInfo.ErrorType.ToDeclaredName(),
                Tooltip = errorInfo.Tooltip
            };
            return jsonUtil.GetJsonString(errorDetails);
        }

        /// <returns>list of tooltip strings provided by all of the errorInfos</returns>
        public static string GetErrorDetails<T>(this IEnumerable<IErrorInfo<T>> errorInfos)
        {
            if (errorInfos == null)
            {
                return string.Empty;
            }

            var jsonUtil = new JsonUtil();
            // An empty list typed to the same anonymous shape (two string properties, same names,
            // same order), so the objects built in the loop can be added. An empty input still
            // serializes this empty list, and elements must not be null.
            var items = Enumerable.Empty<object>().Select(_ => (new { ErrorType = string.Empty, Tooltip = string.Empty })).ToList();
            foreach (var errorInfo in errorInfos)
            {
                var errorDetails = new
                {
                    ErrorType = errorInfo.ErrorType.ToDeclaredName(),
                    Tooltip = errorInfo.Tooltip
                };
                items.Add(errorDetails);
            }
            return jsonUtil.GetJsonString(items);
        }
    }
}
