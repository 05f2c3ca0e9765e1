using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

using Microsoft.Win32.SafeHandles;

namespace Ixvoto.Utilities.Utilities
{
    /// <summary>
    /// Computes relative paths using backslash separators, comparing case-insensitively in ordinal
    /// order.
    /// </summary>
    public static class PathNetCore
    {
        /// <summary>
        /// Returns path expressed relative to the relativeTo directory; both inputs may be relative
        /// or absolute.
        /// </summary>
        public static string GetRelativePath(string relativeTo, string path)
        {
           return GetRelativePath(relativeTo, path, StringComparison);
        }

        private static string GetRelativePath(string relativeTo, string path, StringComparison comparisonType)
        {
            // An empty string is rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(relativeTo))
            {
                throw new ArgumentNullException(nameof(relativeTo));
            }

            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path));
            }

            // Both are resolved against the current directory and normalized first, so "." and
            // ".." segments and mixed separators do not distort the character-by-character
            // comparison below.
            relativeTo = Path.GetFullPath(relativeTo);
            path = Path.GetFullPath(path);

            // No chain of ".." can cross roots such as C:\ and D:\, so the full absolute path is
            // returned instead.
            if (!PathInternalNetCore.AreRootsEqual(relativeTo, path, comparisonType))
            {
                return path;
            }

            int commonLength = PathInternalNetCore.GetCommonPathLength(relativeTo, path, ignoreCase: comparisonType == StringComparison.OrdinalIgnoreCase);

            // If there is nothing in common they can't share the same root, return the "to" path as is.
            if (commonLength == 0)
            {
                return path;
            }

            // Trailing separators aren't significant for comparison
            int relativeToLength = relativeTo.Length;
            if (PathInternalNetCore.EndsInDirectorySeparator(relativeTo))
                relativeToLength--;

            bool pathEndsInSeparator = PathInternalNetCore.EndsInDirectorySeparator(path);
            int pathLength = path.Length;
            if (pathEndsInSeparator)
                pathLength--;

            // If we have effectively the same path, return "."
            if (relativeToLength == pathLength && commonLength >= relativeToLength) return ".";

            // We have the same root, we need to calculate the difference now using the
            // common Length and Segment count past the length.
            //
            // Some examples:
            //
            //  C:\Foo C:\Bar L3, S1 -> ..\Bar
            //  C:\Foo C:\Foo\Bar L6, S0 -> Bar
            //  C:\Foo\Bar C:\Bar\Bar L3, S2 -> ..\..\Bar\Bar
            //  C:\Foo\Foo C:\Foo\Bar L7, S1 -> ..\Bar

            var sb = new StringBuilder();
            // Add parent segments for segments past the common on the "from" path
            if (commonLength < relativeToLength)
            {
                sb.Append("..");

                // Starts past the common prefix: the ".." already added covers the first differing
                // segment, and each further separator adds one more. C:\Foo\Bar against C:\Bar\Bar
                // has common length 3, and the separator at index 6 adds the second "..".
                for (int i = commonLength + 1; i < relativeToLength; i++)
                {
                    if (PathInternalNetCore.IsDirectorySeparator(relativeTo[i]))
                    {
                        sb.Append(DirectorySeparatorChar);
                        sb.Append("..");
                    }
                }
            }
            else if (PathInternalNetCore.IsDirectorySeparator(path[commonLength]))
            {
                // No parent segments and we need to eat the initial separator
                //  (C:\Foo C:\Foo\Bar case)
                commonLength++;
            }

            // Now add the rest of the "to" path, adding back the trailing separator
            int differenceLength = pathLength - commonLength;
            // Keeps the trailing separator of path, so C:\Foo to C:\Foo\Bar\ gives Bar\.
            if (pathEndsInSeparator)
                differenceLength++;

            if (differenceLength > 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append(DirectorySeparatorChar);
                }

                sb.Append(path, commonLength, differenceLength);
            }

            return sb.ToString();
        }

        internal static readonly char DirectorySeparatorChar = '\\';
        internal static readonly char AltDirectorySeparatorChar = '/';
        internal static readonly char VolumeSeparatorChar = ':';
        internal static readonly char PathSeparator = ';';
        
        /// <summary>
        /// Every comparison in this class ignores case, e.g. C:\FOO and c:\foo are the same path.
        /// </summary>
        internal static StringComparison StringComparison => StringComparison.OrdinalIgnoreCase;
    }
}
