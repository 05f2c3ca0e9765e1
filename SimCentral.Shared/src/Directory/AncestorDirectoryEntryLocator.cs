using System;
using System.IO;

namespace SimCentral.Shared.Directory
{
    public class AncestorDirectoryEntryLocator
    {
        /// <summary>
        /// Looks for "Settings/fileName" in startDirectory and then in each of its ancestors, and
        /// returns the first path that exists, or null when none does.
        /// </summary>
        public string FindInAncestor(string startDirectory, string fileName, Func<string, bool> exists)
        {
            for (var dir = new DirectoryInfo(startDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "Settings", fileName);
                if (exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }
    }
}
