/*
 * Implements the migration source contract on top of the injected file system and environment
 * services. ConvertToString checks that the file exists before reading it and returns null when it
 * does not. SupportFileType accepts only paths ending in ".ikc". CheckFilePermission returns false
 * for a null or empty path without calling the file system.
 */
using System.ComponentModel.Composition;
using System.Globalization;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.Migration.Interfaces;

namespace SimCentral.Client.Migration.MigrationSource
{
    [Export(typeof(IMigrationSourceReader))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MigrationSourceReader : IMigrationSourceReader
    {
        private readonly IFileSystem fileSystem;
        private readonly ISystemEnvironment systemEnvironment;

        [ImportingConstructor]
        public MigrationSourceReader(IFileSystem fileSystem, ISystemEnvironment systemEnvironment)
        {
            fileSystem.ThrowIfNullArgument(nameof(fileSystem));
            systemEnvironment.ThrowIfNullArgument(nameof(systemEnvironment));

            this.fileSystem = fileSystem;
            this.systemEnvironment = systemEnvironment;
        }

        /// <summary>
        /// Convert the migration file to the string so we can migrate it to the server
        /// </summary>
        public string ConvertToString(string migrationSourcePath)
        {
            // Existence is checked through the environment service, but ReadAllText can still
            // return null when the read itself is refused or the file disappears in between.
            if(this.systemEnvironment.FileExists(migrationSourcePath))
            {
                return this.fileSystem.ReadAllText(migrationSourcePath);
            }

            return null;
        }

        public bool SupportFileType(string fileType)
        {
            bool isSupportType = false;
            if (!string.IsNullOrEmpty(fileType))
            {
                // The match ignores case under the invariant culture: "Fluid.IKC" is accepted,
                // while "Fluid.ikc.bak" and "Fluid" are rejected.
                isSupportType = fileType.EndsWith(".ikc", true, CultureInfo.InvariantCulture);
            }

            return isSupportType;
        }

        public bool CheckFilePermission(string filePath)
        {
            bool hasPermission = false;
            // Checking for null or empty here keeps empty input from reaching
            // File.GetAccessControl.
            if(!string.IsNullOrEmpty(filePath))
            {
                hasPermission = this.fileSystem.CheckFilePermission(filePath);
            }

            return hasPermission;
        }
    }
}
