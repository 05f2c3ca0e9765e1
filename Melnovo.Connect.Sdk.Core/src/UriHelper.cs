/*
 * Builds request addresses in two forms: on Uri values through UriBuilder, and on plain strings by
 * splitting on '?', '&' and '='. Path segments are joined with exactly one slash between them
 * through CombineEnsureSingleSeperator. Query parameters are added, or replaced when a name
 * already exists. The string SetQueryParam overloads turn booleans into lowercase text and lists
 * into comma-joined text, then pass them to the four-argument version. Null or whitespace values
 * are skipped rather than written as empty parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Melnovo.Connect.Sdk.Core
{
    public static class UriHelper
    {
        /// <summary>
        /// Unlike the string overload, this performs no check on the segment before joining.
        /// </summary>
        public static Uri AppendPathSegment(this Uri uri, string segment)
        {
            return uri.CombineEnsureSingleSeperator(segment, '/');
        }

        public static Uri AppendPathSegments(this Uri uri, params string[] segments)
        {
            foreach (string segment in segments)
            {
                uri = uri.AppendPathSegment(segment);
            }
            return uri;
        }

        /// <summary>
        /// An empty path becomes "/", and a path without a final slash gains one. For example,
        /// "/api" becomes "/api/", while "/api/" is left as it is.
        /// </summary>
        public static Uri EnsureTrailingSeperator(this Uri uri)
        {
            UriBuilder builder = new UriBuilder(uri);

            if (builder.Path.Length == 0)
            {
                builder.Path = "/";
            }else if (builder.Path[builder.Path.Length - 1] != '/')
            {
                builder.Path += "/";
            }

            return builder.Uri;
        }

        public static Uri SetQueryParam(this Uri uri, string name, string value)
        {
            //Make sure we do not add a query param with an empty value
            if(string.IsNullOrWhiteSpace(value))
            {
                return uri;
            }

            UriBuilder builder = new UriBuilder(uri);
            // The value is always escaped. The name is inserted as given.
            var encodedValue = Uri.EscapeDataString(value.ToString(CultureInfo.InvariantCulture));
            // UriBuilder.Query carries the leading '?', so a length of 1 or less means there are
            // no pairs to merge. Substring(1) drops that '?' before splitting.
            if (builder.Query != null && builder.Query.Length > 1)
            {
                //Query parameters exist so we need to make sure there are no collisions
                var queryKeyValues = builder.Query.Substring(1).Split('&').Select(key => key.Split('=')).ToList();
                // Names are compared ignoring case, so setting "Page" replaces an existing "page".
                // The existing spelling of the name is kept.
                var queryParam = queryKeyValues.FirstOrDefault(x => x[0].Equals(name, StringComparison.InvariantCultureIgnoreCase));

                //Parameter does not already exist so add a new one
                if (queryParam == null)
                {
                    queryKeyValues.Add(new string[] { name, encodedValue });
                }
                else
                {
                    //Existing query parameter so overwrite it
                    queryParam[1] = encodedValue;
                }
                // Every pair is rejoined with '=' and '&'. Values already present are written back
                // as they were, without escaping them again.
                builder.Query = string.Join("&", queryKeyValues.Select(x => string.Join("=", x)));

            }
            else
            {
                //No existing query params so just set the query component
                builder.Query = name + "=" + encodedValue;
            }
            return builder.Uri;
        }

        //Path Methods
        public static string AppendPathSegment(this string path, string segment)
        {
            // A null or whitespace segment throws here, whereas the Uri overload accepts it.
            if(string.IsNullOrWhiteSpace(segment))
            {
                throw new ArgumentNullException(nameof(segment));
            }
            return path.CombineEnsureSingleSeperator(segment, '/');
        }

        public static string AppendPathSegments(this string path, params string[] segments)
        {
            foreach (string segment in segments)
            {
                path = path.AppendPathSegment(segment);
            }
            return path;
        }

        //Path Methods
        public static string CombinePathSegments(params string[] segments)
        {
            // Starting from an empty string means the first segment is returned untrimmed. For
            // example, ("api", "/v1/", "x") gives "api", then "api/v1/", then "api/v1/x".
            var result = string.Empty;
            foreach (string segment in segments)
            {
                result = result.AppendPathSegment(segment);
            }
            return result;
        }

        public static string SetQueryParam(this string path, string name, bool value)
        {
            // bool.ToString yields "True" or "False", which is lowercased to "true" or "false".
            return path.SetQueryParam(name, value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
        }

        public static string SetQueryParam(this string path, string name, bool? value)
        {
            // A null flag adds no parameter at all, rather than writing an empty or false value.
            if(!value.HasValue)
            {
                return path;
            }
            return path.SetQueryParam(name, value.Value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
        }

        public static string SetQueryParam(this string path, string name, string value)
        {
            return path.SetQueryParam(name, value, true);
        }

        public static string SetQueryParam(this string path, string name, IEnumerable<string> value)
        {
            // For example, ["a", "b"] becomes "a,b", and the comma is then escaped to "%2C". An
            // empty list joins to "", which the next overload skips.
            return path.SetQueryParam(name, string.Join(",", value));
        }


        /// <summary>
        /// Lowercases only the first character, and only when it is uppercase. For example,
        /// "PageSize" becomes "pageSize" and "A" becomes "a". Null, empty and already-lowercase
        /// input is returned unchanged.
        /// </summary>
        public static string ToQueryParamName(this string str)
        {
            return !string.IsNullOrEmpty(str) && char.IsUpper(str[0])
                ? str.Length == 1 ? char.ToLower(str[0], CultureInfo.InvariantCulture).ToString()
                : char.ToLower(str[0], CultureInfo.InvariantCulture) + str.Substring(1)
                : str;
        }

        public static string SetQueryParam(this string path, string name, string value, bool encode)
        {
            //Make sure we do not add a query param with an empty value
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                return path;
            }

            // With encode false, the value is inserted raw, so the caller must ensure it contains
            // no '&', '=' or '?'.
            var encodedValue = encode ? Uri.EscapeDataString(value.ToString(CultureInfo.InvariantCulture)) : value;
            var parts = path.Split('?');
            // For example, "items?page=2" with ("Page", "3") gives "items?page=3", and with ("q",
            // "a b") gives "items?page=2&q=a%20b".
            if (parts.Length > 1)
            {
                //Query parameters exist so we need to make sure there are no collisions
                var queryKeyValues = parts[1].Split('&').Select(key => key.Split('=')).ToList();
                var queryParam = queryKeyValues.FirstOrDefault(x => x[0].Equals(name, StringComparison.InvariantCultureIgnoreCase));

                //Parameter does not already exist so add a new one
                if (queryParam == null)
                {
                    queryKeyValues.Add(new string[] { name, encodedValue });
                }
                else
                {
                    //Existing query parameter so overwrite it
                    queryParam[1] = encodedValue;
                }
                path = parts[0] + "?" + string.Join("&", queryKeyValues.Select(x => string.Join("=", x)));
            }
            else
            {
                //No existing query params so just set the query component
                path = path + "?" + name + "=" + encodedValue;
            }
            return path;
        }

        private static string CombineEnsureSingleSeperator(this string path, string segment, char seperator)
        {
            // A null or whitespace path yields the segment untouched. This is what lets
            // CombinePathSegments start from an empty string.
            if (string.IsNullOrWhiteSpace(path))
            {
                return segment;
            }
            // Every trailing separator on the path and every leading one on the segment are
            // trimmed before exactly one is inserted. For example, "/api//" and "//v1" give
            // "/api/v1".
            path = path.TrimEnd(seperator) + seperator.ToString() + segment.TrimStart(seperator);
            return path;
        }

        private static Uri CombineEnsureSingleSeperator(this Uri uri, string segment, char seperator)
        {
            UriBuilder builder = new UriBuilder(uri);
            // Only the path component is rewritten. UriBuilder keeps the scheme, host, port, query
            // and fragment of the original Uri.
            builder.Path = builder.Path.CombineEnsureSingleSeperator(segment, seperator);
            return builder.Uri;
        }
    }
}
