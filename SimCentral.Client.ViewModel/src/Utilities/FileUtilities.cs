using System;

using Ixvoto.Utilities;

namespace SimCentral.Client.ViewModel.Utilities
{
    /// <summary>
    /// FileUtilities is a utility class for some common file functionalities.
    /// </summary>
    public static class FileUtilities
    {
        private static string iconImportedFolderPath;
        private static string curveImageImportedFolderPath;

        /// <summary>
        /// Gets or sets the icon import folder path.
        /// </summary>
        /// <value>iconImportedFolderPath.</value>
        public static string IconImportedFolderPath
        {
            get
            {
                return iconImportedFolderPath;
            }

            set
            {
                iconImportedFolderPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the Curve Image Import Directory.
        /// </summary>
        public static string CurveImageImportedFolderPath
        {
            get
            {
                return curveImageImportedFolderPath;
            }

            set
            {
                curveImageImportedFolderPath = value;
            }
        }

        /// <summary>
        /// Check directory path whether it is valid or not.
        /// </summary>
        /// <param name="path">String containing path</param>
        /// <returns>True if given directory is valid, Otherwise false.</returns>
        public static bool IsDirectoryValid(string path)
        {
            return !path.IsNullOrEmpty() && System.IO.Directory.Exists(path);
        }
    }
}
