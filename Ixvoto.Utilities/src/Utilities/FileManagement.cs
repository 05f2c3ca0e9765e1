namespace Ixvoto.Utilities.Utilities
{
    using System;
    using System.IO;

    /// <summary>
    /// File name helpers shared by the server and the client.
    /// </summary>
    public static class FileManagement
    {
        /// <summary>
        /// The longest full path Windows takes (MAX_PATH); a file path must stay below it.
        /// </summary>
        public const int MaxPathLength = 260;

        /// <summary>
        /// The path of a file relative to a folder, without its extension ("Sub\Name" for
        /// "folder\Sub\Name.ext"); empty when the file is not under the folder.
        /// </summary>
        public static void GetFileNameWithRelativePathAndWithoutExtension(string folderPath, string filePath, out string fileName)
        {
            fileName = string.Empty;
            if (string.IsNullOrEmpty(folderPath) || string.IsNullOrEmpty(filePath))
            {
                return;
            }

            var folder = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var file = Path.GetFullPath(filePath);
            if (!file.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var relative = file.Substring(folder.Length);
            fileName = Path.Combine(Path.GetDirectoryName(relative) ?? string.Empty, Path.GetFileNameWithoutExtension(relative));
        }
    }
}
