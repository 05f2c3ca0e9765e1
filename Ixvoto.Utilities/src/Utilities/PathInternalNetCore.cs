/*
 * Path helpers that split a path into root and rest and compare two paths. The root has three
 * forms: a drive ("C:" or "C:\"), a double separator, or a single leading separator. AreRootsEqual
 * needs both the same root length and the same root text. GetCommonPathLength measures how many
 * characters two paths share from the start, then cuts that back so the shared part ends at a
 * folder boundary. Each method depends only on its arguments.
 */
using System;

namespace Ixvoto.Utilities.Utilities
{
    /// <summary>
    /// Path helpers behind <see cref="PathNetCore"/>; both '\' and '/' separate folders.
    /// </summary>
    internal static class PathInternalNetCore
    {
        internal static bool IsDirectorySeparator(char c)
        {
            return c == PathNetCore.DirectorySeparatorChar || c == PathNetCore.AltDirectorySeparatorChar;
        }

        internal static bool EndsInDirectorySeparator(string path)
        {
            return !string.IsNullOrEmpty(path) && IsDirectorySeparator(path[path.Length - 1]);
        }

        /// <summary>
        /// Length of the root: "C:\" is 3, "\\server" 2, "/" 1, a relative path 0.
        /// </summary>
        internal static int GetRootLength(string path)
        {
            // The drive form is checked first, so "C:foo" has a root of 2 and "C:\foo" has a root
            // of 3.
            if (path.Length >= 2 && path[1] == PathNetCore.VolumeSeparatorChar)
            {
                return path.Length >= 3 && IsDirectorySeparator(path[2]) ? 3 : 2;
            }

            // Two leading separators, in either slash style, count as a root of 2; the server name
            // that follows is not part of it.
            if (path.Length >= 2 && IsDirectorySeparator(path[0]) && IsDirectorySeparator(path[1]))
            {
                return 2;
            }

            return path.Length >= 1 && IsDirectorySeparator(path[0]) ? 1 : 0;
        }

        internal static bool AreRootsEqual(string first, string second, StringComparison comparisonType)
        {
            int firstRootLength = GetRootLength(first);
            // Root lengths are compared before the text. Under OrdinalIgnoreCase, "c:\a" and
            // "C:\b" match because both roots are 3 long and equal apart from case.
            return firstRootLength == GetRootLength(second)
                   && string.Compare(first, 0, second, 0, firstRootLength, comparisonType) == 0;
        }

        /// <summary>
        /// Length of the leading part the two paths share, ending at a folder boundary:
        /// C:\Foo\Bar and C:\Foo\Baz share "C:\Foo\" (7).
        /// </summary>
        internal static int GetCommonPathLength(string first, string second, bool ignoreCase)
        {
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            int common = 0;
            int max = Math.Min(first.Length, second.Length);
            // Compares one character at a time, so the count stops at the first difference:
            // "C:\Foo\Bar" and "C:\Foo\Baz" stop at 9.
            while (common < max && string.Compare(first, common, second, common, 1, comparison) == 0)
            {
                common++;
            }

            if (common == 0)
            {
                return 0;
            }

            // When one path ends where the other reaches a separator, the whole shorter path is
            // shared. "C:\Foo" against "C:\Foo\Bar" gives 6.
            if (common == first.Length && (common == second.Length || IsDirectorySeparator(second[common])))
            {
                return common;
            }

            if (common == second.Length && IsDirectorySeparator(first[common]))
            {
                return common;
            }

            // Otherwise the count falls back to just after the last separator: 9 becomes 7 in the
            // example, and "C:\Foo" against "C:\Foobar" becomes 3.
            while (common > 0 && !IsDirectorySeparator(first[common - 1]))
            {
                common--;
            }

            return common;
        }
    }
}
